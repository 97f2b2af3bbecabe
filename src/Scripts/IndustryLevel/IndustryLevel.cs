/*
 * Inspector-configured data for one industry level, with its localized name and its resource
 * requirement.
 */
using System;
using UnityEngine;

[Serializable]
public class IndustryLevel
{
    public enum Type
    {
        Agriculture,
        Mining_Production,
        HT_Services
    }

    public string id;
    public Type type;
    public string interialName;
    public string localzationKey;
    public Sprite icon;

    public string descriptionKey;
    public float populationToRequiredResources;
    public float gdpToRequiredResources;
    public float baseResources;
    public float bonusToGdpGrow = 1.0f;
    public float loseToGdpGrow = 0.5f;
    public float bonusToActionPoint = 1.0f;
    public float loseToActionPoints = -0.1f;
    public float minimumHDILevel;

    /// <summary>
    /// An empty lookup result keeps the current interialName.
    /// </summary>
    public void LoadLocalization()
    {
        LanguageManager lm = LanguageManager.Instance;
        string localizedText = lm.GetValue(this.localzationKey);
        if(localizedText != string.Empty)
        {
            this.interialName = localizedText;
        }
    }

    /// <summary>
    /// Both terms scale by baseResources: population 100 with factor 0.5 and GDP 200 with factor
    /// 0.1, with baseResources 2, give 100 + 40 = 140.
    /// </summary>
    public float GetRequiredResources(GlobalPlayer player)
    {
        float fromPopulation = player.Population.ParameterValue * populationToRequiredResources * baseResources;
        float fromGDP = player.Economy.GDP.ParameterValue * gdpToRequiredResources * baseResources;
        float all = fromPopulation + fromGDP;

        return all;
    }
}
