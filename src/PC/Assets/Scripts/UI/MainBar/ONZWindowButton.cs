/*
 * Blinks while a new resolution is proposed and the nations window is closed, and stops blinking
 * otherwise.
 */
using UnityEngine;

public class ONZWindowButton : BlinkingButton
{
	#region ------------------------[ Properties ]--------------------------
	private ResolutionsManager Resolutions
	{
		get { return GlobalManager.Instance.resolutionsManager; }
	}

	private UiUnitedNationWindow Window
	{
		get { return UnityUiRoot.Instance.UnityNationsWindow; }
	}
	#endregion

	#region ------------------------[ Unity events functions ]--------------------------
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		
		// This check runs on every fixed step. Opening the window or clearing the proposal flag
		// stops the blink on the next tick.
		if (Resolutions.IsNewResolutionProposed && !Window.IsWindowVisible)
		{
			StartBlink();
		}
		else
		{
			StopBlink();
		}
	}
	#endregion

	#region ------------------------[ Methods ]--------------------------
	public void ShowONZWindow()
	{
		if (CheckIfActive()) 
		{
			// Clearing the flag marks the proposal as seen, so the button stops blinking.
			Resolutions.IsNewResolutionProposed = false;
			Window.Show();
		}
	}
	#endregion
}
