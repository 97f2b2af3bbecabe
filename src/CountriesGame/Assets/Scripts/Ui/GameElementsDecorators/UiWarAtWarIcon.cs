using UnityEngine;
using UnityEngine.UI;

public class UiWarAtWarIcon : UiBasicView {
    #region Serialize Fields
    [SerializeField]
    private Image flag;
    #endregion

    private GlobalPlayer currOponent;
    
    #region Overrided Methods
    protected override bool SetupTooltip() {
        if (currOponent == null) { return false; }
        CurrTooltip.SetLine(null, null);
        CurrTooltip.AddLine(currOponent.Country.interialName, null, false);          
        return true;
    }
    #endregion

    #region Public Methods
    public void Refresh (GlobalPlayer currentPlayer) {
        this.currOponent = currentPlayer;
        if (currOponent != null) {
            this.flag.sprite = currOponent.Country.flagSprite;
        }
    }

    public void ClickOnFlag () {
        CameraController cam = GlobalManager.Instance.camSelector;
        if (cam != null && currOponent != null && !currOponent.IsRiotPlayer && !currOponent.IsTemporaryPlayer) {
            cam.SetTarget(currOponent.CapialProvince.Pos);
        }
    }
    #endregion
}
