/// <summary>
/// Declares a type with no fields and only an empty parameterless constructor.
/// </summary>
public class WarTheatre
{
	public WarTheatre()
	{
	}
}
