/// <summary>
/// Writes the player's country civilization text into its label on each refresh.
/// </summary>
public class CountryCivilizationView : MenuItemView {
	public UILabel countryCivilization;
	
	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe() {
		countryCivilization.text = playerInfo.GetCountryCivilization(checkForHumanPlayer);
	}
	#endregion
}
