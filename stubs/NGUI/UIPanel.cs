// Stand-in for NGUI's UIPanel, UIScrollView and UIRoot: panels keep their alpha and anchors;
// scroll views and the root keep their settings; nothing is drawn or scrolled.
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIScrollView : MonoBehaviour
{
    public float scrollWheelFactor = 0.25f;
    public float momentumAmount = 35f;

    /// <summary>
    /// This is empty here; NGUI's version moves the content back to its start.
    /// </summary>
    public void ResetPosition() { }
    public void InvalidateBounds() { }
    public void UpdateScrollbars() { UpdateScrollbars(true); }
    public virtual void UpdateScrollbars(bool recalculateBounds) { }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

    public Scaling scalingStyle = Scaling.Flexible;
}
