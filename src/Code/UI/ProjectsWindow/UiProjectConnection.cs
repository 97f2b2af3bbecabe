/*
 * Draws an elbow-shaped connector arrow between two RectTransforms, built from stroke rectangles
 * and a pointer image. UpdateArrow chooses the horizontal or vertical layout and shows only the
 * matching closing segment. Each layout converts the configured edge anchors into world points
 * with GetAnchorPosition, splits the main-axis distance at pivotPoint into two segments, then
 * sizes and places the segments and rotates the pointer toward the end. Update triggers the
 * drawing through the AlreadyUpdated flag, and callers may invoke UpdateArrow directly to redraw.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class UiProjectConnection : MonoBehaviour {

    [SerializeField]
    private RectTransform startPosition;

    [SerializeField]
    private RectTransform endPosition;

    [Header("Arrow settings")]
    [SerializeField]
    private RectTransform firstHorizontal;

    [SerializeField]
    private RectTransform firstVertical;

    [SerializeField]
    private RectTransform lastVertical;

    [SerializeField]
    private RectTransform lastHorizontal;

    [SerializeField]
    private RectTransform arrowPointer;

    /// <summary>
    /// Picks the edge of startPosition the line leaves from; startAnchor is the fraction along that
    /// edge.
    /// </summary>
    [SerializeField]
    private AnchorType startAnchorPoint;

    [Range(0f, 1f)]
    [SerializeField]
    private float startAnchor;

    [SerializeField]
    private AnchorType endAnchorPoint;

    [Range(0f, 1f)]
    [SerializeField]
    private float endAnchor;

    [SerializeField]
    private bool forceStraightLine;

    /// <summary>
    /// Selects the layout: horizontal uses lastHorizontal as the closing segment, vertical uses
    /// lastVertical.
    /// </summary>
    [SerializeField]
    private bool horizontal = true;

    /// <summary>
    /// Fraction of the main-axis distance given to the segments; in horizontal mode, a distance of
    /// 200 with pivot 0.25 gives a first segment of 50 and a last of 150.
    /// </summary>
    [Range(0f, 1f)]
    [SerializeField]
    private float pivotPoint = 0.5f;

    private Vector3 arrowRightScale = new Vector3(1f, 1f, 1f);
    private Vector3 arrowLeftScale = new Vector3(-1f, 1f, 1f);

    /// <summary>
    /// Z rotations for the pointer, picked by which side of the start the end lies on.
    /// </summary>
    private readonly Vector3 rotationRight = new Vector3(0f, 0f, 0f);
    private readonly Vector3 rotationLeft = new Vector3(0f, 0f, 180f);
    private readonly Vector3 rotationUp = new Vector3(0f, 0f, 90f);
    private readonly Vector3 rotationDown = new Vector3(0f, 0f, -90f);

    #region // properties ----------------------------
    //----------------------------------------------//

    public RectTransform StartPosition
    {
        get { return startPosition; }
        set { startPosition = value; }
    }

    public RectTransform EndPosition
    {
        get { return endPosition; }
        set { endPosition = value; }
    }

    public bool Horizontal
    {
        get { return horizontal; }
        set { horizontal = value; }
    }

    public float PivotPoint
    {
        get { return pivotPoint; }
        set { pivotPoint = value; }
    }

    public float StartAnchor
    {
        get { return startAnchor; }
        set { startAnchor = value; }
    }

    public AnchorType StartAnchorPoint
    {
        get { return startAnchorPoint; }
        set { startAnchorPoint = value; }
    }

    public float EndAnchor
    {
        get { return endAnchor; }
        set { endAnchor = value; }
    }

    public AnchorType EndAnchorPoint
    {
        get { return endAnchorPoint; }
        set { endAnchorPoint = value; }
    }

    public bool ForceStraightLine
    {
        get { return forceStraightLine; }
        set { forceStraightLine = value; }
    }

    /// <summary>
    /// Set by the first Update, so once UnityUiRoot exists the arrow is computed from Update only
    /// once.
    /// </summary>
    private bool AlreadyUpdated
    {
        get;
        set;
    }
    
    #endregion

    #region // unity ----------------------------
    //----------------------------------------------//

    /// <summary>
    /// Updates this instance.
    /// </summary>
    private void Update()
    {
        // While UnityUiRoot.Instance is null, the arrow is redrawn every frame regardless of the
        // flag.
        if (UnityUiRoot.Instance == null || !AlreadyUpdated)
        {
            AlreadyUpdated = true;
            UpdateArrow();
        }
    }

    #endregion

    /// <summary>
    /// Updates the arrow.
    /// </summary>
    public void UpdateArrow()
    {
        // Without both endpoints there is nothing to connect, and the segments keep their previous
        // layout.
        if (startPosition == null || endPosition == null)
        {
            return;
        }

        lastHorizontal.gameObject.SetActive(horizontal);
        lastVertical.gameObject.SetActive(!horizontal);

        if (horizontal)
        {
            CalculateHorizontal();
        }
        else
        {
            CalculateVertical();
        }
    }
    /// <summary>
    /// Calculates the vertical.
    /// </summary>
    private void CalculateVertical()
    {
        // to get position in world coordinates
        Vector3 startPos = startPosition.position;
        Vector3 endPos = endPosition.position;

        // update the anchors
        startPos = GetAnchorPosition(StartAnchor, StartAnchorPoint, startPos,
            StartPosition.sizeDelta, StartPosition.localScale);

        endPos = GetAnchorPosition(EndAnchor, EndAnchorPoint, endPos,
            EndPosition.sizeDelta, EndPosition.localScale);

        // move the end position
        if (ForceStraightLine)
        {
            // Aligns end x with start x, so distanceX becomes 0 and the horizontal bar shrinks to
            // one stroke.
            endPos = new Vector3(startPos.x, endPos.y, endPos.z);
        }

        // base values
        float stroke = firstHorizontal.sizeDelta.y;
        // isStartUpperThanEnd is true when the start's world y is below the end's, because y grows
        // upward.
        bool isStartToTheRight = startPos.x > endPos.x;
        bool isStartUpperThanEnd = startPos.y < endPos.y;

        // distances
        float distanceX = endPos.x - startPos.x;
        float distanceY = endPos.y - startPos.y;

        // Distances become magnitudes; direction is carried by the two flags computed above.
        if (distanceX < 0)
        {
            distanceX *= -1;
        }

        if (distanceY < 0)
        {
            distanceY *= -1;
        }

        // compute extra distances
        float extraVertical = distanceY * (1f - pivotPoint);
        // Here pivot weights the last segment: distanceY 100 with pivot 0.25 gives firstVertical
        // 75 and lastVertical 25.
        float extraVertical2 = distanceY * (pivotPoint);

        // lateral values
        firstVertical.sizeDelta = new Vector2(stroke, extraVertical);
        lastVertical.sizeDelta = new Vector2(stroke, extraVertical2);

        // horizontal
        firstHorizontal.sizeDelta = new Vector2(distanceX + stroke, stroke);

        // perform size
        if (isStartUpperThanEnd)
        {
            // Start below end: the bar sits extraVertical above the start and the pointer turns
            // up.
            firstVertical.position = startPos + Vector3.up * extraVertical;
            lastVertical.position = endPos;

            // horizontal position
            firstHorizontal.position = firstVertical.position;

            // arrow rotation
            arrowPointer.localEulerAngles = rotationUp;
        }
        else
        {
            // Start above end: the bar sits extraVertical below the start and the pointer turns
            // down.
            firstVertical.position = startPos;
            lastVertical.position = endPos + Vector3.up * extraVertical2;

            firstHorizontal.position = firstVertical.position - Vector3.up * extraVertical;

            arrowPointer.localEulerAngles = rotationDown;
        }

        if (isStartToTheRight)
        {
            // Moves the bar left by the full distance so it reaches the end when the end lies to
            // the left.
            firstHorizontal.position -= Vector3.right * distanceX;
        }

        // The pointer sits at the end point, shifted right by half a stroke.
        arrowPointer.position = endPos + Vector3.right * (stroke / 2f);
    }

    /// <summary>
    /// Calculates the horizontal.
    /// </summary>
    private void CalculateHorizontal()
    {
        // to get position in world coordinates
        Vector3 startPos = startPosition.position;
        Vector3 endPos = endPosition.position;

        // resolution fator
        float resolutionFactor = 1f;

        // On mobile, the canvas scale factor scales the anchor offsets, and inverseFactor turns
        // world distances into sizeDelta units; with factor 2, a world gap of 400 gives a segment
        // size of 200 and a placement offset of 200 * 2 = 400.
        if (GlobalManager.Instance.IsRunningOnMobile())
        {
            resolutionFactor = GameLayout.Instance.GuiCanvasScaleFactory;
        }

        float inverseFactor = 1f / resolutionFactor;

        // update the anchors
        startPos = GetAnchorPosition(StartAnchor, StartAnchorPoint, startPos,
            StartPosition.sizeDelta, StartPosition.localScale * resolutionFactor);

        endPos = GetAnchorPosition(EndAnchor, EndAnchorPoint, endPos, 
            EndPosition.sizeDelta, EndPosition.localScale * resolutionFactor);

        // move the end position
        if (ForceStraightLine)
        {
            // Aligns end y with start y, so distanceY becomes 0 and the vertical segment is one
            // stroke tall.
            endPos = new Vector3(endPos.x, startPos.y, endPos.z);
        }

        // base values
        float stroke = firstHorizontal.sizeDelta.y;
        bool isStartToTheRight = startPos.x > endPos.x;
        bool isStartUpperThanEnd = startPos.y < endPos.y;

        // distances
        float distanceX = (endPos.x - startPos.x) * inverseFactor;
        float distanceY = (endPos.y - startPos.y) * inverseFactor;

        if (distanceX < 0)
        {
            distanceX *= -1;
        }

        if (distanceY < 0)
        {
            distanceY *= -1;
        }

        // compute extra distances
        float extraHorizontal = distanceX * pivotPoint;
        float extraHorizontal2 = distanceX * (1f - pivotPoint);

        // lateral values
        firstHorizontal.sizeDelta = new Vector2(extraHorizontal, firstHorizontal.sizeDelta.y);
        // Both horizontal segments take firstHorizontal's height as their thickness.
        lastHorizontal.sizeDelta = new Vector2(extraHorizontal2, firstHorizontal.sizeDelta.y);

        // perform size      
        Vector3 newPosition;
        if (isStartToTheRight)
        {
            firstHorizontal.position = startPos - Vector3.right * extraHorizontal * resolutionFactor;
            lastHorizontal.position = endPos;
            newPosition = lastHorizontal.position + Vector3.right * extraHorizontal2 * resolutionFactor;

            arrowPointer.localEulerAngles = rotationLeft;
        }
        else
        {
            // Only this branch moves this component's own transform to the start point.
            transform.position = startPos;
            firstHorizontal.position = startPos;
            lastHorizontal.position = endPos - Vector3.right * extraHorizontal2 * resolutionFactor;

            newPosition = lastHorizontal.position;

            arrowPointer.localEulerAngles = rotationRight;
        }

        // When the start is not below the end, the vertical segment is raised by the scaled
        // vertical distance.
        if (!isStartUpperThanEnd)
        {
            newPosition += Vector3.up * distanceY * resolutionFactor;
        }

        // The pointer sits at the end point, lowered by half a stroke.
        arrowPointer.position = endPos - Vector3.up * (stroke / 2f);

        // vertical
        firstVertical.position = newPosition;
        // The vertical segment is one stroke taller than the vertical distance.
        firstVertical.sizeDelta = new Vector2(firstVertical.sizeDelta.x, distanceY + stroke);
    }

    /// <summary>
    /// Returns the anchor position using the way [Point + (RectSize * Anchor)].
    /// Only works if the rect point is center.
    /// </summary>
    /// <returns>The anchor position.</returns>
    /// <param name="anchorValue">Anchor value.</param>
    /// <param name="anchorType">Anchor type.</param>
    /// <param name="position">Position.</param>
    /// <param name="rect">Rect.</param>
    private Vector3 GetAnchorPosition(float anchorValue, AnchorType anchorType, Vector3 position, Vector2 rect, Vector3 scale)
    {
        // Offsets use the full scaled width and height from position, so position acts as the
        // rect's top-left corner; for RIGHT with a 100x40 rect, scale 1 and anchor 0.5, the result
        // is position + (100, -20).
        float stepX = 0f;
        float stepY = 0f;

        // consider scale factor
        float scaleXFactor = scale.x;
        float scaleYFactor = scale.y;

        switch (anchorType)
        {
            case AnchorType.RIGHT:
                stepX = rect.x * scaleXFactor;
                stepY = -rect.y * scaleYFactor * anchorValue;
                break;

            // LEFT keeps x and moves down the left edge by the anchor fraction.
            case AnchorType.LEFT:
                stepY = -rect.y * scaleYFactor * anchorValue;
                break;

            case AnchorType.BOTTOM:
                stepY = -rect.y * scaleYFactor;
                stepX = rect.x * scaleXFactor * anchorValue;

                break;

            // TOP keeps y and moves along the top edge by the anchor fraction.
            case AnchorType.TOP:
                stepX = rect.x * scaleXFactor * anchorValue;
                break;
        }

        return position + Vector3.right * stepX + Vector3.up * stepY;
    }

    /// <summary>
    /// Names the rect edge an anchor lies on, read by GetAnchorPosition.
    /// </summary>
    public enum AnchorType
    {
        RIGHT,
        LEFT,
        BOTTOM,
        TOP
    }
}
