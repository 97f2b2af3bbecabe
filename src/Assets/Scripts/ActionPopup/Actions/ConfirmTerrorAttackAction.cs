/*
 * Asks the player whether to respond to a prepared terrorist attack. Execute shows a yes/no popup
 * headed with the localized WAR text and a message chosen by GetMessage. Confirming marks the
 * preparation as confirmed and calls CreateTheatreAgainstTerror on its terrorism manager with the
 * human player.
 */
using UnityEngine;

public class ConfirmTerrorismAttack : BaseAction
{
    private TerrorismManager.TerrorismPreparation currentPreparation;

    public ConfirmTerrorismAttack()
    {
    }

    public ConfirmTerrorismAttack( TerrorismManager.TerrorismPreparation preparation )
    {
        this.CurrentPreparation = preparation;
    }

    #region Properties

    public TerrorismManager.TerrorismPreparation CurrentPreparation 
    {
        get
        {
            return currentPreparation;
        }
        set
        {
            this.currentPreparation = value;
        }
    }

    #endregion

    public override void Execute()
    {
        if (this.CurrentPreparation != null)
        {
            string header = LanguageManager.Instance.GetValue("WAR");
            UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(this.ConfirmAction, this.Ignore, header, this.GetMessage(), UiPopupSetupManager.PopupType.terrorAccept );
            
        }
    }

    public void ConfirmAction()
    {
        this.CurrentPreparation.Confirmed = true;
        TerrorismManager tm = this.CurrentPreparation.CurrentTerrorismManager;
        tm.CreateTheatreAgainstTerror(this.HumanPlayer, this.CurrentPreparation);
        
    }

    /// <summary>
    /// Declining leaves Confirmed unchanged.
    /// </summary>
    public void Ignore()
    {
    }

    private string GetMessage()
    {
        Province prov = this.CurrentPreparation.Province.Prov;
        TerrorismManager tm = this.CurrentPreparation.CurrentTerrorismManager;
        // A space province uses the manager's space message key and any other province uses the
        // normal key; the chosen key is then localized.
        return this.Localizer.GetValue(prov.isSpaceProvince ? tm.ConfirmAttackMessageSpaceKey : tm.ConfirmAttackMessageKey);
    }

}
