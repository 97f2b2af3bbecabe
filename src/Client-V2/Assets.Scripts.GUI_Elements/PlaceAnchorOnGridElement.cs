/*
 * Keeps this widget's top and bottom anchors pinned to the last child of a UIGrid, so it sits
 * right after the grid's final item. While enabled it listens to the grid's onReposition and
 * re-anchors each time the grid lays out its children.
 */
using System;
using UnityEngine;

/// <summary>
/// Class that anchor object in some place on grid
/// </summary>
[ExecuteInEditMode]
public class PlaceAnchorOnGridElement : MonoBehaviour 
{
    [SerializeField]
    private float height;
    [SerializeField]
    private	float offset = 0.0f;

    [SerializeField]
    private UIGrid grid;

    private void OnEnable( ) {
        if ( grid != null ) {
            grid.onReposition	+= Resize;
        }
    }

    private void OnDisable( ) {
        if ( grid != null ) {
            grid.onReposition	-= Resize;
        }
    }

    private void Resize( ) {
        if ( grid == null )
            return;

        int count		= grid.transform.childCount;

        if ( count == 0 )
            return;

        // The last child in hierarchy order counts as the final item; with an empty grid the
        // anchors are left as they were.
        Transform target		= grid.transform.GetChild(count - 1);

        UIWidget thisWidget		= GetComponent<UIWidget>( );
        if ( thisWidget != null ) {
            thisWidget.bottomAnchor.target		= target;
            thisWidget.bottomAnchor.relative	= 0.0f;
            // Both anchors measure from the target's bottom edge (relative 0), so the widget spans
            // offset to offset+height pixels; the cast truncates, e.g. 2.7 becomes 2.
            thisWidget.bottomAnchor.absolute	= (Int32)offset;

            thisWidget.topAnchor.target			= target;
            thisWidget.topAnchor.relative		= 0.0f;
            thisWidget.topAnchor.absolute		= (Int32)(offset + height);
        }
    }
}
