using UnityEngine;
using UnityEngine.UI;

public class UiWorldEconomyGrowth : UiBasicView {

    #region Public Methods
    public override void UpdateMe () {
        Label.text = string.Format("{0}%", (GlobalManager.Instance.economy.WorldGrow * 100.0f).ToString("F2"));
    }
    #endregion
}
