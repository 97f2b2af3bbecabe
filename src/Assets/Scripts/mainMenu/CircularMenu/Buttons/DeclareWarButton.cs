/*
 * Shows a declare-war button for the selected player and opens the declaration window.
 * UpdateButtonState hides it over the player's own provinces, for members of the player's block,
 * and when the two are already at war. Otherwise it enables the button from the war manager's
 * declaration check. ButtonAction repeats that check before opening the window, and the manager's
 * debug mode skips it. UpdateButtonTooltip lists the missing relation, core-province and
 * resolution conditions while the button is shown but disabled.
 */
using UnityEngine;

public class DeclareWarButton : CircleMenuButton
{
    [SerializeField]
    private string relationKey;

    [SerializeField]
    private string noResolutionKey;

    [SerializeField]
    private string noCoreProvinceKey;

    private ProvinceOnMap SelectedProvince
    {
        get
        {
            return CurrentGlobalManager.camSelector.SelectedProvince;
        }
    }

    public override void ButtonAction()
    {
        base.ButtonAction();
        if (IsForceDisabled)
        {
            return;
        }

        WarManager manager = CurrentGlobalManager.war;
        if (IsPlayerSelected)
        {
            // In debug war mode the window opens even for a disabled button or while already at
            // war.
            if (manager.debugWarMode || IsEnabled)
            {
                bool canDeclarateWar = manager.CountryCanDeclarateWarToOther(Player, SelectedPlayer, false);
                War war = manager.CountriesIsInWar(Player, SelectedPlayer);
                if ((canDeclarateWar && war == null) || manager.debugWarMode)
                {
                    manager.ShowDeclarateWarWindow(Player, SelectedPlayer);
                }

                // The menu closes whenever the button was usable, even if the re-check refused to
                // open the window.
                CurrentMenu.HideMenu();
            }
        }
    }

    protected override void UpdateButtonTooltip(TooltipsDescription tooltip)
    {
        PoliticSystem politicSystem = Player.PoliticSystem;
        LanguageManager langManager = LanguageManager.Instance;
        WarManager warManager = GlobalManager.Instance.war;
        tooltip.SetText(string.Empty);
        if (ShowInMenu && !IsEnabled && Player != null && SelectedPlayer != null)
        {
            // The relation line shows the current relation against the political system's required
            // negative value, rounded to whole numbers.
            if (!warManager.CountryHaveNegativeRelation(Player, SelectedPlayer))
            {
                float playerRelation = GlobalManager.Instance.relations.GetPlayerRelation(Player, SelectedPlayer);
                tooltip.AddText($"{langManager.GetValue(relationKey)} {playerRelation.ToString("F0")} / {politicSystem.warRqNegativeRelationVal.ToString("F0")}", true);
            }

            // When both conditions are required, holding either a core province or a UN resolution
            // ends the tooltip with no further lines. Reaching the else branch means both are
            // missing, so both lines are added.
            if (politicSystem.warRequireCasusBelli && politicSystem.warRequireUeResolution)
            {
                bool haveProvince = warManager.CountryHaveCoreProvince(Player, SelectedPlayer);
                bool haveResolution = warManager.CountryHaveUNResolution(Player, SelectedPlayer);
                if (haveProvince || haveResolution)
                {
                    return;
                }
                else
                {
                    if (!haveProvince)
                    {
                        tooltip.AddText($"{langManager.GetValue(noCoreProvinceKey)}", true);
                    }
                    else
                    {
                        return;
                    }

                    if (!haveResolution)
                    {
                        tooltip.AddText($"{langManager.GetValue(noResolutionKey)}", true);
                    }
                    else
                    {
                        return;
                    }
                }

                return;
            }

            if (politicSystem.warRequireCasusBelli && !warManager.CountryHaveCoreProvince(Player, SelectedPlayer))
            {
                tooltip.AddText($"{langManager.GetValue(noCoreProvinceKey)}", true);
            }

            // This line is added whenever a resolution is missing, whatever warRequireUeResolution
            // is set to.
            if (!warManager.CountryHaveUNResolution(Player, SelectedPlayer))
            {
                tooltip.AddText($"{langManager.GetValue(noResolutionKey)}", true);
            }
        }
    }

    protected override void UpdateButtonState(UIButton button)
    {
        // Right-clicking one of the player's own provinces never offers war.
        if (SelectedProvince != null && Player.ProvincesOnMap.Contains(SelectedProvince))
        {
            ShowInMenu = false;
        }
        else
        {
            // With no player selected, ShowInMenu keeps its previous value.
            if (IsPlayerSelected)
            {
                Block playerBlock = Player.MemberOfBlock;
                if (playerBlock != null && playerBlock.PlayersInBlock.Contains(SelectedPlayer))
                {
                    ShowInMenu = false;
                }
                else
                {
                    War war = CurrentGlobalManager.war.CountriesIsInWar(Player, SelectedPlayer);
                    IsEnabled = CurrentGlobalManager.war.CountryCanDeclarateWarToOther(Player, SelectedPlayer, false);
                    // The button is visible but disabled when declaring is not allowed, so the
                    // tooltip can explain why. It is hidden entirely during an existing war.
                    ShowInMenu = war == null;
                }
            }
        }
    }
}
