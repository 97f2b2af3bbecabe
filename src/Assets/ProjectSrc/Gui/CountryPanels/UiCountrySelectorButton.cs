/*
 * Lays out child UiCustomHideElement components one after another along a chosen direction. Awake
 * gathers them, inactive ones included, and hands each this list. Resize places each visible
 * element at a running offset, which grows by the element's height when vertical or by its width
 * when horizontal.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiCustomPositioningList : MonoBehaviour
{
	public enum ListDirection
	{
		VerticalDown = 0,
		VerticalUp = 1,
		HorizontalRight = 2,
		HorizonatalLeft = 3
	}

	[SerializeField]
	private ListDirection listDirection;

	private List<UiCustomHideElement> elements = new List<UiCustomHideElement>();

	/// <summary>
	/// Indexed by the ListDirection value, so the order must match the enum: down, up, right, left.
	/// </summary>
	private static Vector3[] placeDirections = new Vector3[4]
	{
		-Vector3.up,
		Vector3.up,
		Vector3.right,
		-Vector3.right
	};

	public List<UiCustomHideElement> Elements => elements;

	protected virtual void Awake()
	{
		GetComponentsInChildren(includeInactive: true, elements);
		foreach (UiCustomHideElement element in Elements)
		{
			element.Setup(this);
		}
	}

	public void Resize()
	{
		Vector3 vector = Vector3.zero;
		Vector3 vector2 = placeDirections[(int)listDirection];
		bool flag = listDirection == ListDirection.VerticalDown || listDirection == ListDirection.VerticalUp;
		foreach (UiCustomHideElement element in Elements)
		{
			if (element.IsVisible)
			{
				element.SetPosition(vector);
				if (flag)
				{
					vector += vector2 * element.Height;
				}
				else
				{
					vector += vector2 * element.Width;
				}
			}
		}
	}
}
