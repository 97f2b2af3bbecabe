/*
 * Controls game speed with three tab buttons. Each handler sets the timer to pause, normal or
 * fast. UpdateMe highlights the button that matches the timer's current speed. The first instance
 * to wake becomes the static Instance. SetButtonsActive enables or disables all three buttons
 * together.
 */
using UnityEngine;

public class TimeControlView : MenuItemView
{
    private static TimeControlView instance;

    #region Fields
    [SerializeField]
    private TabButton pauseButton;
    [SerializeField]
    private TabButton normalSpeedButton;
    [SerializeField]
    private TabButton highSpeedButton;
    #endregion

    #region Properties
    public static TimeControlView Instance
    {
        get { return instance; }
    }
    #endregion

    #region Methods
    protected override void Awake()
    {
        // Only the first instance is kept; later instances still run base.Awake but do not replace
        // Instance.
        if (instance == null)
        {
            instance = this;
        }
        base.Awake();
    }

    public override void UpdateMe()
    {
        //active or disable tabs
        ChangeButtonColor();
    }

    public void PauseGame()
    {
        GlobalData.timer.SetTimeSpeed(Timer.TimeLevel.pause);
    }

    public void RunNormalSpeed()
    {
        GlobalData.timer.SetTimeSpeed(Timer.TimeLevel.normal);
    }

    public void RunHighSpeed()
    {
        GlobalData.timer.SetTimeSpeed(Timer.TimeLevel.fast);
    }

    /// <summary>
    /// Toggles the underlying button components, not the highlight state that ChangeButtonColor
    /// manages.
    /// </summary>
    public void SetButtonsActive(bool isEnabled)
    {
        pauseButton.CurrentButton.enabled = isEnabled;
        normalSpeedButton.CurrentButton.enabled = isEnabled;
        highSpeedButton.CurrentButton.enabled = isEnabled;
    }

    /// <summary>
    /// All three buttons are cleared first, so at most one ends up active; a speed not handled by
    /// the switch leaves none highlighted.
    /// </summary>
    private void ChangeButtonColor()
    {
        Timer.TimeLevel timeLevel = GlobalManager.Instance.timer.GetTimeSpeed();
        //disable all buttons
        pauseButton.Active = false;
        normalSpeedButton.Active = false;
        highSpeedButton.Active = false;

        switch (timeLevel)
        {
            case Timer.TimeLevel.pause:
                pauseButton.Active = true;
                break;

            case Timer.TimeLevel.normal:
                normalSpeedButton.Active = true;
                break;

            case Timer.TimeLevel.fast:
                highSpeedButton.Active = true;
                break;
        }
    }
    #endregion
}
