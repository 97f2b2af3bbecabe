/*
 * Shows one warhead building task as its amount and a progress slider. Removing the task only
 * raises its CancelNow flag and leaves the actual cancel to whatever reads that flag.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single task for building warheads, for list in potential window
/// </summary>
public class UiWarheadTaskView : MonoBehaviour
{
    [SerializeField]
    private Slider progressSlider = null;

    [SerializeField]
    private Text warheadsNumberLabel = null;

    private PlayerNuclearPotential.WarheadBuildingTask currentTask;

    public PlayerNuclearPotential.WarheadBuildingTask CurrentTask
    {
        get
        {
            return currentTask;
        }

        // The value must not be null, since its Amount is read at once; the slider is refreshed
        // along with the label.
        set
        {
            currentTask = value;
            warheadsNumberLabel.text = currentTask.Amount.ToString();
            UpdateSlider();
        }
    }

    public void UpdateSlider()
    {
        if (CurrentTask != null)
        {
            progressSlider.value = CurrentTask.CurrentProgress;
        }
        else
        {
            progressSlider.value = 0;
        }
        
    }

    public void OnRemoveButtonClick()
    {
        if (CurrentTask != null)
        {
            CurrentTask.CancelNow = true;
        }
        
    }
}
