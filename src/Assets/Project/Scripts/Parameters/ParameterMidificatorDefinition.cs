/*
 * Holds only the string identifier of a static modifier, read and written through Id. The
 * parameterless constructor leaves id null until it is assigned, and the field is marked for Unity
 * serialization.
 */
using UnityEngine;

/// <summary>
/// Описание статических модификаторов.
/// </summary>
public class ParameterMidificatorDefinition
{
	//------------------------------------------------------------------------
	#region Мемберы

	[SerializeField]
	private string id;

	#endregion
	//------------------------------------------------------------------------
	#region Конструкторы

	public ParameterMidificatorDefinition() { }

	#endregion
	//------------------------------------------------------------------------
	#region Свойства

	public string Id
	{
		set
		{
			this.id = value;
		}

		get
		{
			return this.id;
		}
	}
	#endregion
}
