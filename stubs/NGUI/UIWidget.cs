// Stand-in for NGUI's UIWidget: a rectangle with colour, size, depth and pivot, kept as set (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }

    public virtual int minWidth { get { return 2; } }
    public virtual int minHeight { get { return 2; } }
    public int width { get { return mWidth; } set { mWidth = Mathf.Max(value, minWidth); } }
    public int height { get { return mHeight; } set { mHeight = Mathf.Max(value, minHeight); } }

    /// <summary>Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] localCorners
    {
        get
        {
            var offset = PivotOffset(mPivot);
            float x0 = -offset.x * mWidth, y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    /// <summary>The widget's bounds in relativeParent's space (its own space when null).</summary>
    public Bounds CalculateBounds(Transform relativeParent)
    {
        var corners = localCorners;
        Bounds b = new Bounds();
        for (int i = 0; i < corners.Length; i++)
        {
            var p = relativeParent == null ? corners[i] : relativeParent.InverseTransformPoint(transform.TransformPoint(corners[i]));
            if (i == 0) b = new Bounds(p, Vector3.zero);
            else b.Encapsulate(p);
        }
        return b;
    }

    /// <summary>Marks the widget for redrawing; nothing is drawn here.</summary>
    public void SetDirty() { }

    // NGUIMath.GetPivotOffset: x 0 left .. 1 right, y 0 bottom .. 1 top.
    internal static Vector2 PivotOffset(Pivot pv)
    {
        var v = Vector2.zero;
        if (pv == Pivot.Top || pv == Pivot.Center || pv == Pivot.Bottom) v.x = 0.5f;
        else if (pv == Pivot.TopRight || pv == Pivot.Right || pv == Pivot.BottomRight) v.x = 1f;
        if (pv == Pivot.Left || pv == Pivot.Center || pv == Pivot.Right) v.y = 0.5f;
        else if (pv == Pivot.TopLeft || pv == Pivot.Top || pv == Pivot.TopRight) v.y = 1f;
        return v;
    }
}
