/*
 * Popup window for the United Nations panel. On spawn it registers itself with the main menu, and
 * ShowWindow opens it through PopupWidget with Hide as the close action.
 */
using UnityEngine;

public class UnitedNationsWindow : PopupWidget {

	[SerializeField]
	private UIScrollBar scrollBar;

    public override void OnSpawn(MainMenu mainMenu)
    {
        mainMenu.UnitedNationsWindow = this;
    }

    private void Start()
    {
        OnStart();
    }

	public void ShowWindow()
	{
		base.Show(null, Hide, string.Empty);
	}

	/// <summary>
	/// Resets the scroll bar to its start, but only while the root is active in the hierarchy.
	/// </summary>
	public void RecalculateScroll()
	{
		if(scrollBar != null && root.activeInHierarchy)
		{
			scrollBar.value = 0.0f;
		}
	}
}
