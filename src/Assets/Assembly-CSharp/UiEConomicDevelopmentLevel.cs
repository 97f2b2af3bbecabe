/*
 * Shows the player's economic development level name, GDP per capita against the next level's
 * minimum, and the current level's GDP and population growth modifiers.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show economic development label, gdp perCapita, minimal gdp per capita for next lvl, ED mods
/// </summary>
public class UiEDLevel : UiBasicView
{
    [SerializeField]
    private Text nextEDLevelLabel;
    [SerializeField]
    private Text EDtoGDPGrowthLabel;
    [SerializeField]
    private Text EDtoPopulationGrowthLabel;

    private string perCapita;

    [SerializeField]
    private string perCapitaKey = "PER_CAPITA";

    [SerializeField]
    private int floatingPoint = 2;

    /// <summary>
    /// With the default floatingPoint of 2 this yields "F2", which formats numbers with two decimal
    /// places.
    /// </summary>
    private string FloatFormat
    {
        get {
            return "F" + floatingPoint;
        }
    }

    void Start()
	{
        perCapita = LanguageManager.Instance.GetValue(perCapitaKey);
	}

	public override void UpdateMe()
	{
        EDlevel currLevel = CurrentPlayer.Economy.EconomicDevelopment.EDLevel;
		Label.text = currLevel.interialName;

        string nextLevel = PlayerInfo.GetNextEconomicDevelopmentLevel(checkForHumanPlayer).minimumGDPpreCapita.ToString(FloatFormat);
        string currGDP = PlayerInfo.GetGDPPerCapita(checkForHumanPlayer).ToString(FloatFormat);

        // Example: a GDP per capita of 1234.5 and a next-level minimum of 2000 show as
        // "1234.50/2000.00".
        nextEDLevelLabel.text = string.Format("{0}/{1}", currGDP, nextLevel);

        EDtoGDPGrowthLabel.text = string.Format("{0}x", currLevel.gdpGrowModyfier.ToString());
        // GetPercentFormat multiplies by 100, so 0.015 shows as "1.50%".
        EDtoPopulationGrowthLabel.text = GetPercentFormat(currLevel.populationGrowModyfier);
	}
}
