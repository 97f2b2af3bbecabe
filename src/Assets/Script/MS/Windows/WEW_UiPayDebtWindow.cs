/*
 * Lets the player pick how much debt to pay with a slider. ShowPayDebt stores the player and the
 * maximum payable amount. Slider changes call SetPayValue, which scales the slider value by that
 * maximum and rounds up. ConfirmPay pays that amount and then hides the window, which resets the
 * slider and closes the stacked background opened on show.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiPayDebtWindow : UiBaseWindow
{
    public Text debtValue;
    public Slider debtSlider;

    private int max;
    private int pay;
    private GlobalPlayer currPlayer;

    public override void OnSpawn()
    {
        UnityUiRoot.Instance.PayDabtWindow = this;
    }

    protected override void OnBeforeHideWindow()
    {
        this.ResetSlider();
        UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
    }

    protected override void OnBeforeShowWindow()
    {
        UnityUiRoot.Instance.BackgroundBlend.ShowStacked();
    }

    public void SetPayValue(float val)
    {
        // Rounds up, so any nonzero fraction pays at least 1: with max 250 and val 0.333, pay is
        // ceil(83.25) = 84.
        this.pay = Mathf.CeilToInt((max * val));
        this.UpdateValue();
    }

    public void ConfirmPay()
    {
        // Without a stored player nothing is paid, but the window still hides.
        if (this.currPlayer != null)
        {
            this.currPlayer.Economy.Debt.PayDebt(this.pay);
        }
        HideWindow();
    }

    public void ShowPayDebt(GlobalPlayer player)
    {
        this.currPlayer = player;
        this.max = this.currPlayer.Economy.Debt.GetMaximumPay();
        this.pay = 0;
        this.debtSlider.value = 0;
        this.UpdateValue();
        this.Show(); 
    }

    private void UpdateValue()
    {
        this.debtValue.text = string.Format("{0}/{1}", pay, max);
    }

    private void ResetSlider()
    {
        this.pay = 0;
        this.debtSlider.value = 0;
    }
}
