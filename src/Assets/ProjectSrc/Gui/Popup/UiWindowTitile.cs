/// <summary>
/// On Awake, registers itself as WindowTitle of the enclosing UiBaseWindow, if there is one.
/// </summary>
public class UiWindowTitile : UiBasicView
{
	private UiBaseWindow ownWindow;

	protected override void Awake()
	{
		base.Awake();
		ownWindow = GetComponentInParent<UiBaseWindow>();
		if (ownWindow != null)
		{
			ownWindow.WindowTitle = this;
		}
	}
}
