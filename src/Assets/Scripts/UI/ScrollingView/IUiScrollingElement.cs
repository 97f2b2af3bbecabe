using UnityEngine;

/// <summary>
/// Row of a UiScrollingView showing one element of its list.
/// </summary>
public interface IUiScrollingElement<T>
{
    int Index { get; set; }
    RectTransform GetRect();
    void LoadElement(T newElement);
}
