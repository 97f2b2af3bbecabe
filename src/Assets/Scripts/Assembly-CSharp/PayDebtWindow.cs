/*
 * Popup where the player picks a debt payment between 0 and max with a slider, shown as "pay/max"
 * and read back through GetPay. SetMaxPay sets the ceiling, and each time the window finishes
 * showing, the payment resets to 0.
 */
using UnityEngine;

public class PayDebtWindow : PopupWidget
{
    public UILabel desc;
    public UISlider slider;

    [HideInInspector]
    public int max;
    [HideInInspector]
    public int pay;

    public override void OnSpawn(MainMenu mainMenu)
    {
        mainMenu.PayDebtWindow = this;
    }

    void Start()
    {
        this.OnStart();
    }

    private void ResetSlider()
    {
        pay = 0;
        slider.value = 0;
        slider.ForceUpdate();
    }

    protected override void OnWidgetFinishShowing()
    {
        ResetSlider();
    }
    
    /// <summary>
    /// Events from any other slider are ignored.
    /// </summary>
    public void SetPayValue(UISlider slider, float val)
    {
        if (slider == this.slider)
        {
            // Rounds up, e.g. max 250 with val 0.5 gives 125, and val 0.001 gives 1, so any
            // nonzero position pays at least 1 when max is positive.
            pay = Mathf.CeilToInt(max * val);
            desc.text = pay.ToString() + "/" + max.ToString();
        }
    }

    public void SetMaxPay(int maxpay)
    {
        max = maxpay;
        pay = 0;
        slider.value = 0;
        desc.text = pay.ToString() + "/" + max.ToString();
    }

    public int GetPay()
    {
        return pay;
    }
}
