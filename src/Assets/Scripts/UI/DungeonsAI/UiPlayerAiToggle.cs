/*
 * Represents one selectable AI controller in the settings panel: it takes its Toggle in Awake,
 * shows TextToShow as a tooltip, and tells its player to use its controller when switched on. The
 * panel reads CurrentToggle right after Instantiate, so this relies on Awake having run by then.
 */
using UnityEngine.UI;

public class UiPlayerAiToggle : UiBasicView
{
    [UnityEngine.SerializeField]
    private Image toggleIcon;

    public Image ToggleIcon
    {
        get { return this.toggleIcon; }
        set { this.toggleIcon = value; }
    }

    public Toggle CurrentToggle { get; set; }

    public AIPlayer AiController { get; set; }

    public GlobalPlayer PlayerToUse { get; set; }

    public string TextToShow { get; set; }

    protected override void Awake()
    {
        base.Awake();
        this.CurrentToggle = this.GetComponent<Toggle>();
    }

    protected override bool SetupTooltip()
    {
        if (string.IsNullOrEmpty(this.TextToShow))
            return false;
        
        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty, null);
        CurrTooltip.AddLine(this.TextToShow, null, false);

        return true;
    }

    public void OnValueChange()
    {
        if (this.CurrentToggle == null)
            return;

        // The inequality check stops a toggle that was set on to mirror the player's current
        // controller from calling ToggleAiController again.
        if (this.CurrentToggle.isOn && this.PlayerToUse.AIController != this.AiController)
        {
            this.PlayerToUse.ToggleAiController(this.AiController);
        }
    }
}
