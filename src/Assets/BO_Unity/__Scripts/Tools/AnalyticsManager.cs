/*
 * Collects gameplay events and per-country play time in static state and sends them to Unity
 * Analytics. OnCountryChange runs a clock: it keeps the current country id and the real time it
 * was selected, and on each switch it adds the elapsed seconds to the previous country's total in
 * a dictionary. ApplicationQuitEvent sends the total session time, adds the still-running interval
 * of the current country, and then sends all per-country totals as a single event. The other
 * public methods build a small key/value dictionary and pass it to CustomEvent, which writes it to
 * the debug log before sending it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Class for obtain and send data to analytics.
/// </summary>
public class AnalyticsFields
{
    public const string NEW_GAME_EVENT = "NewGameEvent";

    public const string SELECTED_COUNTRY = "SelectedCountry";
    public const string SELECTED_SCENARIO = "SelectedScenario";
    public const string SELECTED_ADDITIONAL_SCENARIO = "SelectedAdditionalScenario";

    public const string WIN_AS_RIOT = "WinAsRiot";
    public const string WIN_AGAINST_TERRORISM = "WinAgainstTerrorism";

    public const string TIME_SINCE_STARTUP = "TotalPlayTime";
    public const string TIME_COUNTRY_PLAY = "CountryPlayTime";

    /// <summary>
    /// Send when player finish any tutorial
    /// </summary>
    public const string FINISHED_TUTORIAL = "FinishedTutorial";

    public const string NULL = "NULL";

    /// <summary>
    /// -1 means no country has been started yet. The value is only read after selectedCountryId has
    /// been set.
    /// </summary>
    private static float timeWhenStartAsCountry = -1;
    private static string selectedCountryId = string.Empty;

    /// <summary>
    /// Accumulated seconds per country id for the whole run. Nothing clears it, so every switch
    /// adds to it.
    /// </summary>
    private static Dictionary<string, float> countryPlayTimeDictionary = new Dictionary<string, float>();

    /// <summary>
    /// Send information about total game time and played countries
    /// </summary>
    public static void ApplicationQuitEvent()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The cast to int drops fractional seconds, so 3725.8 s is sent as "01:02:05".
        data.Add(TIME_SINCE_STARTUP, System.TimeSpan.FromSeconds((int)Time.realtimeSinceStartup).ToString());
        CustomEvent(TIME_SINCE_STARTUP, data);

        if (!string.IsNullOrEmpty(selectedCountryId))
        {
            float currentTime = Time.realtimeSinceStartup;
            // Closes the current country's open interval and restarts its clock, so a second quit
            // event does not count the same seconds twice.
            AddCountryTime(selectedCountryId, currentTime - timeWhenStartAsCountry);
            timeWhenStartAsCountry = currentTime;
        }

        if (countryPlayTimeDictionary.Count > 0)
        {
            data = new Dictionary<string, object>();

            // Each country's total becomes its own key in one event, for example "X" = "00:05:00"
            // and "Y" = "00:01:30".
            foreach (string country in countryPlayTimeDictionary.Keys)
            {
                float playedTime = countryPlayTimeDictionary[country];
                data.Add(country, System.TimeSpan.FromSeconds((int)playedTime).ToString());
            }

            CustomEvent(TIME_COUNTRY_PLAY, data);
        }
    }

    /// <summary>
    /// Collect data about total player time in specific countries
    /// </summary>
    public static void OnCountryChange(string countryName)
    {
        float lastTimeWhenStartAsCountry = timeWhenStartAsCountry;
        string lastSelectedCountryId = selectedCountryId;

        // The first selection only starts the clock, because no earlier country needs time added.
        // For example, selecting A at 10 s and switching to B at 70 s adds 60 s to A and restarts
        // the clock at 70.
        if (string.IsNullOrEmpty(lastSelectedCountryId))
        {
            timeWhenStartAsCountry = Time.realtimeSinceStartup;
            selectedCountryId = countryName;
        }
        else
        {
            float currentTime = Time.realtimeSinceStartup;
            float lastCountryPlayTime = currentTime - timeWhenStartAsCountry;

            AddCountryTime(selectedCountryId, lastCountryPlayTime);

            timeWhenStartAsCountry = currentTime;
            selectedCountryId = countryName;
        }
    }

    /// <summary>
    /// Add additional plyed time to total played on a given country
    /// </summary>
    private static void AddCountryTime(string countryId, float additionalTime)
    {
        float time;
        // A country's first interval creates its entry. Later intervals are added to the stored
        // total.
        if (countryPlayTimeDictionary.TryGetValue(countryId, out time))
        {
            time += additionalTime;
            countryPlayTimeDictionary[countryId] = time;
        }
        else
        {
            countryPlayTimeDictionary.Add(countryId, additionalTime);
        }
    }

    /// <summary>
    /// Send analitycs event for win against terrorism mode
    /// </summary>
    public static void WinAgainstTerrorism()
    {
        CustomEvent(WIN_AGAINST_TERRORISM);
    }
    /// <summary>
    /// Send analitycs event for win as riot mode
    /// </summary>
    public static void WinAsSupportedRiot()
    {
        CustomEvent(WIN_AS_RIOT);
    }
    /// <summary>
    /// Send analitycs event for success ending tutorial mode
    /// </summary>
    public static void NotifyTutorialEnd(GlobalManager globalManager)
    {
        if (globalManager != null)
        {
            // The event is sent only for tutorial scenarios, and only when an additional task
            // manager exists to supply the id.
            if (globalManager.Scenario.isTutorial)
            {
                CountryTaskManager taskManager = globalManager.tasks.AdditionalTasksManager;
                if (taskManager != null)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data.Add(SELECTED_ADDITIONAL_SCENARIO, taskManager.ManagerId);

                    CustomEvent(FINISHED_TUTORIAL, data);
                }
            }
        }
    }
    /// <summary>
    /// Send analytics event about new game start and selected country, scenario and mode.
    /// </summary>
    public static void NotifyNewGameStart(GlobalManager globalManager)
    {
        if (globalManager != null)
        {
            Country selectedCountry = globalManager.Player.Country;
            Scenario selectedScenario = globalManager.Scenario;
            CountryTaskManager taskManager = globalManager.tasks.AdditionalTasksManager;

            Dictionary<string, object> data = new Dictionary<string, object>();

            data.Add(SELECTED_COUNTRY, selectedCountry.id);
            data.Add(SELECTED_SCENARIO, selectedScenario.id);
            // When there is no additional scenario, the NULL constant is sent instead, so the key
            // is always present in the event.
            data.Add(SELECTED_ADDITIONAL_SCENARIO, taskManager != null ? taskManager.ManagerId : NULL);

            CustomEvent(NEW_GAME_EVENT, data);
        }
    }
    /// <summary>
    /// Create custom event in analytics system and log it with Debug 
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="eventData"></param>
    private static void CustomEvent(string eventName, Dictionary<string, object> eventData = null)
    {
        // Events without data are logged and sent by name only.
        if (eventData != null)
        {
            Debug.Log(string.Format("Analytics event '{0}': {1}", eventName, GetDictionaryString(eventData)));
            Analytics.CustomEvent(eventName, eventData);
        }
        else
        {
            Debug.Log(string.Format("Analytics event: {0}", eventName));
            Analytics.CustomEvent(eventName);
        }
    }
    private static string GetDictionaryString(Dictionary<string, object> eventData)
    {
        string text = string.Empty;

        foreach (string key in eventData.Keys)
        {
            object value = eventData[key];
            // Each pair is appended with a leading comma, so the result starts with ", ", as in ",
            // SelectedCountry = X, SelectedScenario = Y". A null value would throw here.
            text = string.Format("{0}, {1} = {2}", text, key, value.ToString());
        }

        return text;
    }
}
