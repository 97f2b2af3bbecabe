/*
 * Exposes this connector's inspector-assigned Image read-only through CurrentImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiNuclearConditionConnection : MonoBehaviour
{
	[SerializeField]
	private Image currentImage;

	public Image CurrentImage
	{
		get
		{
			return currentImage;
		}
	}
}
