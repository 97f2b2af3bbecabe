/*
 * Sidebar icon that shows the human player's available and total project slots and opens the
 * projects window when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiEmptyProjectSlot : UiSideNotificationIcon {
    [SerializeField]
    private Text textLabel;
    [SerializeField]
    private string slotFormat = "{0}/{1}";

    public override void UpdateMe() {
        base.UpdateMe();
        if(HumanPlayer != null) {
            PlayerPrograms programs = HumanPlayer.Programs;
            int slots = programs.AvailableSlots;
            int totalSlots = programs.TotalProjectImplementationSlots;
            string finalText = string.Format(slotFormat, slots.ToString(), totalSlots.ToString());
            textLabel.text = finalText;
        }
    }

    public override void NotificationAction() {
        base.NotificationAction();
        UnityUiRoot.Instance.ProjectsWindow.Show();
    }
}
