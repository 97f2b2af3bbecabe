/*
 * Clicking this object during the main game stage opens an OK popup whose title and description
 * are looked up by the language manager from two inspector-set keys.
 */
using UnityEngine;

public class UiStrategyProvinceClicker : BaseHoveClickObject
{
    [SerializeField]
    private string strategyProvTitleKey = "STRATEGY_PROVINCE";

    [SerializeField]
    private string strategyProvDescriptionKey = "STRATEGY_PROVINCE_DESCRIPTION";

    public override void OnClick()
    {
        // Clicks during any other game stage do nothing.
        if (GlobalManager.Instance.gameStage == GlobalManager.GameStage.actualyGame)
        {
            string strategyProfTitleValue = LanguageManager.Instance.GetValue(this.strategyProvTitleKey);
            string strategyProfDescriptionValue = LanguageManager.Instance.GetValue(this.strategyProvDescriptionKey);
            // The popup is typed as a strategy province description.
            UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, strategyProfTitleValue, strategyProfDescriptionValue, UiPopupSetupManager.PopupType.strategyProvinceDescription, true, null, null);
        }
    }
}
