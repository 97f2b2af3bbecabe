using UnityEngine;
using UnityEngine.UI;

public class UiTrade : UiBasicView {
    [SerializeField] private Text tradeToGdpGrowthLabel;

    #region Public Methods
    public override void UpdateMe()
    {
        GlobalPlayerEconomy econ = PlayerInfo.GetPlayer(checkForHumanPlayer).Economy;
        Label.text = string.Format("{0} / {1}",
            GetPercentFormat(Mathf.Clamp01(econ.ExportEffiency), "F2"),
            GetPercentFormat(econ.EconomicDevelopment.EDLevel.minTradeEffiency, "F2"));
        tradeToGdpGrowthLabel.text = GetPercentFormat(GlobalManager.Instance.economy.GetBonusFromTradeEff(econ.EconomicDevelopment.EDLevel, econ.ExportEffiency), "F2"); 
    }
    #endregion
}
