/// <summary>
/// Closes the UiBaseWindow found above it in the hierarchy, and does nothing when there is none.
/// </summary>
public class UiWindowQuitButton : UiBasicView
{
	private UiBaseWindow ownWindow;

	protected override void Awake()
	{
		base.Awake();
		ownWindow = GetComponentInParent<UiBaseWindow>();
	}

	public void QuitWindow()
	{
		if (ownWindow != null)
		{
			ownWindow.HideWindow();
		}
	}
}
