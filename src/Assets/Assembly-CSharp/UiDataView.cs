/*
 * Shows the timer's current date string and keeps the layout toggle and the switch in step with
 * the schematic layout flag. SwitchLayout flips the layout, while SwitchToggle sets it to the
 * given state.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show current date (date string from time manager) 
/// </summary>
public class UiDataView : UiBasicView
{
    [SerializeField]
    private UITabButton layoutToggle;
    [SerializeField]
    private Toggle switchToggle;

    public override void UpdateMe()
    {
        // Each element is optional and is skipped when unassigned.
        if (Label != null)
        {
            Label.text = GlobalManager.Instance.timer.CurrentDateString;
        }

        if (layoutToggle != null) {
            layoutToggle.Active = GameLayout.Instance.SchematicLayoutSet;
        }

        if (switchToggle != null) {
            switchToggle.isOn = GameLayout.Instance.SchematicLayoutSet;
        }
    }

    public void SwitchLayout()
    {
        if (GameLayout.Instance != null) {
            GameLayout.Instance.Switch();
        }
    }

    public void SwitchToggle(bool state)
    {
        if (GameLayout.Instance != null)
        {
            GameLayout.Instance.Switch(state);
        }
    }
}
