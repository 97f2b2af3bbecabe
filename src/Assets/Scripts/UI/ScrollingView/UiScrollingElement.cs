/*
 * Base row for the scrolling view: caches its RectTransform in Awake, stores the item given to
 * LoadElement, and leaves Reload and ClickOn for rows to override.
 */
using UnityEngine;

public class UiScrollingElement<T> : UiBasicView, IUiScrollingElement<T>
{
    public RectTransform CurrentRectTransform { get; protected set; }

    public int Index { get; set; }

    public T CurrElement { get; private set; }

    public virtual RectTransform GetRect() {
        return CurrentRectTransform;
    }

    public virtual void LoadElement(T newElement) {
        CurrElement = newElement;
    }

    public virtual void ClickOn() {}

    public virtual void Reload() {}

    protected override void Awake()
    {
        base.Awake();
        CurrentRectTransform = GetComponent<RectTransform>();
    }
}
