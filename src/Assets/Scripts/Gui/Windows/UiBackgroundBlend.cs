using UnityEngine;

/// <summary>
/// Blend shown behind the windows that pause the game. Every window that shows it
/// (ShowStacked or Show) closes it once (CloseStacked); it hides when the last one closed.
/// </summary>
public class UiBackgroundBlend : UiBaseWindow
{
    private int stackedCount = 0;

    public override void OnSpawn()
    {
        base.OnSpawn();
        UnityUiRoot.Instance.BackgroundBlend = this;
        SetPanelActive(stackedCount > 0);
    }

    /// <summary>
    /// Shows the blend just behind the given window.
    /// </summary>
    public void Show(UiBaseWindow window)
    {
        if (window != null && window.transform.parent == transform.parent)
        {
            int windowIndex = window.transform.GetSiblingIndex();
            if (transform.GetSiblingIndex() < windowIndex)
            {
                windowIndex--;
            }
            transform.SetSiblingIndex(windowIndex);
        }
        ShowStacked();
    }

    public void ShowStacked()
    {
        stackedCount++;
        SetPanelActive(true);
    }

    public void CloseStacked()
    {
        stackedCount = Mathf.Max(0, stackedCount - 1);
        if (stackedCount == 0)
        {
            SetPanelActive(false);
        }
    }

    private void SetPanelActive(bool isActive)
    {
        if (mainPanel != null && mainPanel.activeSelf != isActive)
        {
            mainPanel.SetActive(isActive);
        }
    }
}
