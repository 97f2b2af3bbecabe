// Stand-in for NGUI's UIButtonColor and UIButton. The host's click calls OnClick(), which runs the
// button's onClick delegates (and the game's onBntClick callback) when the button is enabled and active.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;

    [NonSerialized] protected State mState = State.Normal;

    public State state { get { return mState; } set { SetState(value, false); } }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    /// <summary>
    /// SetState only records the state in this stub; NGUI's UIButtonColor also tweens the
    /// tweenTarget's colour.
    /// </summary>
    public virtual void SetState(State state, bool instant) { mState = state; }

    protected virtual void OnEnable() { SetState(isEnabled ? State.Normal : State.Disabled, true); }

    protected virtual void OnHover(bool isOver)
    {
        if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false);
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>This game's addition to NGUI: a callback run on click with the button's name.</summary>
    [NonSerialized] public Action<string> onBntClick;

    // Stands in for the button's collider: a disabled button takes no clicks.
    [SerializeField] bool mColliderEnabled = true;

    public override bool isEnabled
    {
        get { return enabled && mColliderEnabled; }
        set
        {
            if (isEnabled == value) return;
            mColliderEnabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public virtual void OnClick()
    {
        if (current != null || !isEnabled || !isActiveAndEnabled) return;
        current = this;
        try
        {
            if (onBntClick != null) onBntClick(name);
            EventDelegate.Execute(onClick);
        }
        finally { current = null; }
    }
}
