/*
 * Drives the game calendar: a coroutine started by Run waits timeToNextThick seconds, and while
 * the clock is running it advances one day, updates the date and month counters, and kicks the
 * TimerLoop children. Awake instantiates each configured TimerLoop prefab under this object and
 * starts the ones that are neither daily nor tied to scenario start. SetTimeSpeed is the single
 * point that changes speed: it picks the tick interval from timeProgressLevels, indexed by
 * TimeLevel, passes that interval to synchronized loops and notifies listeners. State is persisted
 * both through the binary SaveState/LoadState pair and through the TimeState snapshot, and
 * timeProgressAfterLoad carries the speed that Run resumes at.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

public class Timer : MonoBehaviour, iSaver
{
    private bool isRunning = false;
    private DateTime currDate;
    private int days;
    private int months;
    private TimeLevel crTimeProgress;

    [SerializeField]
    private TimeProceessLevel[] timeProgressLevels;
    private TimeLevel prevTimeProgress;
    /// <summary>
    /// Seconds between day ticks, taken from the current level's timeScale. A larger timeScale
    /// therefore means slower days. Pausing leaves this value unchanged.
    /// </summary>
    private float timeToNextThick = 1.0f;
    private bool loopRunning = true;

    public ChangeTimeSpeed OnChangeTimeSpeed;

    [SerializeField]
    private List<TimerLoop> timerLoops = new List<TimerLoop>();
    private List<TimerLoop> runningTimerLoops = new List<TimerLoop>();

    /// <summary>
    /// Not read or changed anywhere else in this class; it is exposed for outside code through
    /// BusyLoopsNr.
    /// </summary>
    private int busyLoopsNr = 0;

    /// <summary>
    /// True only on the tick when adding a day moved the date into a new month.
    /// </summary>
    private bool currDayIsLastInTheMonth = false;

    /// <summary>
    /// Speed applied by Run. Awake sets it to normal, LoadValues sets it from a snapshot, and
    /// SetTimeBeforSave copies the current speed into it.
    /// </summary>
    private TimeLevel timeProgressAfterLoad;

    #region Proporties
    public DateTime CurrDate
    {
        get { return currDate; }
    }

    public bool IsTimeRunning
    {
        get { return isRunning; }
    }

    public bool IsPaused
    {
        get { return crTimeProgress == TimeLevel.pause; }
    }

    public string CurrentDateString
    {
        get
        {
            return string.Format (
                "{0}/{1}/{2}",
                CurrDate.Day.ToString(),
                CurrDate.Month.ToString(),
                CurrDate.Year.ToString ());
        }
    }

    public float TimeSinceGameStart
    {
        // Days elapsed multiplied by the seconds per day at the second configured level, so
        // timeProgressLevels must have at least two entries.
        get { return days * timeProgressLevels[1].timeScale; }
    }

    public int BusyLoopsNr
    {
        get { return busyLoopsNr; }
        set { busyLoopsNr = value; }
    }

    public bool CurrDayIsLastInTheMonth
    {
        get { return currDayIsLastInTheMonth; }
    }

    public TimeLevel CurrentTimeProgress
    {
        get { return crTimeProgress; }
    }

    public int CurrTime
    {
        get { return days; }
    }
    #endregion

    /// <summary>
    /// Snapshot of the clock for ISerializable-based saving. It stores the calendar date
    /// explicitly, unlike the binary SaveState, and stores the speed as an int under TIME_LEVEL.
    /// </summary>
    [System.Serializable]
    public class TimeState : ISerializable
    {
        public int Days
        {
            get;
            set;
        }

        public int Months
        {
            get;
            set;
        }

        public int CurrentDay
        {
            get;
            set;
        }

        public int CurrentMonth
        {
            get;
            set;
        }

        public int CurrentYear
        {
            get;
            set;
        }

        public TimeLevel TimeProgress
        {
            get;
            set;
        }

        #region Serialization service
        private const string DAYS = "DAYS";
        private const string MONTHS = "MONTHS";
        private const string CURRENT_DAY = "CURRENT_DAY";
        private const string CURRENT_MONTH = "CURRENT_MONTH";
        private const string CURRENT_YEAR = "CURRENT_YEAR";
        private const string TIME_LEVEL = "TIME_LEVEL";

        public TimeState()
        {
        }

        public TimeState(SerializationInfo info, StreamingContext context)
        {
            Days = info.GetInt32(DAYS);
            Months = info.GetInt32(MONTHS);
            CurrentDay = info.GetInt32(CURRENT_DAY);
            CurrentMonth = info.GetInt32(CURRENT_MONTH);
            CurrentYear = info.GetInt32(CURRENT_YEAR);
            TimeProgress = (TimeLevel)info.GetInt32(TIME_LEVEL);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(DAYS, Days);
            info.AddValue(MONTHS, Months);
            info.AddValue(CURRENT_DAY, CurrentDay);
            info.AddValue(CURRENT_MONTH, CurrentMonth);
            info.AddValue(CURRENT_YEAR, CurrentYear);
            info.AddValue(TIME_LEVEL, (int)TimeProgress);
        }
        #endregion
    }

    /// <summary>
    /// The integer values double as indices into timeProgressLevels and are compared by order in
    /// Unpause.
    /// </summary>
    public enum TimeLevel
    {
        pause = 0,
        normal,
        fast
    }

    [System.Serializable]
    public class TimeProceessLevel
    {
        public TimeLevel timeLevel;
        public string name = string.Empty;
        public float timeScale = 1.0f;
    }

    public delegate void ChangeTimeSpeed (TimeLevel level);

    private void Awake ()
    {
        loopRunning = true;
        // Keeps the clock alive across scene loads.
        DontDestroyOnLoad (this);
        crTimeProgress = TimeLevel.normal;
        timeProgressAfterLoad = crTimeProgress;
        TimerLoop.timerOwner = this;

        foreach (TimerLoop loop in timerLoops)
        {
            TimerLoop instance = Instantiate (loop);
            instance.transform.parent = transform;
            runningTimerLoops.Add (instance);
        }

        // Loops that run once per day or only from scenario start are left for TimeLoop to start
        // on each day tick.
        foreach (TimerLoop loop in runningTimerLoops)
        {
            if (!loop.RunOnceByDay &&
                !loop.StartWhenScenarioStart)
            {
                loop.StartLoop();
            }
        }
    }

    /// <summary>
    /// Resets the counters and sets the date from the scenario start; speed is not touched.
    /// DateTime throws if the scenario's year, month and day do not form a valid date.
    /// </summary>
    public void StartNew()
    {
        days = 0;
        months = 0;

        Scenario scenario = GlobalManager.Instance.Scenario;
        currDate = new DateTime(
            scenario.startYear,
            scenario.startMonth,
            scenario.startDay
            );
    }

    public void Pause()
    {
        if (crTimeProgress != TimeLevel.pause)
        {
            // Remembers the speed so Unpause can return to it.
            prevTimeProgress = crTimeProgress;
            SetTimeSpeed (TimeLevel.pause);

            if (OnChangeTimeSpeed != null)
            {
                OnChangeTimeSpeed (crTimeProgress);
            }
        }
    }

    public void Unpause()
    {
        if (crTimeProgress == TimeLevel.pause)
        {
            // If Pause was never called, prevTimeProgress still holds pause, so the clock falls
            // back to normal.
            if (prevTimeProgress > TimeLevel.pause)
            {
                SetTimeSpeed (prevTimeProgress);
            } else
            {
                SetTimeSpeed (TimeLevel.normal);
            }

            if (OnChangeTimeSpeed != null)
            {
                OnChangeTimeSpeed (crTimeProgress);
            }
        }
    }

    /// <summary>
    /// Calling Run again while a loop is already active would start a second coroutine and advance
    /// two days per interval.
    /// </summary>
    public void Run()
    {
        isRunning = true;
        SetTimeSpeed (timeProgressAfterLoad);
        StartCoroutine (TimeLoop());

        if (OnChangeTimeSpeed != null)
        {
            OnChangeTimeSpeed (crTimeProgress);
        }
    }

    public void OnDestroy()
    {
        loopRunning = false;
        StopAllCoroutines();

        foreach (TimerLoop loop in runningTimerLoops)
        {
            loop.Clear();
        }
    }

    /// <summary>
    /// Writes days, months and speed; LoadState must read them in exactly this order. The calendar
    /// date is not written here.
    /// </summary>
    public void SaveState (BinaryWriter bw)
    {
        bw.Write (days);
        bw.Write (months);
        bw.Write ((int)crTimeProgress);
    }

    public void LoadState (BinaryReader br)
    {
        days = br.ReadInt32();
        months = br.ReadInt32();
        // The loaded speed is applied immediately, but Run later replaces it with
        // timeProgressAfterLoad.
        crTimeProgress = (TimeLevel)br.ReadInt32();
        SetTimeSpeed (crTimeProgress);
    }

    /// <summary>
    /// Must be called before GetManagerSaveState so the snapshot stores the current speed rather
    /// than the speed from the last load.
    /// </summary>
    public void SetTimeBeforSave()
    {
        timeProgressAfterLoad = crTimeProgress;
    }

    /// <summary>
    /// Only the first loop of the given type receives the object; if no loop matches, the call does
    /// nothing. ReleaseObjectToUpdate follows the same rule.
    /// </summary>
    public void AddObjectToUpdate (ITick thing, TimerLoop.Type timeLoopType)
    {
        foreach (TimerLoop timeLoop in runningTimerLoops)
        {
            if (timeLoop.LoopType == timeLoopType)
            {
                timeLoop.AddObjectToUpdate (thing);

                break;
            }
        }
    }

    public void ReleaseObjectToUpdate (ITick thing, TimerLoop.Type timeLoopType)
    {
        foreach (TimerLoop timeLoop in runningTimerLoops)
        {
            if (timeLoop.LoopType == timeLoopType)
            {
                timeLoop.ReleaseObjectToUpdate (thing);

                break;
            }
        }
    }

    public void SetTimeSpeed (TimeLevel lev)
    {
        int index = (int)lev;

        // Levels without a matching entry in timeProgressLevels are ignored silently.
        if (index >= 0 && index < timeProgressLevels.Length)
        {
            crTimeProgress = lev;

            if (crTimeProgress == TimeLevel.pause)
            {
                isRunning = false;
            } else
            {
                isRunning = true;
                timeToNextThick = timeProgressLevels[(int)crTimeProgress].timeScale;
            }

            if (OnChangeTimeSpeed != null)
            {
                OnChangeTimeSpeed (crTimeProgress);
            }

            foreach (TimerLoop loop in runningTimerLoops)
            {
                // Synchronized loops run at the game's tick interval while the clock is running.
                // Every other loop, and every loop while paused, runs with a scale of 1.
                if (loop.SynchromizeWithGameLoop && isRunning)
                {
                    loop.TimeScale = timeToNextThick;
                } else
                {
                    loop.TimeScale = 1.0f;
                }
            }
        }
    }

    public TimeLevel GetTimeSpeed()
    {
        return crTimeProgress;
    }


    public int GetCurentTime()
    {
        return days;
    }

    public int GetCurentTimeInMonths()
    {
        return months;
    }

    public int GetCurentDay()
    {
        return CurrDate.Day;
    }

    public int GetCurentMonth()
    {
        return CurrDate.Month;
    }

    public int GetCurentYear()
    {
        return CurrDate.Year;
    }

    public bool IsIntervalueHit (int value)
    {
        // True every value days; for example, day 30 with a value of 10 is a hit. A value of zero
        // throws DivideByZeroException.
        return days % value == 0;
    }

    public bool IsMonthsIntervalueHit (int value)
    {
        // Hits only on a month-change tick. For example, with 3 months counted and a value of 3 it
        // is true on that tick and false on the following days.
        return CurrDayIsLastInTheMonth && (months % value == 0);
    }

    private void UpdateDate()
    {
        int prevMonth = CurrDate.Month;
        int prevYear = CurrDate.Year;

        currDate = CurrDate.AddDays (1);

        if (prevMonth != CurrDate.Month)
        {
            months++;
            currDayIsLastInTheMonth = true;
        } else
        {
            currDayIsLastInTheMonth = false;
        }

        if (AchievementsManager.Instance != null)
        {
            AchievementsManager p_AchievementsManager = AchievementsManager.Instance;

            p_AchievementsManager.CheckAchievementsList<AchievementPlayScenarioToDate> (p_AchievementsManager.PlayScenarioToDateAchievements);
        }
    }

    private DateTime GetStartDate()
    {
        Scenario scenario = GlobalManager.Instance.Scenario;

        int year = scenario.startYear;
        int month = scenario.startMonth;
        int day = scenario.startDay;

        return new DateTime(year, month, day);
    }

    /// <summary>
    /// Formats the scenario start plus the given number of days as day/month/year with no zero
    /// padding.
    /// </summary>
    public string GetDateInSpecificDay(int timeInDays)
    {
        DateTime startDate = GetStartDate();

        startDate = startDate.AddDays (timeInDays);

        string result = string.Format (
            "{0}/{1}/{2}",
            startDate.Day.ToString(),
            startDate.Month.ToString(),
            startDate.Year.ToString()
            );

        return result;
    }

    public int GetDaysToDate(int year, int month, int day)
    {
        DateTime target = new DateTime (year, month, day);

        // TimeSpan.Days keeps whole days only and is negative when the target lies in the past.
        TimeSpan timeSpan = target - CurrDate;

        int result = timeSpan.Days;

        return result;
    }

    public string GetInSpecificMonth (int timeInMonths)
    {
        DateTime startDate = GetStartDate();

        // AddMonths clamps the day to the length of the target month, so a start on day 31 can
        // land on day 28, 29 or 30.
        startDate = startDate.AddMonths (timeInMonths);

        string result = string.Format (
            "{0}/{1}/{2}",
            startDate.Day.ToString(),
            startDate.Month.ToString(),
            startDate.Year.ToString()
            );

        return result;
    }

    public int GetDaysToGivenMonth (int month)
    {
        int year = GetCurentYear();
        int currMonth = GetCurentMonth();
        int currDay = GetCurentDay();

        // This local rebuilds today's date and hides the field of the same name inside this
        // method.
        DateTime currDate = new DateTime (year, currMonth, currDay);

        int currMonthCount = GetCurentTimeInMonths();

        // Moves ahead by the gap between the requested month count and the months elapsed so far,
        // then snaps to day 1. For example, on day 15 of a 31-day month followed by a 30-day
        // month, with 2 months elapsed and month set to 4, the date moves two months forward and
        // snaps to day 1, giving 17 + 30 = 47 days.
        DateTime nextMonth = currDate.AddMonths (month - currMonthCount);
        nextMonth = new DateTime (nextMonth.Year, nextMonth.Month, 1);

        int result = System.Convert.ToInt32 (
            (nextMonth - currDate).TotalDays
            );

        return result;
    }

    private IEnumerator TimeLoop()
    {
        while (loopRunning)
        {
            // The wait comes before the running check, so a speed change takes effect after the
            // current wait finishes. While paused the loop keeps waiting but skips the day.
            yield return new WaitForSeconds (timeToNextThick);

            if (isRunning)
            {
                // days is incremented before UpdateDate, so both counters are updated before any
                // loop runs.
                days++;
                UpdateDate();
                for (int i = 0; i < runningTimerLoops.Count; ++i)
                {
                    TimerLoop loop = runningTimerLoops[i];
                    if (loop.RunOnceByDay)
                    {
                        loop.StartDayLoop();
                    }
                    else if (loop.StartWhenScenarioStart)
                    {
                        // Loops tied to scenario start are started again on every day tick, not
                        // only on the first one.
                        loop.StartLoop();
                    }
                }
            }
        }
    }

    public void LoadValues(TimeState source)
    {
        // A null snapshot leaves the current state untouched.
        if (source == null)
        {
            return;
        }

        days = source.Days;
        months = source.Months;
        timeProgressAfterLoad = source.TimeProgress;

        // Throws if the stored day, month and year do not form a valid date.
        currDate = new DateTime(source.CurrentYear, source.CurrentMonth, source.CurrentDay);
    }

    public TimeState GetManagerSaveState()
    {
        return new TimeState
        {
            Days = days,
            Months = months,
            CurrentDay = GetCurentDay(),
            CurrentMonth = GetCurentMonth(),
            CurrentYear = GetCurentYear(),
            TimeProgress = timeProgressAfterLoad
        };
    }
}
