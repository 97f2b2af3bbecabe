/*
 * Describes a climate as a list of weather entries, each naming a weather by id. Setup resolves
 * those ids into Weather objects through the world data, and LoadLocalization replaces the
 * climate's name with its localized text.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class Climate : ElementForEditor
{
    public string interialName = string.Empty;
    public string localzationKey = string.Empty;

    public List<WeatherData> weatherData = new List<WeatherData>();

    public override void Setup(WorldDataProvider worldData)
    {
        foreach (WeatherData wd in weatherData)
        {
            wd.currentWeather = worldData.GetWeather(wd.weatherId);
        }
    }

    public void LoadLocalization()
    {
        LanguageManager lm = LanguageManager.Instance;

        string tmp = lm.GetValue(localzationKey);

        if (tmp != string.Empty)
        {
            interialName = tmp;
        }
        else
        {
            // When the lookup gives an empty string, the name becomes a single space rather than
            // keeping its previous value.
            interialName = " ";
        }
    }

    #region editor
    public override void CheckIfIsSetupCorect()
    {
        base.CheckIfIsSetupCorect();

        // This only logs, so a climate with no weather entries is still accepted.
        if (weatherData.Count == 0)
        {
            Debug.Log("Climate " + id + " haven't any weather data setup");
        }
    }
    #endregion

    [Serializable]
    public class WeatherData
    {
        public string weatherId = string.Empty;

        [HideInInspector]
        public int weatherIndex;
        public int startTime;
        public int endTime;
        public Weather currentWeather;
    }
}
