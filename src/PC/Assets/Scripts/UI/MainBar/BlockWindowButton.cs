/*
 * Shows this button only while the global player belongs to a block. It opens the block window for
 * that block when ContextLocker allows it.
 */
using UnityEngine;

public class BlockWindowButton : UiBasicView
{
	bool prevInBlock;

	public override void UpdateMe()
	{
		bool next = GlobalManager.Instance.Player.MemberOfBlock != null;
		gameObject.SetActive(next);
		// Only a change in membership shows or hides the button, so only then does the parent grid
		// need a relayout.
		if (prevInBlock != next)
		{
			UIGrid grid = transform.parent.GetComponent<UIGrid>();
			if (grid != null)
			{
				grid.repositionNow = true;
			}
		}
		prevInBlock = next;
	}

	public void ShowBlockWindow()
	{
		if (GlobalManager.Instance.Player.MemberOfBlock != null)
		{
			if (ContextLocker.CheckIfActive())
			{
				UiBlockIntegrationWindow window = UnityUiRoot.Instance.BlockWindow;
				window.CurrBlock = GlobalManager.Instance.Player.MemberOfBlock;
				window.Show();
			}
		}
	}

}
