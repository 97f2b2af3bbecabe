/*
 * Plain holder pairing an integer modifier id with a float value; both start at 0 and can be set
 * freely through Id and Value.
 */
using UnityEngine;

public class ParamterModificator 
{
	#region Members
	/// <summary>
	/// Идентификатор модификатора 
	/// </summary>
	int id;
	
	/// <summary>
	/// Значение модификатора
	/// </summary>
	float value;
	#endregion
	
	#region Constructors
	public ParamterModificator()
	{
	}
	#endregion
	
	#region Properties
	public int Id
	{
		set
		{
			id = value;
		}
		
		get
		{
			return id;
		}
	}
	
	public float Value
	{
		set
		{
			this.value = value;
		}
		
		get
		{
			return value;
		}
	}
	#endregion
}
