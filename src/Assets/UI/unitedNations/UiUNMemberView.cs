/*
 * Displays one member nation's flag and name, and on a flag click moves the camera to that
 * nation's capital province. Both widgets are optional and are skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiUNMemberView : UiBasicView {
	[SerializeField]
	private Text nationName;

	[SerializeField]
	private Image flag;

	[SerializeField]
	private bool showTooltip = false;

	private GlobalPlayer currPlayer;

	public void UpdateMember(GlobalPlayer player) {
		currPlayer = player;

		if(flag != null) {
			flag.sprite = currPlayer.Country.flagSprite;
		}

		if(nationName != null) {
			nationName.text = currPlayer.Country.interialName;
		}
	}

	public void ClickOnFlag() {
		CameraController camCont = GlobalManager.Instance.camSelector;

		if(camCont != null && currPlayer != null) {
			camCont.SetTarget(currPlayer.CapialProvince.Pos);
		}
	}

	/// <summary>
	/// Returns true only when tooltips are enabled and a player is bound, after filling the tooltip
	/// with the country name.
	/// </summary>
	protected override bool SetupTooltip() {
		if(showTooltip && currPlayer != null) {
			CurrTooltip.Clear();
			CurrTooltip.SetLine(string.Empty);
			CurrTooltip.AddLine(currPlayer.Country.interialName);

			return true;
		}
		return false;
	}
}
