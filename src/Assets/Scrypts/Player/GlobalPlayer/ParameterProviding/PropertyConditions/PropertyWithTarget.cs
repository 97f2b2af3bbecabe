/*
 * Serializable holder for a target id and an ending flag, with a shared empty instance and a
 * cached Type for the class.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PropertyWithTarget {
	[SerializeField]
	private string targetId;
	
	[SerializeField]
	private bool isEnding;
	
	///////////////////////////////////////////////////////////////////////
	
	public PropertyWithTarget() {
	}
	
	
	///////////////////////////////////////////////////////////////////////	

	public string TargetId {
		// The id is trimmed on every read, so surrounding whitespace never reaches lookups.
		get {return targetId.Trim();}
		set {targetId = value;}
	}
	
	/////////////////////////////////////////////////////////////////////////

	public bool IsEnding {
		get {return isEnding;}
		set {isEnding=value;}
	}
	
	//////////////////////////////////////////////////////////////////////
	
	public static readonly PropertyWithTarget EmptyInstance = new PropertyWithTarget();
	public static readonly Type Type = typeof(PropertyWithTarget);
}
