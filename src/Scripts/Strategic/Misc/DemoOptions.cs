/*
 * Inspector-set demo restrictions: when demo mode is off every availability check returns true,
 * and when it is on, scenarios, countries and country task managers must appear in the configured
 * lists. The checks build on each other: a task manager needs its country to be available, which
 * needs its scenario to be available, so CanStartGame checks all three for the player's country
 * and the current scenario. The type also holds the colors and a localization key used for buttons
 * that are disabled in the demo.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DemoOptions
{
    [SerializeField]
    private bool isDemoMode;

    [Header("Available scenario")]
    [SerializeField]
    private List<Scenario> availableScenarioList = new List<Scenario>();
    [SerializeField]
    private List<CountryTaskManager> availableCountryTaskManagers = new List<CountryTaskManager>();
    [SerializeField]
    private List<string> availableCountries = new List<string>();
    /// <summary>
    /// This is resolved through LanguageManager each time NotInDemoString is read.
    /// </summary>
    [SerializeField]
    private string notInDemoKey = "NOT_IN_DEMO";

    [Header("Disabled buttons settings")]
    [SerializeField]
    private Color buttonColor = Color.black;
    [SerializeField]
    private Color activeSelectionColor = Color.white;

    public bool IsDemoMode
    {
        get { return isDemoMode; }
    }

    public List<Scenario> AvailableScenarioList
    {
        get { return availableScenarioList; }
    }

    public List<CountryTaskManager> AvailableCountryTaskManagers
    {
        get { return availableCountryTaskManagers; }
    }

    public List<string> AvailableCountries
    {
        get { return availableCountries; }
    }

    public Color ButtonColor
    {
        get { return buttonColor; }
    }

    public Color ActiveSelectionColor
    {
        get { return activeSelectionColor; }
    }

    public string NotInDemoString
    {
        get
        {
            return LanguageManager.Instance.GetValue(notInDemoKey);
        }
    }

    public GlobalManager GlobalManagerInstance
    {
        get { return GlobalManager.Instance; }
    }

    public bool IsScenarioAvailable(string scenarioId)
    {
        if (!IsDemoMode)
            return true;

        // In demo mode an empty list rejects every scenario.
        for(int scenID=0; scenID<AvailableScenarioList.Count; scenID++)
        {
            if (AvailableScenarioList[scenID].id == scenarioId)
                return true;
        }
        return false;
    }

    public bool IsCountryAvailable(string countryId, string scenarioId)
    {
        if (!IsDemoMode)
            return true;

        if (!IsScenarioAvailable(scenarioId))
            return false;

        // The country list is not tied to a scenario: a listed country is available in every
        // listed scenario.
        for(int countryIndex = 0; countryIndex < AvailableCountries.Count; countryIndex++)
            if (AvailableCountries[countryIndex] == countryId)
                return true;

        return false;
    }

    public bool IsCountryTasksManagerAvailable(string managerId, string countryId, string scenarioId)
    {
        if (!IsDemoMode)
            return true;
        if (!IsCountryAvailable(countryId, scenarioId))
            return false;

        // Managers are matched by ManagerId alone, whatever the country.
        for(int managerIndex = 0; managerIndex < AvailableCountryTaskManagers.Count; managerIndex++)
            if (AvailableCountryTaskManagers[managerIndex].ManagerId == managerId)
                return true;

        return false;
    }

    public bool CanStartGame(GlobalPlayer currPlayer)
    {
        // For example, in demo mode a player whose country is listed, but whose AdditionalTasksId
        // matches no listed manager, cannot start.
        return IsCountryTasksManagerAvailable(currPlayer.Country.AdditionalTasksId, currPlayer.Country.id, GlobalManager.Instance.Scenario.id);
    }
}
