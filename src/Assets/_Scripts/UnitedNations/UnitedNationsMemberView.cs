/*
 * Fills one member row with the flag texture and name of the given player's country, so the player
 * must have a Country.
 */
using UnityEngine;

public class UnitedNationsMemberView : MonoBehaviour {

	[SerializeField]
	private UITexture nationTexture;

	[SerializeField]
	private UILabel nationLabel;

	public void UpdateMember(GlobalPlayer player)
	{
		Country myCountry = player.Country;
		
		nationTexture.mainTexture = myCountry.flagTex;
		nationLabel.text = myCountry.interialName;
	}
}
