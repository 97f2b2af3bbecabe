/*
 * A pointer click and a direct OnClick call do the same thing. They hide the window if one is set.
 * Then, only when the player exists, has a capital and the camera selector is present, they select
 * that capital and aim the camera at it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// Clicking it selects a country on the map (its capital) and hides the given window.
public class UiCountrySelectorButton : MonoBehaviour, IPointerClickHandler
{
	public virtual GlobalPlayer PlayerToSelect { get; set; }

	public UiBaseWindow WindowToHideOnClick { get; set; }

	public void OnPointerClick(PointerEventData eventData)
	{
		OnClick();
	}

	public void OnClick()
	{
		if (WindowToHideOnClick != null)
		{
			WindowToHideOnClick.HideWindow();
		}

		GlobalPlayer player = PlayerToSelect;
		CameraController cameraController = GlobalManager.Instance.camSelector;
		if (player != null && !player.NoneExist && player.CapialProvince != null && cameraController != null)
		{
			cameraController.SelectProvince(player.CapialProvince);
			cameraController.SetTarget(player.CapialProvince.Pos);
		}
	}
}
