/*
 * Lists every running war of the selected player, one localized line per war, and hides the view
 * when the player is not at war.
 */
using System.Text;

public class InWarWithView : MenuItemView
{
	public UILabel label;
	private StringBuilder stringBuildier = new StringBuilder();

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		GlobalPlayer current = playerInfo.GetPlayer(checkForHumanPlayer);
		if (current.InWar == true)
		{
			// The builder is reused, so it is emptied first, or text from earlier refreshes would
			// pile up.
			stringBuildier.Remove(0, stringBuildier.Length);
			foreach (var item in current.RunningWars)
			{
				stringBuildier.Append(LanguageManager.Instance.GetValue("IN_WAR_WITH") + " ");
				
				GlobalPlayer enemy = null;
				// The enemy is the other side's leader. An enemy in a block is named by its block,
				// otherwise by its country.
				if (item.AttackersLider == current)
				{
					enemy = item.DefendersLider;
				}
				else 
				{
					enemy = item.AttackersLider;
				}
				
				if (enemy.MemberOfBlock != null)
				{
					stringBuildier.Append(enemy.MemberOfBlock.BlockName);
				}
				else
				{
					stringBuildier.Append(enemy.Country.interialName);
				}
				
				stringBuildier.AppendLine();
			}
			
			label.text = stringBuildier.ToString();
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	#endregion
}
