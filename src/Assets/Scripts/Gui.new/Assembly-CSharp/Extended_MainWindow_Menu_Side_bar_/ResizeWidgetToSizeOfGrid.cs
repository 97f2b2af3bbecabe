/*
 * Keeps a background widget sized and placed around the active children of an NGUI grid, and runs
 * the same Resize pass on enable and on every FixedUpdate, in the editor too. Resize counts the
 * active children and works out columns and rows from the grid's maxPerLine. It then shifts the
 * grid so its columns are centred and sizes the widget to the cell area plus padding, never below
 * an optional minimum widget. When no child is active, the widget is hidden.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ResizeWidgetToSizeOfGrid : MonoBehaviour {

	[SerializeField]
	private UIGrid grid;
	[SerializeField]
	private UIWidget widget;
	[SerializeField]
	private float upperSpace;
	[SerializeField]
	private float horizontalPadding = 2.0f;
	[SerializeField]
	private float verticalPadding = 2.0f;
	[SerializeField]
	private bool moveToCenter = false;
	[SerializeField]
	private UIWidget minSizeWidget;

	[SerializeField]
	private bool moveToDown = true;

	void OnEnable() 
	{
		Resize ();	
	}

	private void FixedUpdate()
	{
		Resize ();
	}

	private void Resize()
	{
		if (grid == null) {
			return;
		}

		int childsCount = 0;
		for (int i = 0; i < grid.transform.childCount; i++) {
			if (grid.transform.GetChild(i).gameObject.activeSelf) {
				childsCount++;
			}
		}

		int elementsPerLine = 0;
		int lineCount = 0;

		// With maxPerLine 3 and 7 active children this gives 3 per line and 1 + 6/3 = 3 lines; a
		// maxPerLine of 0, or no more children than it, puts them all on one line.
		if ((grid.maxPerLine > 0) && (childsCount > grid.maxPerLine)) {
			elementsPerLine = grid.maxPerLine;
			lineCount = 1 + (childsCount - 1) / grid.maxPerLine;
		} else {
			elementsPerLine = childsCount;
			lineCount = 1;
		}
		if (childsCount > 0) 
		{
			// Moves the grid left by half the distance between the first and last column centres,
			// e.g. 4 columns 50 wide shift it by 75.
			Vector3 centerOffset = - Vector3.right * (elementsPerLine * grid.cellWidth * 0.5f - grid.cellWidth * 0.5f);

			if (!moveToDown) {
				centerOffset += Vector3.up * (lineCount * grid.cellHeight - grid.cellHeight);
			}

			if (moveToCenter) {
				centerOffset += Vector3.up * (lineCount * grid.cellHeight * 0.5f - grid.cellHeight * 0.5f);
			}


			grid.transform.localPosition = centerOffset;
			if (widget != null) {
				widget.gameObject.SetActive(true);
				
				int widthResize = (int)(elementsPerLine * grid.cellWidth + 2.0f * horizontalPadding);
				int heightResize = (int)(lineCount * grid.cellHeight + 2.0f * verticalPadding + upperSpace);

				float widgetOffsetTolineCenter = (lineCount - 1) * 0.5f * grid.cellHeight;
				if (!moveToDown) {
					widget.transform.localPosition = Vector3.up * (widgetOffsetTolineCenter + upperSpace * 0.5f);
				} else if (moveToCenter) {
					widget.transform.localPosition = Vector3.up * upperSpace * 0.5f;
				} else {
					widget.transform.localPosition = -(Vector3.up * (widgetOffsetTolineCenter - upperSpace * 0.5f));	
				}

				if (minSizeWidget != null) {
					// The minimum size adds padding on both sides; each padding value is truncated
					// to int before it is doubled.
					widthResize = Mathf.Max(minSizeWidget.width + (int)horizontalPadding * 2 ,widthResize);

					heightResize = Mathf.Max(minSizeWidget.height + (int)verticalPadding * 2, heightResize);

				}
			
				widget.width = widthResize;
				widget.height = heightResize;
			}
		} else {
			if (widget != null) {
				widget.gameObject.SetActive(false);
			}
		}
	}

}
