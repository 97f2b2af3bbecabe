using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Alpha: Not finished. Blend procedural rain dots with a texture
/// </summary>
public class RainDrop : MonoBehaviour {

	public RenderTexture rainTexture;
	public Material updateMaterial;
	
	// Update is called once per frame
	void Update () {
		Graphics.Blit(rainTexture, rainTexture, updateMaterial);
	}
}
