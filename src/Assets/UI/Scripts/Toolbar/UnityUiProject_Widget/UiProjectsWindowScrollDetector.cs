/*
 * Tracks pointer enter and exit on this element; the projects window zooms only while IsMouseOver
 * is true.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiProjectsWindowScrollDetector : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public bool IsMouseOver { get; set; }

	public void OnPointerEnter(PointerEventData eventData)
	{
		IsMouseOver = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		IsMouseOver = false;
	}
}
