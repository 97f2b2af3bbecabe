/*
 * Every frame, sets this RectTransform's width to twice its local y, scaled by
 * defaultWidth/defaultHeight, with zero height. For example, y 50 with defaultWidth 1 and
 * defaultHeight 2 gives width 50.
 */
using UnityEngine;

public class UiImageResizer : MonoBehaviour
{
	private RectTransform currTrans;

	[SerializeField]
	private float defaultWidth = 1f;

	[SerializeField]
	private float defaultHeight = 1f;

	private void Awake()
	{
		currTrans = GetComponent<RectTransform>();
	}

	private void Update()
	{
		float y = currTrans.localPosition.y * 2f;
		float width = Mathf.Abs(y / defaultHeight * defaultWidth);
		Vector2 to = new Vector2(width, 0f);
		if (currTrans.sizeDelta != to)
		{
			currTrans.sizeDelta = to;
		}
	}
}
