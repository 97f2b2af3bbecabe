/*
 * Shows a resolution's target player as a flag, gives its country name as a tooltip and, on click,
 * moves the camera to the player's capital province and selects it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiResolutionTargetPlayer : UiBasicView
{
	[SerializeField]
	private Image playerFlagImage;

	GlobalPlayer currPlayer = null;
	public GlobalPlayer CurrentPlayer { get; private set; }
	// -----------------------------------------
	public void LoadPlayer(GlobalPlayer player)
	{
		// A null player is ignored, leaving the previously loaded one in place.
		if (player == null)
			return;

		CurrentPlayer = player;
		playerFlagImage.sprite = player.Country.flagSprite;

	}

	// -----------------------------------------
	protected override bool SetupTooltip()
	{

		// Without a real player the view deactivates its own game object and shows no tooltip.
		if (CurrentPlayer == null || CurrentPlayer.NoneExist)
		{
            gameObject.SetActive(false);
			return false;
		}

		CurrTooltip.Clear();

		CurrTooltip.SetLine(string.Empty, null);
		CurrTooltip.AddLine(CurrentPlayer.Country.interialName, null);

		return true;
	}
	// -----------------------------------------
	public void OnClickAction()
	{
		// Needs a capital province and a camera selector; otherwise the click does nothing.
		if(CurrentPlayer != null && CurrentPlayer.CapialProvince != null && GlobalManager.Instance.camSelector != null)
		{
			GlobalManager.Instance.camSelector.SetTarget(CurrentPlayer.CapialProvince.Pos);
			GlobalManager.Instance.camSelector.SelectProvince(CurrentPlayer.CapialProvince);
		}
	}
}
