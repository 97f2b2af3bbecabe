/*
 * Shows the selected player's flag texture and country name, and reloads both on each refresh.
 */
using UnityEngine;

public class CountryFlagView : MenuItemView
{
	public UITexture flagTexture;
	public UILabel countryName;

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		flagTexture.mainTexture = playerInfo.GetFlagTexture(checkForHumanPlayer);
		countryName.text = playerInfo.GetCountryName(checkForHumanPlayer);
	}
	#endregion
}
