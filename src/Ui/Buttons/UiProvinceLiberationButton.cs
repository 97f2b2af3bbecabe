/*
 * Lets the player pick provinces to liberate while the game clock is held. ShowLiberationWindow
 * lazily creates a ProvinceLiberation, shows its options for the current player, pauses the timer
 * and locks the time controls. While the window is visible, OnGuiUpdate refreshes the warmonger
 * label and shows the confirm button only when provinces are selected. Closing clears the
 * selection and resumes the timer only if it was running before the window opened.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A window whose purpose is to allow players to liberate provinces.
/// </summary>
public class UiProvinceLiberationWindow : UiBaseWindow
{
    [SerializeField]
    private GameObject confirmButton;

    [SerializeField]
    private Text warmongerPointsLabel;

    [SerializeField]
    private string warmongerPointsKey = "LIBERATION_WARMONGER";

    /// <summary>
    /// Created on the first show and reused by later openings; the null checks elsewhere make those
    /// calls do nothing before that first show.
    /// </summary>
    private ProvinceLiberation liberation;

    private string localizationText;

    /// <summary>
    /// Pause state as it was before this window paused the timer, so closing it leaves a game the
    /// player had already paused still paused.
    /// </summary>
    private bool wasPaused;

    public override void OnSpawn()
    {
        UnityUiRoot.Instance.ProvinceLiberation = this;
    }

    /// <summary>
    /// Displays the window to allow players to liberate provinces.
    /// </summary>
    public void ShowLiberationWindow()
    {
        if (this.liberation == null)
        {
            this.liberation = new ProvinceLiberation();
        }

        // Looked up once per opening and reused by OnGuiUpdate on every update.
        this.localizationText =
            LanguageManager.Instance.GetValue(this.warmongerPointsKey);

        base.Show();

        this.liberation.ShowLiberationOptions(
            GlobalManager.Instance.Player);

        // Must be read before Pause below; read after it, it would always be true and the timer
        // would never resume.
        this.wasPaused = GlobalManager.Instance.timer.IsPaused;

        GlobalManager.Instance.timer.Pause();

        UiTimeControlView.Instance.SetButtonsActive(false);

        this.confirmButton.SetActive(false);
    }

    /// <summary>
    /// Liberates the selected provinces.
    /// </summary>
    public void ConfirmSelection()
    {
        if (this.liberation != null)
        {
            this.liberation.Confirm();
        }

        this.HideWindow();

        if (this.CurrentSoundsManager != null)
        {
            this.CurrentSoundsManager.PlaySound(CurrentSoundsManager.ReleaseProvinceButtonSound);
        }

        if (!this.wasPaused)
        {
            GlobalManager.Instance.timer.Unpause();
        }

        UiTimeControlView.Instance.SetButtonsActive(true);
    }

    /// <summary>
    /// Hides the window.
    /// </summary>
    public override void HideWindow()
    {
        if (this.liberation != null)
        {
            this.liberation.Clear();
        }

        base.HideWindow();

        if (!this.wasPaused)
        {
            GlobalManager.Instance.timer.Unpause();
        }

        UiTimeControlView.Instance.SetButtonsActive(true);
    }

    /// <summary>
    /// Calls every time when unity call update for this window.
    /// </summary>
    protected override void OnGuiUpdate()
    {
        if (this.liberation != null)
        {
            this.warmongerPointsLabel.text =
                string.Format("{0} : {1}", this.localizationText,
                this.liberation.GetWarmongerPoints().ToString());

            bool shouldButtonBeVisible =
                this.liberation.SelectedProvinces.Count > 0;

            // Toggles only on a change, e.g. the selection count going from 0 to 1 turns the
            // button on once rather than on every update.
            if (this.confirmButton.activeSelf != shouldButtonBeVisible)
            {
                this.confirmButton.SetActive(shouldButtonBeVisible);
            }
        }
    }
}
