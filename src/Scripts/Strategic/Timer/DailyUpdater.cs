/*
 * Base component that calls the overridable DailyUpdate each time the game timer has moved
 * DaysBetweenUpdate days past the last call. Because PreviousDay starts at -1, the first
 * LateUpdate fires as soon as the timer reads day 0 or later.
 */
using UnityEngine;

public class DailyUpdater : MonoBehaviour 
{
    protected int DaysBetweenUpdate { get; set; }
    private int PreviousDay { get; set; }
    private Timer GameTimer
    {
        get { return GlobalManager.Instance.timer; }
    }

    protected virtual void DailyUpdate() { }
    protected void Awake()
    {
        DaysBetweenUpdate = 1;
        PreviousDay = -1;
    }

    void LateUpdate()
    {
        int currentDay = GameTimer.GetCurentTime();
        int differenceFromPrevDay = currentDay - PreviousDay;
        if (differenceFromPrevDay >= DaysBetweenUpdate)
        {
            PreviousDay = currentDay;
            DailyUpdate();
        }
    }
}
