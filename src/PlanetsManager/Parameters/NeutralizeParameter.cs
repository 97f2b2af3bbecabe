using System;

/// <summary>
/// Role parameter attribute. Forces parametr to ignore roles.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public class NeutralizeParameter : Attribute
{
	/// <summary>
	/// Initializes a new instance of the <see cref="NeutralizeParameter"/> class.
	/// </summary>
	public NeutralizeParameter()
	{
	}
}
