using UnityEngine;


/// <summary>
/// Unused... Idea for rains on window GFX
/// </summary>
public class RainTexture : MonoBehaviour {
	
	/// <summary>
	/// Unity calls this once before the first Update; the body is empty.
	/// </summary>
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
