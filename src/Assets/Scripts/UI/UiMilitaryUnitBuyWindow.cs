/*
 * Window for recruiting or discarding a chosen number of one army unit type, where the count comes
 * from a slider. ShowBuyWindow stores the army, unit and layout and then calls Show, and
 * OnBeforeShowWindow resets the slider to zero. Every frame while the window is visible and both
 * army and unit are set, Update recomputes the slider maximum, the totals scaled by the chosen
 * count, and the label texts and colours. SetSliderValue turns the slider position into a count,
 * and AcceptTransaction applies that count to the army and hides the window.
 */
using UnityEngine;
using Vectrosity;
using UnityEngine.UI;
public class UiMilitaryUnitBuyWindow : UiBaseWindow {

    public enum MilitaryUnitWindowType
    {
        buyUnitWindow,
        discardUnitWindow
    }

    public GameObject costRoot;

    [Space]

    public Text acceptButtonText;

    public Image icon;
    public Text unitName;
    public Text unitNumber;
    
    [Space]
    public Text moneyCost;
    public Text apCost;
    public Text timeCost;    

    [Space]
    public Text moneyMaintence;
    public Text resourcesCost;

    [Space]
    public Slider uslider;

    /// <summary>
    /// Recomputed every frame: from MaxUnitsToBuy in buy mode or from AviableNumber in discard
    /// mode, and never below zero.
    /// </summary>
    private int sliderMaxValue = 0;

    [SerializeField]
    private Color normalTextColor;
    [SerializeField]
    private Color missingTextColor;


    private MilitaryUnitWindowType windowLayoutType;

    private int sliderCurrentValue = 0;

    private Army currArmy;
    private ArmyUnit currUnit;

    public override void OnSpawn()
    {
        UnityUiRoot.Instance.UnitBuyWindow = this;
    }

    /// <summary>
    /// Uses Unity's per-frame Update rather than the base Tick, so these labels refresh whenever
    /// the panel is active.
    /// </summary>
    void Update()
    {

        if (currUnit == null || currArmy == null)
        {
            return;
        }

        if (!this.IsWindowVisible)
        {
            return;
        }

        var unit = currUnit.UnitDeff;

        unitName.text = unit.interialName;
        icon.sprite = unit.UnitSprite;


        sliderCurrentValue = Mathf.Max(0, sliderCurrentValue);

        // The recruitment time is shown only when at least one unit is selected; otherwise it
        // shows "0".
        if (sliderCurrentValue > 0)
        {

            timeCost.text = currArmy.GetUnitRecruitmentTime(unit).ToString();
        }
        else
        {
            timeCost.text = "0";
        }

        if(windowLayoutType == MilitaryUnitWindowType.buyUnitWindow)
        {
            sliderMaxValue = Mathf.Max(0, currArmy.MaxUnitsToBuy(currUnit.UnitDeff));
            this.SetRequirementsInfo(this.sliderMaxValue);

            acceptButtonText.text = LanguageManager.Instance.GetValue("BUY");

            this.costRoot.SetActive(true);
            // Each total is the per-unit value times the count; for example, a recruitment cost of
            // 100 with count 3 shows "300".
            moneyCost.text = (unit.GetRecruitmentCost(GlobalManager.Instance.Player) * sliderCurrentValue).ToString();
            apCost.text = (unit.recruitmentAPPrice * sliderCurrentValue).ToString();
            moneyMaintence.text = (unit.maintainPrice * sliderCurrentValue).ToString();
            resourcesCost.text = (unit.resourcesCost * sliderCurrentValue).ToString();
        }
        else
        {
            // Discard mode hides the cost block and shows maintenance and resources as negative
            // savings; for example, maintainPrice 4 with count 3 shows "-12".
            sliderMaxValue = Mathf.Max(0, currUnit.AviableNumber);
            acceptButtonText.text = LanguageManager.Instance.GetValue("DISCARD");
            this.costRoot.SetActive(false);
            
            moneyMaintence.text = (-unit.maintainPrice * sliderCurrentValue).ToString();
            
            resourcesCost.text = (-unit.resourcesCost * sliderCurrentValue).ToString();
        }

        this.unitNumber.text = string.Format("{0}/{1}", sliderCurrentValue.ToString(), sliderMaxValue.ToString());

        SetBuySellLayout(windowLayoutType);
    }
    
    /// <summary>
    /// When at least one unit is affordable, both labels use the normal colour; otherwise each
    /// label turns to the missing colour if the player's amount divided by the per-unit cost is not
    /// above zero, and a zero cost counts as available.
    /// </summary>
    private void SetRequirementsInfo(int maxToBuy)
    {
        if (maxToBuy > 0)
        {
            this.SetLabelColor(this.apCost, this.normalTextColor);
            this.SetLabelColor(this.resourcesCost, this.normalTextColor);
        }
        else
        {
            var unit = currUnit.UnitDeff;

            bool hasAP = true;
            if (unit.recruitmentAPPrice > 0)
            {
                hasAP = this.CurrentPlayer.ActionPoints.ParameterValue / unit.recruitmentAPPrice > 0;
            }
            this.SetLabelColor(this.apCost, hasAP ? this.normalTextColor : this.missingTextColor);

            bool hasResources = false;
            if (unit.resourcesCost != 0)
            {
                hasResources = this.CurrentPlayer.Economy.NaturalResources.AvailableResources / unit.resourcesCost > 0;
            }
            else
            {
                hasResources = true;
            }

            this.SetLabelColor(this.resourcesCost, hasResources ? this.normalTextColor : this.missingTextColor);
        }
    }

    private void SetBuySellLayout(MilitaryUnitWindowType windowType)
    {
        if(windowType == MilitaryUnitWindowType.buyUnitWindow)
        {
            timeCost.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            timeCost.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Assigns the colour only when it differs from the current one.
    /// </summary>
    private void SetLabelColor(Text label, Color color)
    {
        if (label.color != color)
        {
            label.color = color;
        }
    }
    
    private void ResetSlider()
    {
        sliderCurrentValue = 0;
        uslider.value = 0f;
    }

    protected override void OnBeforeShowWindow()
    {
        this.ResetSlider();
    }

    public void ShowBuyWindow(Army army, ArmyUnit unit, MilitaryUnitWindowType windowTypeToShow)
    {
        currArmy = army;
        currUnit = unit;
        windowLayoutType = windowTypeToShow;

        Show();
    }

    /// <summary>
    /// Reads uslider.value instead of the argument and floors it against the current maximum; for
    /// example, a slider at 0.5 with a maximum of 7 gives 3, and a full slider gives exactly the
    /// maximum.
    /// </summary>
    public void SetSliderValue(float val)
    {
        sliderCurrentValue = Mathf.FloorToInt(uslider.value * sliderMaxValue);
    }

    /// <summary>
    /// Applies the current slider count, possibly zero, to the army; only discarding plays the
    /// discard sound, and only when a sound manager exists.
    /// </summary>
    public void AcceptTransaction()
    {
        if (windowLayoutType == MilitaryUnitWindowType.buyUnitWindow)
        {
            currArmy.BuildUnit(currUnit.UnitDeff, sliderCurrentValue);
        }
        else
        {
			currArmy.DismistUnit(currUnit.UnitDeff, sliderCurrentValue);
            SoundsManager soundManager = GlobalManager.Instance.SoundManager;
            if (soundManager != null)
            {
                soundManager.PlaySound(soundManager.GenericDiscardSound);
            }
            
        }
        
        HideWindow();
    }

}
