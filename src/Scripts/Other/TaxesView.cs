/*
 * Shows the player's tax rate, its minimum and maximum bounds, the tax income, and the rate's
 * effect on GDP growth and unhappiness. SetTaxRate writes changes from the main slider back into
 * the player's economy.
 */
using UnityEngine;

public class TaxesView : MenuItemView
{
    #region Constructors
    #endregion

    #region Fields
    public UISlider taxSlider;
    public UILabel taxesValue;
    public UILabel taxIncome;
    public UILabel taxToGdpGrow;
    public UILabel taxToUnheappy;
    public UISlider taxMinSlider;
    public UISlider taxMaxSlider;

    /// <summary>
    /// Blocks SetTaxRate until the first UpdateMe has run, so a slider change that arrives earlier
    /// is not written to the player's tax rate.
    /// </summary>
    private bool firstTime = true;
    #endregion

    #region Methods
    public override void UpdateMe()
    {
        GlobalPlayer pPlayer = playerInfo.GetPlayer(checkForHumanPlayer);
        float taxRate = pPlayer.Economy.TaxRate.FloatValue;
        taxSlider.value = taxRate;

        taxesValue.text = (taxRate * 100.0f).ToString("F0") + "%";
        taxMinSlider.value = pPlayer.Economy.TaxRate.MinTaxes;
        taxMaxSlider.value = pPlayer.Economy.TaxRate.MaxTaxes;
        UpdateSlider(taxRate);
        firstTime = false;
    }

    public void SetTaxRate(UISlider slider, float val)
    {
        // Only the main tax slider writes back; the min and max sliders are display-only.
        if((slider == taxSlider) && (!firstTime))
        {
            GlobalPlayer pPlayer = playerInfo.GetPlayer(checkForHumanPlayer);
            pPlayer.Economy.TaxRate.FloatValue = val;
            // The rate is read back after assignment, so the slider and labels show the stored
            // value rather than the raw slider value.
            float taxRate = pPlayer.Economy.TaxRate.FloatValue;
            taxSlider.value = taxRate;

            taxesValue.text = (taxRate * 100.0f).ToString("F0") + "%";
            UpdateSlider(taxRate);
        }
    }

    /// <summary>
    /// Income comes from the player's stored rate, while the GDP and unhappiness effects use the
    /// rate passed in.
    /// </summary>
    private void UpdateSlider(float taxRate)
    {
        WorldEconomy economy = GlobalManager.Instance.economy;
        taxIncome.text = playerInfo.GetPlayer(checkForHumanPlayer).Economy.TaxRate.GetIncome().ToString();
        taxToGdpGrow.text = (economy.GetBonusFromTaxes(taxRate) * 100.0f).ToString("F2") + "%";
        taxToUnheappy.text = (economy.GetUnheappyModFromTaxes(taxRate) * 100.0f).ToString("F2") + "%";
    }
    #endregion
}
