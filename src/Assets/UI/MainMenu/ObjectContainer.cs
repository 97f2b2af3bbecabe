/*
 * Lays out the direct child widgets of a widget in one row or one column, anchoring each child to
 * the previous one (the first to the container itself) with Margin between them. The root widget
 * is then resized to fit, never below MinimalWidth and MinimalHeight. Nested containers are laid
 * out first so their sizes are current. Layout runs when HorizontalArrangement is set and from
 * FixedUpdate whenever the transform's change flag is up, also in edit mode. An optional scroll
 * view has its bounds refreshed as children move.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[RequireComponent(typeof(UIWidget)), ExecuteInEditMode]
public class ObjectContainer : MonoBehaviour
{
    public ObjectContainer Parent
    {
        get;
        set;
    }

    [SerializeField]
    private bool horizontalArrangement = false;
    
    /// <summary>
    /// The setter lays the children out at once; that needs RootWidget, which is only assigned in
    /// OnEnable.
    /// </summary>
    public bool HorizontalArrangement
    {
        get
        {
            return horizontalArrangement;
        }
        set
        {
            horizontalArrangement = value;
            CalculateChildren();
        }
    }
    
    private UIWidget RootWidget
    {
        get;
        set;
    }

    /// <summary>
    /// Lower bound for the computed width; a zero value leaves the width at the children's total.
    /// </summary>
    [SerializeField]
    private int minimalWidth = 0;
    
    public int MinimalWidth
    {
        get
        {
            return minimalWidth;
        }
        private set
        {
            minimalWidth = value;
        }
    }

    [SerializeField]
    private int minimalHeight = 0;
    
    public int MinimalHeight
    {
        get
        {
            return minimalHeight;
        }
        private set
        {
            minimalHeight = value;
        }
    }
    
    /// <summary>
    /// Gap in pixels between consecutive children, never before the first; changing it does not
    /// trigger a layout by itself.
    /// </summary>
    [SerializeField]
    private int margin = 0;
    
    public int Margin
    {
        get
        {
            return margin;
        }
        set
        {
            margin = value;
        }
    }
    
    [SerializeField]
    private UIScrollView scrollView;
    
    /// <summary>
    /// Children whose transforms are in this list are neither anchored nor counted in the
    /// container's size.
    /// </summary>
    [SerializeField]
    private List<Transform> objectsToIgnore = new List<Transform>();
    
    public List<Transform> ObjectsToIgnore
    {
        get
        {
            return objectsToIgnore;
        }
        set
        {
            objectsToIgnore = value;
        }
    }

    void OnEnable()
    {
        // RequireComponent guarantees that this lookup finds a widget.
        RootWidget = GetComponent<UIWidget>();
    }
    
    void OnDisable()
    {
    }

    void FixedUpdate()
    {	
        // The flag is cleared after the layout so that one change causes one layout rather than
        // one on every step.
        if (transform.hasChanged)
        {
            HierarchyChanged();

            transform.hasChanged = false;
        }
    }
        
    private void HierarchyChanged()
    {
        CalculateChildren();
    }

    /// <summary>
    /// Relative anchor values along an edge: 0 is the bottom or left side, 1 the top or right, 0.5
    /// the middle.
    /// </summary>
    private static class AnchorPosition
    {
        public static float Bottom = 0, Left = 0, Top = 1, Right = 1, Center = 0.5f;
    }
    
    public void CalculateChildren()
    {
        // The result also includes this object's own widget and deeper descendants, which the
        // direct-parent check below filters out.
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        int totalWidth = 0;
        int totalHeight = 0;
        UIWidget previousElement = null;
        foreach (UIWidget child in widgets)
        {
            if (child.transform.parent == transform && !ObjectsToIgnore.Contains(child.transform))
            {
                ObjectContainer childContainer = child.GetComponent<ObjectContainer>();
                // A nested container is laid out first so that its width and height are already
                // final when they are added here.
                if (childContainer != null)
                {
                    childContainer.CalculateChildren();
                }
                // A top-left pivot makes the top and left anchors set below fully determine where
                // the child sits.
                child.pivot = UIWidget.Pivot.TopLeft;
                
                SetElementAnchors(child, previousElement);
                        
                if (HorizontalArrangement)
                {
                    // Row example: widths 100 and 50 with margin 10 give 100 + 60 = 160, and the
                    // height is that of the tallest child.
                    totalWidth += previousElement == null ? child.width : child.width + Margin;
                    totalHeight = Mathf.Max(totalHeight, child.height);
                }
                else
                {
                    totalWidth = Mathf.Max(totalWidth, child.width);
                    totalHeight += previousElement == null ? child.height : child.height + Margin;
                }			
                previousElement = child;
            }
        }
        
        // Clamps to the minimum: a total of 160 with MinimalWidth 200 gives 200.
        totalWidth = totalWidth < MinimalWidth ? MinimalWidth : totalWidth;
        RootWidget.width = totalWidth;

        totalHeight = totalHeight < MinimalHeight ? MinimalHeight : totalHeight;
        RootWidget.height = totalHeight;
    }
    
    /// <summary>
    /// Anchors only the top and left edges of a child. The first child goes to the container's
    /// top-left corner; later ones go to the previous child's right edge in a row, or its bottom
    /// edge in a column, offset by the margin.
    /// </summary>
    private void SetElementAnchors(UIWidget newObject, UIWidget previousObject)
    {
        // The size is saved here and written back after the anchors are applied, so re-anchoring
        // moves the child without resizing it.
        int width = newObject.width;
        int height = newObject.height;
        int horizontalMargin = 0;
        int verticalMargin = 0;
        bool forFirstElement = previousObject == null;
        float anchorPosition = GetAnchorPosition(forFirstElement);
        Transform anchorTarget = null;
        anchorTarget = forFirstElement ? transform : previousObject.transform;
        
        if (!forFirstElement)
        {
            if (HorizontalArrangement)
            {
                horizontalMargin = Margin;
            }
            else
            {
                // Negative because anchor offsets are measured upward, so a gap below the previous
                // child needs a downward offset.
                verticalMargin = -Margin;
            }
        }
        
        if (HorizontalArrangement)
        {
            // In a row every child's top lines up with its target's top, and only the left edge
            // moves along.
            SetAnchor(newObject.topAnchor, anchorTarget, AnchorPosition.Top, verticalMargin);
            SetAnchor(newObject.leftAnchor, anchorTarget, anchorPosition, horizontalMargin);
        }
        else
        {
            // In a column every child's left lines up with its target's left, and only the top
            // edge moves down.
            SetAnchor(newObject.topAnchor, anchorTarget, anchorPosition, verticalMargin);
            SetAnchor(newObject.leftAnchor, anchorTarget, AnchorPosition.Left, horizontalMargin);
        }
        
        newObject.ResetAndUpdateAnchors();
        
        newObject.width = width;
        newObject.height = height;
        
        // Runs once for each anchored child, not once per layout.
        UpdateScrollView();
    }
    
    /// <summary>
    /// Picks the relative position for the moving edge: the first child gets Left (0) in a row and
    /// Top (1) in a column; later children get Right (1) and Bottom (0) of the previous child.
    /// </summary>
    private float GetAnchorPosition(bool forFirstElement)
    {
        float AnchorPosition = 0f;
        
        if (!forFirstElement)
        {
            if (HorizontalArrangement)
            {
                AnchorPosition = ObjectContainer.AnchorPosition.Right;
            }
            else
            {
                AnchorPosition = ObjectContainer.AnchorPosition.Bottom;
            }
        }
        else if (HorizontalArrangement)
        {
            AnchorPosition = ObjectContainer.AnchorPosition.Left;
        }
        else
        {
            AnchorPosition = ObjectContainer.AnchorPosition.Top;
        }
        return AnchorPosition;
    }
    
    private void UpdateScrollView()
    {
        if (scrollView != null)
        {
            scrollView.InvalidateBounds();
            scrollView.UpdateScrollbars();
        }
    }
    
    /// <summary>
    /// Writes the target, the relative fraction and the pixel offset into one anchor; the caller
    /// applies them afterwards with ResetAndUpdateAnchors.
    /// </summary>
    private void SetAnchor(UIRect.AnchorPoint currentAnchor, Transform target, float anchorPosition, int absolute)
    {
        currentAnchor.target = target;
        currentAnchor.relative = anchorPosition;
        currentAnchor.absolute = absolute;
    }
}
