using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Title - country industry level
/// Label - current natural resources / need to next level
/// HDI - current hdi / need to next lvl
/// GDPGrowth number - current country gdp grow modyfier
/// APGrowth number - current country AP grow modyfier
/// </summary>
public class UiIndustryProfile : UiBasicView
{
    [SerializeField]
    private Text naturalResourcesLabel;
    [SerializeField]
    private Text hdiLabel;
    [SerializeField]
    private Text gdpGrowthLabel;
    [SerializeField]
    private Text actionPointsLabel;
    [SerializeField]
    private Slider industryLevelProgressSlider;

    private GlobalPlayerEconomy PlayerEconomy
    {
        get {
            return CurrentPlayer.Economy;
        }
    }

    public override void UpdateMe()
    {
        Label.text = CurrentPlayer.Economy.CurrentIndustryLevel.interialName;

        float playerResources = PlayerEconomy.NaturalResources.AvailableResources;
        // The labels read available over required resources, and current over minimum HDI.
        naturalResourcesLabel.text = string.Format("{0}/{1}", playerResources.ToString(), PlayerEconomy.CurrentIndustryLevel.GetRequiredResources(CurrentPlayer).ToString());
        hdiLabel.text = string.Format("{0}/{1}", PlayerEconomy.HDI.HdiLevel.ToString(), PlayerEconomy.CurrentIndustryLevel.minimumHDILevel.ToString());

        // Both modifiers are fractions shown as percents, so 0.1 gives "10.00%".
        gdpGrowthLabel.text = GetPercentFormat(PlayerEconomy.CurIndustryLevelToGDP);
        actionPointsLabel.text = GetPercentFormat(CurrentPlayer.CurIndustryLevelToAP);

        SetSliderValue();
    }

    /// <summary>
    /// Progress is (level index + 1) / level count, so type 2 of 5 gives 0.6 and the last level
    /// gives 1. This assumes the type enum matches positions in industryLeveles.
    /// </summary>
    private void SetSliderValue()
    {
        int industryLevelesCount = GlobalManager.Instance.economy.industryLeveles.Count;
        int currIndustry = (int)PlayerEconomy.CurrentIndustryLevel.type;

        industryLevelProgressSlider.value = (float)(currIndustry + 1) / industryLevelesCount; ;
    }
}
