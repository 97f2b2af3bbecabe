/*
 * Popup that runs a ProvinceLiberation choice for the player while the game is paused. OnSpawn
 * registers it with the MainMenu and creates the liberation object and references, so it must run
 * before ShowWindow. ShowWindow pauses the timer and remembers whether it was already paused.
 * Confirm and cancel resume only in that case, then hide. While the root panel is active,
 * FixedUpdate refreshes the warmonger label when the total changes.
 */
using System;
using UnityEngine;

public class ProvinceLiberationView : PopupWidget 
{
    [SerializeField]
    private GameObject confirmButton;

    [SerializeField]
    private GameObject rootPanel;

    [SerializeField]
    private UILabel warmongerPointsLabel;

    [SerializeField]
    private string warmongerPointsKey = "LIBERATION_WARMONGER";

    private string WarmongerPointsKey {
        get { return warmongerPointsKey; }
        set { warmongerPointsKey = value; }
    }

    private ProvinceLiberation Liberation { get; set; }
    private LanguageManager Localizer { get; set; }
    private string LocalizationText { get; set; }
    private Timer GameTimer { get; set; }

    private Int32 previousWarmonger = 0;
    private Boolean shouldUnpause = true;

    public override void OnSpawn(MainMenu mainMenu) {
        mainMenu.ProvinceLiberation = this;
        Localizer = LanguageManager.Instance;
        Liberation = new ProvinceLiberation( );
        GameTimer = GlobalManager.Instance.timer;
    }

    public void ShowWindow() {
        Show( );

        // Recorded before pausing, so a game the player had already paused stays paused after the
        // popup closes.
        shouldUnpause = !GameTimer.IsPaused;
        GameTimer.Pause();

        // The localized string is a format pattern; {0} receives the warmonger points.
        LocalizationText = Localizer.GetValue(WarmongerPointsKey);
        Liberation.ShowLiberationOptions(GlobalManager.Instance.Player);
    }

    public void ConfirmSelection() {
        Liberation.Confirm();
        Unpause();
        Hide();
    }

    public void CancelAction() {
        Liberation.Clear();
        Unpause();
        Hide();
    }

    private void Unpause()
    {
        if ( shouldUnpause )
        {
            GameTimer.Unpause();
        }
    }

    private void FixedUpdate () {
        if (!rootPanel.activeInHierarchy) { 
            return;
        }

        Int32 nextWarmonger = Liberation.GetWarmongerPoints();
        // The label is only rewritten on a change. previousWarmonger starts at 0 and is not reset
        // on show, so a total equal to the last shown one keeps the current text.
        if ( nextWarmonger != previousWarmonger ) {
            warmongerPointsLabel.text = 
                String.Format( LocalizationText, nextWarmonger.ToString() );
            previousWarmonger = nextWarmonger;
        }
    }
}
