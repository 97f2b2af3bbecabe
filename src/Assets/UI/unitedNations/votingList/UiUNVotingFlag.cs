/*
 * Shows a country's flag for one resolution vote, with a tooltip explaining that player's stance
 * and a click that moves the camera to its capital province. UpdateFlag binds the player and
 * resolution that the tooltip depends on.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiUNVotingFlag : UiBasicView {
	[SerializeField]
	private Image flag;

	[SerializeField]
	private string totalValueKey = "TOTAL";

	private GlobalPlayer currPlayer;

	private ResolutionProposition currResolution;

	private string totalValueText;

	private void Start() {
		totalValueText = LanguageManager.Instance.GetValue(totalValueKey);
	}

	public void UpdateFlag(GlobalPlayer player, ResolutionProposition resolution) {
		currPlayer = player;
		currResolution = resolution;
		flag.sprite = currPlayer.Country.flagSprite;
	}

	private void CoppyList(List<string> source, ref string[] dest) {
		if(source.Count != dest.Length) {
			System.Array.Resize(ref dest, source.Count);
		}

		for(int i = 0; i < source.Count; i++) {
			dest[i] = source[i];
		}
	}

	protected override bool SetupTooltip() {
		// No tooltip is shown for a human player, or for the player who proposed the current vote,
		// which is the cancel proposer for a cancel vote.
		if(currPlayer != null && currResolution != null && !currPlayer.IsHumanPlayer) {
			if(currResolution.VoteForCancel && currPlayer == currResolution.CancelProposer) {
				return false;
			}

			if(!currResolution.VoteForCancel && currPlayer == currResolution.Proposer) {
				return false;
			}

			CurrTooltip.Clear();
			CurrTooltip.SetLine(string.Empty);

			UiTooltipLine line = CurrTooltip.AddLine(currPlayer.Country.interialName);
			CurrTooltip.AddSeparator(line);

			float overAllSupport;
			// GetMessages returns two message lists, shown in order, and outputs the overall
			// support. That support is printed after a blank line as a whole percent, e.g. 42.6
			// shows as the localized total label followed by ": 43%".
			Pair<List<string>, List<string>> allMsg = currResolution.GetMessages(currPlayer, out overAllSupport);

			AddTextToTooltip(allMsg.Key);
			AddTextToTooltip(allMsg.Value);

			CurrTooltip.AddLine(string.Empty);

			CurrTooltip.AddLine(string.Format("{0} : {1}%", totalValueText, overAllSupport.ToString("F0")));

			return true;
		}
		return false;
	}

	private void AddTextToTooltip(List<string> textList) {
		for(int msgIndx = 0; msgIndx < textList.Count; msgIndx++) {
			CurrTooltip.AddLine(textList[msgIndx]);
		}
	}

	public void OnClickAction() {
		if(currPlayer != null && currPlayer.CapialProvince != null && GlobalManager.Instance.camSelector != null) {
			GlobalManager.Instance.camSelector.SetTarget(currPlayer.CapialProvince.Pos);
			GlobalManager.Instance.camSelector.SelectProvince(CurrentPlayer.CapialProvince);
		}
	}
}
