/*
 * Moves this object to follow the end of a UIGrid's content, on enable and every FixedUpdate, also
 * in edit mode. From the grid's local position it moves right by offsetX plus the width of the
 * last, partial row. It moves down by offsetY plus the height of all started rows. Each grid term
 * is added only when its flag is set.
 */
using UnityEngine;

/// <summary>
/// Strendth to target grid.
/// </summary>
[ExecuteInEditMode]
public class ResizeBackgroundToGrid : MonoBehaviour 
{
    [SerializeField]
    private float    offsetX;
    [SerializeField]
    private float    offsetY;
    [SerializeField]
    private bool		useGridWidth;
    [SerializeField]
    private bool		useGridHeight;

    [SerializeField]
    private UIGrid	grid;

    void FixedUpdate( ) {
        Resize();
    }

    private void OnEnable(){
        Resize();
    }

    private void Resize( ) {
        if ( grid == null )
            return;

        int count	= grid.transform.childCount;

        // A maxPerLine of 0 is treated as 1, which avoids dividing by zero below.
        int grCountInLine   = Mathf.Max( 1, grid.maxPerLine );;

        float gridWidth    = 0;
        if ( useGridWidth ) {
            gridWidth    = count % grCountInLine * grid.cellWidth;
        }

        float gridHeight	= 0;
        if ( useGridHeight ) {
            // Example: 7 children, 3 per line and cells of 100x50 give width 7%3*100 = 100 and
            // height (7/3+1)*50 = 150; the +1 counts a row even when the last one is full.
            gridHeight	= (count / grCountInLine + 1) * grid.cellHeight;
        }

        transform.localPosition	= grid.transform.localPosition +
                                    Vector3.right	 * (offsetX + gridWidth) - 
                                    Vector3.up		 * (offsetY + gridHeight);
    }
}
