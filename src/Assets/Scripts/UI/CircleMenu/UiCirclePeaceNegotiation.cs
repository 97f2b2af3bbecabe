/*
 * A circle-menu button that proposes peace in the war between the player and the selected country.
 * UpdateButtonState shows it only while such a war exists. It disables the button when the player
 * leads a side whose peace negotiation cannot yet make a proposal. UpdateButtonTooltip then adds a
 * line with the days left. ButtonAction tries to end the war only when enabled, and hides the menu
 * in every case except a force-disabled button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCirclePeaceNegotiation : UiCircleMenuButton {
    [SerializeField]
    private string willBeAviableKey = "WILL_BE_AVIABLE";
    [SerializeField]
    private Sprite willBeAviableIcon;
    /// <summary>
    /// Localized cooldown format, fetched once on the first state update and reused;
    /// UpdateButtonTooltip fills it with the remaining days.
    /// </summary>
    private string peaceCooldownText;

    #region public methods

    public override void ButtonAction() {
        base.ButtonAction();
        if(IsForceDisabled) {
            return;
        }
        War target = CurrentWar;
        if(target != null && IsEnabled) {
            CurrentGlobalManager.war.TryEndWar(target, GlobalManager.Instance.Player);
        }
        CurrentMenu.HideMenu();
    }
    #endregion

    #region private methods

    private War CurrentWar {
        get {
            // Looked up again on every access, so state, tooltip and action each see the current
            // war, or null when there is none.
            return CurrentGlobalManager.war.CountriesIsInWar(Player, SelectedPlayer);
        }
    }

    protected override void UpdateButtonState() {
        War selected = CurrentWar;
        ShowInMenu = selected != null;
        if(peaceCooldownText == null) {
            peaceCooldownText = LanguageManager.Instance.GetValue("PEACE_TOOLTIP_COOLDOWN");
        }
        if(selected != null) {
            IsEnabled = true;
            // Only the side the player leads is checked; a player who is in the war but leads
            // neither side keeps the button enabled.
            if(Player == selected.AttackersLider && !selected.PeaceNegotiationAttacker.CanMakePropose()) {
                IsEnabled = false;
            } else if(Player == selected.DefendersLider && !selected.PeaceNegotiationDefender.CanMakePropose()) {
                IsEnabled = false;
            }
        }
    }

    protected override void UpdateButtonTooltip() {
        War selected = CurrentWar;
        if(selected != null && ShowInMenu && IsEnabled == false) {
            PeaceNegotiation peace = null;
            if(Player == selected.AttackersLider && !selected.PeaceNegotiationAttacker.CanMakePropose()) {
                peace = selected.PeaceNegotiationAttacker;
                IsEnabled = false;
            } else if(Player == selected.DefendersLider && !selected.PeaceNegotiationDefender.CanMakePropose()) {
                peace = selected.PeaceNegotiationDefender;
                IsEnabled = false;
            }
            if(peace != null && !peace.CanMakePropose()) {
                // The day count goes in as the format's first argument, e.g. DayToBeReady 5
                // inserts "5".
                string finalTooltip = string.Format(peaceCooldownText, peace.DayToBeReady.ToString());
                CurrTooltip.AddLine(finalTooltip, willBeAviableIcon, true);
            }
        }
    }
    #endregion
}
