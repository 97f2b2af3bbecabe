/*
 * A ScrollRect that ignores scroll-wheel events; other inherited input handling is kept.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiScrollRectMouseDisabled : ScrollRect
{
	public override void OnScroll(PointerEventData data)
	{
	}
}
