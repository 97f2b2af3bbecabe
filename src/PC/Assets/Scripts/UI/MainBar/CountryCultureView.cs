/*
 * Lists the player's cultures in one label, one interialName per line. AppendLine also ends the
 * last entry with a line break, and an empty list gives empty text.
 */
using System.Collections.Generic;
using System.Text;

public class CountryCultureView : MenuItemView
{
	public UILabel countryCulture;

	
	private Dictionary<Culture, UILabel> currentViews = new Dictionary<Culture, UILabel>();


	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		List<Culture> uniqueCultures = playerInfo.GetCountryCultureList(checkForHumanPlayer);
		StringBuilder builder = new StringBuilder();
		foreach (var item in uniqueCultures)
		{
			builder.AppendLine(item.interialName);
		}
		
		countryCulture.text = builder.ToString();
	}
	#endregion
}
