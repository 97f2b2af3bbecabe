/*
 * One country row in the lobbying result window: flag, name, success or failure text and the
 * percentage change from the last lobby.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiLobbingCountryResult : UiBasicView
{
	[SerializeField]
	private Image flag;
	[SerializeField]
	private Text countryName;
	[SerializeField]
	private Text result;
	[SerializeField]
	private Text votingChange;

	[SerializeField]
	private string successKey = "SUCCESS";
	[SerializeField]
	private string failKey = "FAIL";

	// -------------------------------------------
	public void Refresh(GlobalPlayer player, ResolutionRating.LobbySupport support)
	{
		LanguageManager lm = LanguageManager.Instance;

		countryName.text = player.Country.interialName;
		flag.sprite = player.Country.flagSprite;
		// Any nonzero LastLobbyValue counts as success and is shown rounded to whole percent, so
		// 12.6 gives "+13%". The value is then reset to zero, so refreshing the same row again
		// shows failure.
		if (support != null && support.LastLobbyValue != 0f)
		{
			result.text = lm.GetValue(successKey);
			votingChange.text = string.Format("+{0}%", support.LastLobbyValue.ToString("F0"));
			support.LastLobbyValue = 0f;
		}
		else
		{
			result.text = lm.GetValue(failKey);
			votingChange.text = string.Format("{0}%", 0);
		}
	}
}
