using UnityEngine;
using UnityEngine.UI;

public class UiUnemployment : UiBasicView {
    [SerializeField]
    private Text unemployedGrowthLabel;
    [SerializeField]
    private Text gdpNeedeToFightUnemploymentLabel;

    #region Public Methods
    public override void UpdateMe()
    {
        Label.text = GetPercentFormat(CurrentPlayer.Economy.Unemployment.ParameterValue, "F2");
        unemployedGrowthLabel.text = GetPercentFormat(CurrentPlayer.Economy.Unemployment.TotalUnemploymentGrow, "F2");
        gdpNeedeToFightUnemploymentLabel.text = GetPercentFormat(CurrentPlayer.Economy.EconomicDevelopment.EDLevel.minimumGdpToUneployesFight, "F2");
    }
    #endregion
}
