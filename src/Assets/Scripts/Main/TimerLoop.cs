/*
 * Runs periodic updates for a list of ITick objects through coroutines on a Unity component, and
 * uses the shared static Timer's BusyLoopsNr as a busy flag. StartLoop starts a repeating loop
 * that ticks every element at an interval scaled by TimeScale. Before each pass it waits up to
 * maxChecks fixed updates while the timer reports busy. StartDayLoop runs a single pass per call
 * unless the game is paused. timerOwner must be assigned before either start method has any
 * effect, and released objects are nulled in place and dropped during the next pass.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.IO;
using System.Diagnostics;

public class TimerLoop : MonoBehaviour
{
    /// <summary>
    /// Caps the wait for a busy timer, so after 10 fixed updates the loop ticks anyway.
    /// </summary>
    static int maxChecks = 10;

    [SerializeField]
    private bool debugProfilerLogs = false;

    Stopwatch stopWatch;
    FileStream fs;
    StreamWriter stream;

    public enum Type
    {
        DailyUpdate,
        GuiUpdate,
        RelationUpdate,
        DaylyCountryUpdate,
        ProvincesGui
    }

    [SerializeField]
    private Type type;
    [SerializeField]
    private float runByDayStartTimeOffest;

    public static Timer timerOwner;

    private bool isRunning = false;

    [SerializeField]
    private bool runOnceByDay = true;
    [SerializeField]
    private bool startWhenScenarioStart = true;
    [SerializeField]
    private float timeInSecondsBetweenUpdate = 0.1f;
    [SerializeField]
    private bool pauseWhenGameIsPaused = true;
    [SerializeField]
    private bool synchromizeWithGameLoop;

    List<ITick> thingsToUpdate = new List<ITick>();

    #region Public properties
    /// <summary>
    /// Type of loop
    /// </summary>
    public Type LoopType
    {
        get { return type; }
    }
    /// <summary>
    /// If true, will be executed once by day.
    /// </summary>
    public bool RunOnceByDay
    {
        get { return runOnceByDay; }
    }
    /// <summary>
    /// If true, update starts when the scenario starts
    /// </summary>
    public bool StartWhenScenarioStart
    {
        get { return startWhenScenarioStart; }
    }
    /// <summary>
    /// Time interval in seconds between calculations.
    /// </summary>
    public float TimeInSecondsBetweenUpdate
    {
        // Example: a serialized 0.1 s with a TimeScale of 2 gives 0.2 s between passes.
        get { return timeInSecondsBetweenUpdate * timeScale; }
    }

    public bool SynchromizeWithGameLoop
    {
        get { return synchromizeWithGameLoop; }
    }
    #endregion

    private float timeScale = 1.0f;

    public float TimeScale
    {
        set
        {
            // The clamp keeps the multiplier between 0.1 and 10, so a zero or negative scale
            // becomes 0.1 and the interval stays positive.
            timeScale = Mathf.Clamp(value, 0.1f, 10.0f);
        }
    }

    void Start()
    {
    }

    public void OnDestroy()
    {
        StopAllCoroutines();
    }

    public void Clear()
    {
        StopAllCoroutines();
        isRunning = false;
        thingsToUpdate.Clear();
    }

    /// <summary>
    /// Adds the element to the update list
    /// </summary>
    public void AddObjectToUpdate(ITick thing)
    {
        // The linear scan keeps the list free of duplicates, so one object is ticked at most once
        // per pass.
        bool add = true;

        foreach (ITick t in thingsToUpdate)
        {
            if (t == thing)
            {
                add = false;
                break;
            }
        }

        if (add)
        {
            thingsToUpdate.Add (thing);
        }
    }

    /// <summary>
    /// Delets the object to update
    /// </summary>
    public void ReleaseObjectToUpdate (ITick thing)
    {
        int index = thingsToUpdate.IndexOf (thing);

        if (index >= 0 && index < thingsToUpdate.Count)
        {
            // The slot is nulled rather than removed so indices do not shift if a release happens
            // during a tick pass; UpdateElements removes the null later.
            thingsToUpdate[index] = null;
        }
    }

    /// <summary>
    /// Starts calculations
    /// </summary>
    public void StartLoop()
    {
        // The isRunning guard stops a second repeating coroutine from starting; only Clear resets
        // it.
        if (timerOwner != null &&
            RunOnceByDay == false &&
            isRunning == false)
        {
            StartCoroutine (TimerTimeLoop());
        }
    }

    public void StartDayLoop()
    {
        if (timerOwner != null &&
            RunOnceByDay == true)
        {
            StartCoroutine (DayLoop());
        }
    }

    /// <summary>
    /// Calculations
    /// </summary>
    IEnumerator TimerTimeLoop()
    {
        isRunning = true;

        while (true)
        {
            // BusyLoopsNr is read as a flag here, and this loop waits for it to return to zero or
            // for the check limit.
            if (timerOwner.BusyLoopsNr > 0)
            {
                int numChecks = 0;
                while (numChecks < maxChecks)
                {
                    yield return new WaitForFixedUpdate();
                    if (timerOwner.BusyLoopsNr == 0)
                    {
                        break;
                    }
                    ++numChecks;
                }
            }

            UpdateElements();
            yield return new WaitForSeconds (TimeInSecondsBetweenUpdate);
        }
    }

    IEnumerator DayLoop()
    {
        // The pass is skipped only when pausing is enabled and the timer is paused; StartDayLoop
        // must be called again for each day.
        if (pauseWhenGameIsPaused == false || timerOwner.IsPaused == false)
        {
            UpdateElements();
        }

        yield break;
    }

    void UpdateElements()
    {
        // Sets the shared flag to exactly 1 and then back to 0, rather than counting nested
        // passes.
        timerOwner.BusyLoopsNr = 1;

        // Iterating backward lets RemoveAt drop nulled entries without skipping the element that
        // follows.
        for (int i = thingsToUpdate.Count - 1; i >= 0; --i)
        {
            ITick currTick = thingsToUpdate[i];

            if (thingsToUpdate[i] == null)
            {
                thingsToUpdate.RemoveAt (i);
            } else
            {
                currTick.Tick();
            }
        }

        timerOwner.BusyLoopsNr = 0;
    }
}
