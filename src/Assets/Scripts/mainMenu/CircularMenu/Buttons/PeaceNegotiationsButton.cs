/*
 * Offers ending the current war between the player and the selected player. CurrentWar looks the
 * war up again on every access, so each method sees the current war. UpdateButtonState shows the
 * button only during a war. It disables the button when the player leads a side whose peace
 * negotiation cannot yet make a proposal. The tooltip names the day that side can propose again.
 */
using UnityEngine;

public class PeaceNegotiationsButton : CircleMenuButton
{
    private War CurrentWar
    {
        get
        {
            return CurrentGlobalManager.war.CountriesIsInWar(Player, SelectedPlayer);
        }
    }

    public override void ButtonAction()
    {
        base.ButtonAction();
        // The war is read before the force-disabled check; nothing uses it on that path.
        War usedWar = CurrentWar;
        if (IsForceDisabled)
        {
            return;
        }

        if (usedWar != null && IsEnabled)
        {
            // The proposal is made in the name of the global human player, not the button's
            // Player.
            CurrentGlobalManager.war.TryEndWar(usedWar, GlobalManager.Instance.Player);
        }

        CurrentMenu.HideMenu();
    }

    protected override void UpdateButtonState(UIButton button)
    {
        War war = CurrentWar;
        ShowInMenu = war != null;
        if (war != null)
        {
            IsEnabled = true;
            // A player who leads neither side keeps the button enabled.
            if (Player == war.AttackersLider && !war.PeaceNegotiationAttacker.CanMakePropose())
            {
                IsEnabled = false;
            }
            else if (Player == war.DefendersLider && !war.PeaceNegotiationDefender.CanMakePropose())
            {
                IsEnabled = false;
            }
        }
    }

    protected override void UpdateButtonTooltip(TooltipsDescription tooltip)
    {
        War war = CurrentWar;
        tooltip.SetText(string.Empty);
        if (war != null && ShowInMenu && !IsEnabled)
        {
            PeaceNegotiation peaceNegotiation = null;
            if (Player == war.AttackersLider && !war.PeaceNegotiationAttacker.CanMakePropose())
            {
                peaceNegotiation = war.PeaceNegotiationAttacker;
                IsEnabled = false;
            }
            else if (Player == war.DefendersLider && !war.PeaceNegotiationDefender.CanMakePropose())
            {
                peaceNegotiation = war.PeaceNegotiationDefender;
                IsEnabled = false;
            }

            // Only the leader's own side is checked, so non-leaders never get a date line.
            if (peaceNegotiation != null && !peaceNegotiation.CanMakePropose())
            {
                string date = GlobalManager.Instance.timer.GetDateInSpecificDay(peaceNegotiation.DayWhenBeReadyToProposed);
                tooltip.AddText($"{LanguageManager.Instance.GetValue("WILL_BE_AVIABLE")} {date}", true);
            }
        }
    }
}
