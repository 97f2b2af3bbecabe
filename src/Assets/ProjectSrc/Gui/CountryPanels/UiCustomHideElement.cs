using UnityEngine;

/// <summary>
/// Element of a UiCustomPositioningList: while hidden it takes no place in the list,
/// and the list is placed again whenever it is shown or hidden.
/// </summary>
public class UiCustomHideElement : MonoBehaviour
{
	private UiCustomPositioningList list;

	private RectTransform rectTransform;

	public bool IsVisible => gameObject.activeSelf;

	public float Height => RectTransform.rect.height;

	public float Width => RectTransform.rect.width;

	private RectTransform RectTransform
	{
		get
		{
			if (rectTransform == null)
			{
				rectTransform = GetComponent<RectTransform>();
			}
			return rectTransform;
		}
	}

	public void Setup(UiCustomPositioningList positioningList)
	{
		list = positioningList;
	}

	public void SetPosition(Vector3 position)
	{
		transform.localPosition = position;
	}

	private void OnEnable()
	{
		if (list != null)
		{
			list.Resize();
		}
	}

	private void OnDisable()
	{
		if (list != null)
		{
			list.Resize();
		}
	}
}
