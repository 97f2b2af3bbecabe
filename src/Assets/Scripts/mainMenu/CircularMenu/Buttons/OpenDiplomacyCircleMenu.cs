using UnityEngine;

// Handles logic for opening new window in other circular window
public class OpenDiplomacyCircleMenu : OpenMenuButton
{
    protected override void UpdateButtonState(UIButton button)
    {
        if (IsPlayerSelected)
        {
            War theWar = CurrentGlobalManager.war.CountriesIsInWar(Player, SelectedPlayer);
            ShowInMenu = theWar == null;
        }
    }
}
