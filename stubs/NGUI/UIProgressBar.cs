// Stand-in for NGUI's UIProgressBar, UISlider and UIScrollBar: a value in 0..1 (in steps when numberOfSteps > 1);
// setting a different value on an active bar runs its onChange delegates. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected float mValue = 1f;
    public int numberOfSteps = 0;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; } }

    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue == val) return;
            float before = this.value;
            mValue = val;
            if (before == this.value) return;
            ForceUpdate();
            if (isActiveAndEnabled && EventDelegate.IsValid(onChange))
            {
                var previous = current;
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = previous; }
            }
        }
    }

    /// <summary>Redraws the bar for its value; nothing is drawn here.</summary>
    public virtual void ForceUpdate() { }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}
