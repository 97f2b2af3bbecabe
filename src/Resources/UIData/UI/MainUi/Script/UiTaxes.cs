/*
 * Shows the current player's tax rate on a slider and a label, the allowed minimum and maximum on
 * two more sliders, and the income, GDP bonus and unhappiness that follow from the rate.
 * SetTaxRate writes the slider value back into the player's economy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTaxes : UiBasicView {
    public Slider taxSlider;
    public Text taxIncome;

    public Text taxToGdpGrow;
    public Text taxToUnheappy;

    public Slider taxMinSlider;
    public Slider taxMaxSlider;

    /// <summary>
    /// Stays true until the first UpdateMe finishes. SetTaxRate does nothing while it is true, so
    /// slider changes made before the first refresh never reach the economy.
    /// </summary>
    bool firstTime = true;

    public override void UpdateMe() {
        float val = CurrentPlayer.Economy.TaxRate.FloatValue;

        if (taxSlider != null) {
            taxSlider.value = val;
        }
        if (Label != null) {
            Label.text = GetPercentFormat(val, "F0");
        }

        if (taxMinSlider != null) {
            taxMinSlider.value = CurrentPlayer.Economy.TaxRate.MinTaxes;
        }

        if (taxMaxSlider != null) {
            taxMaxSlider.value = CurrentPlayer.Economy.TaxRate.MaxTaxes;
        }

        float taxRate = CurrentPlayer.Economy.TaxRate.FloatValue;

        if (firstTime) {
            if (taxSlider != null) {
                taxSlider.value = taxRate;
            }

            if (Label != null) {
                Label.text = GetPercentFormat(taxRate, "F0");
            }
        }

        UpdateSlider(taxRate);
        firstTime = false;
    }

    public void SetTaxRate(float val) {
        if (firstTime == false) {
            GlobalPlayer pl = PlayerInfo.GetPlayer(checkForHumanPlayer);
            // Writes the slider value, then reads the stored rate back so that the slider and the
            // label show the value the economy kept.
            pl.Economy.TaxRate.FloatValue = taxSlider.value;
            float taxRate = pl.Economy.TaxRate.FloatValue;
            taxSlider.value = taxRate;
            if (Label != null) {
                Label.text = GetPercentFormat(taxRate, "F0");
            }
            UpdateSlider(taxRate);
        }
    }

    private void UpdateSlider(float taxRate) {
        WorldEconomy worldE = GlobalManager.Instance.economy;
        if (taxIncome != null) {
            taxIncome.text = PlayerInfo.GetPlayer(checkForHumanPlayer).Economy.TaxRate.GetIncome().ToString();
        }

        if (taxToGdpGrow != null) {
            // Both effects are computed by the world economy for this rate and shown with two
            // decimals.
            taxToGdpGrow.text = GetPercentFormat(worldE.GetBonusFromTaxes(taxRate), "F2");
        }

        if (taxToUnheappy != null) {
            taxToUnheappy.text = GetPercentFormat(worldE.GetUnheappyModFromTaxes(taxRate), "F2");
        }
    }
}
