/*
 * Adds a trimmed string value to the target holder; its static Type and EmptyInstance hide the
 * base ones so that they refer to this subclass.
 */
using UnityEngine;
using System;

[System.Serializable]
public class StringPropertyWithTarget : PropertyWithTarget {
	[SerializeField]
	private string currentValue;
	
	/////////////////////////////////////////////////////////////////////////

	public string Value {
		get {return currentValue.Trim();}
		set {currentValue = value;}
	}
	
	//////////////////////////////////////////////////////////////////////
	
	public new static readonly Type Type = typeof(StringPropertyWithTarget);
	public new static readonly StringPropertyWithTarget EmptyInstance = new StringPropertyWithTarget();
}
