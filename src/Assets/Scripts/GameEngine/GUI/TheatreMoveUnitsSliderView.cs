/*
 * A panel lets the player pick a unit count between a minimum and a maximum and moves the
 * difference from the starting count. ShowUnitMoveSlider places the slider, records the starting
 * count and can pause the global timer. Slider changes go through SetUnitNr, which updates the
 * "value/max" label and the difference. AcceptTransfer passes that difference to theatreUnitsView.
 * Opening and closing play the root tween forward or in reverse, and AnimationEnd, called when a
 * tween finishes, completes the state change. Hide unpauses the timer if this panel paused it.
 */
using UnityEngine;

public class TheatreMoveUnitsSliderView : MonoBehaviour 
{
	public UISlider slider;
    public UILabel numbers;
    public TweenScale root;

    [HideInInspector]
    public TheatreArmyView theatreUnitsView;

    private MilitaryUnit currUnitDefinition;
    private int minUnitNr;
    private int maxUnitNr;
    private int sliderValue;
    private int startValue;
    private int diffence;
    private bool shouldPause;

    /// <summary>
    /// Show and Hide only start a transition; AnimationEnd moves Opening to Visible and Closing to
    /// Hide.
    /// </summary>
    private OpenigState state = OpenigState.Hide;

    public enum OpenigState
    {
        Hide,
        Opening,
        Visible,
        Closing
    }
    
    public void ShowUnitMoveSlider(MilitaryUnit mUnit, int currValue, int minValue, int maxValue, bool pauseGame = false)
    {
        currUnitDefinition = mUnit;
        startValue = currValue;
        minUnitNr = minValue;
        maxUnitNr = maxValue;
		
		// This maps the start value onto the slider's 0..1 range; with min 2, max 12 and start 7
		// the slider is set to 0.5.
		if (maxUnitNr - minUnitNr != 0)
		{  // avoid zero divide
			slider.value =  (float) (startValue - minUnitNr) / (float) (maxUnitNr - minUnitNr);
		}
		else
		{
			slider.value = 0f;
		}
		
        // A true shouldPause left from an earlier call means this panel already paused the timer
        // and still owns that pause.
        bool pausedHere = shouldPause;
        shouldPause = pauseGame || pausedHere;
        // If something else already paused the timer, the panel does not take the pause over, so
        // Hide will not unpause it.
        if (GlobalManager.Instance.timer.IsPaused == true && pausedHere == false)
        {
            shouldPause = false;
        }

        UpdateSliderValue();
        // The difference is taken after rounding, so it starts at zero unless the start value lies
        // off the slider's steps.
        diffence = sliderValue - startValue;

        if (shouldPause == true && pausedHere == false)
        {
            GlobalManager.Instance.timer.Pause();
        }

        Show();
    }

    /// <summary>
    /// Both arguments are ignored; the value is read back from slider.value.
    /// </summary>
    public void SetUnitNr(UISlider _slider, float val)
    {
        UpdateSliderValue();
        diffence = sliderValue - startValue;
    }

    /// <summary>
    /// int value is (min value + % of value between minValue and maxValue)
    /// </summary>
    private void UpdateSliderValue()
    {
        // With min 2, max 12 and a slider value of 0.5 this gives 2 + 5 = 7 and the label "7/12".
        sliderValue = minUnitNr + Mathf.RoundToInt(slider.value * (maxUnitNr - minUnitNr));
        numbers.text = sliderValue.ToString() + "/" + maxUnitNr.ToString();
    }

    public void AcceptTransfer()
    {
        // The count is positive when the slider moved above the start value and negative when it
        // moved below.
        theatreUnitsView.MoveUnits(currUnitDefinition, diffence);
        Hide();
    }

    public void Cancel()
    {
        Hide();
    }

    private void Show()
    {
        // Calling Show while the panel is opening or visible closes it.
        if (this.state == OpenigState.Hide || this.state == OpenigState.Closing)
        {
            this.gameObject.SetActive(true);
            this.root.PlayForward();
            this.state = OpenigState.Opening;
        }
        else if (this.state == OpenigState.Visible || this.state == OpenigState.Opening)
        {
            this.Hide();
        }
    }

    public void AnimationEnd()
    {
        if (this.state == OpenigState.Opening)
        {
            this.state = OpenigState.Visible;
        } 
        else if (this.state == OpenigState.Closing)
        {
            this.state = OpenigState.Hide;
            this.gameObject.SetActive(false);
        }
    }

    public void Hide()
    {
        if (this.state == OpenigState.Visible || this.state == OpenigState.Opening)
        {
            this.root.PlayReverse();
            this.state = OpenigState.Closing;
        }

        // This unpause runs even when no closing tween starts, as on a second Hide.
        if (shouldPause == true)
        {
            GlobalManager.Instance.timer.Unpause();
            shouldPause = false;
        }
    }
}
