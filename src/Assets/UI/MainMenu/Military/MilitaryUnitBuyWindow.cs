/*
 * Shows what it costs to recruit, or how many can be discarded of, a chosen number of one army
 * unit type. Each FixedUpdate reads CurrUnit and CurrArmy, multiplies the unit's per-unit prices
 * by SliderCurrentValue, and recomputes sliderMaxValue. SetSliderValue turns the slider's 0–1
 * position into a unit count using that maximum. Setting WindowType shows or hides the cost rows,
 * and finishing the show animation resets the count to zero.
 */
using UnityEngine;

public class MilitaryUnitBuyWindow : PopupWidget {
	
	public UITexture icon;
	public UILabel unitName;
	public UILabel unitNumber;
	

	public UILabel moneyCost;
	public UILabel apCost;
	public UILabel timeCost;
	public UILabel moneyMaintence;
	public UILabel resourcesCost;

	public UISlider uslider;

    /// <summary>
    /// Upper bound of the slider count, rewritten on every FixedUpdate from the army (buy mode) or
    /// the unit's available number (discard mode); SetSliderValue scales by it.
    /// </summary>
    public int sliderMaxValue;

    private UnitWindowType windowType;
    /// <summary>
    /// The setter also switches the cost rows on or off, so the cost labels must already be
    /// assigned when it is set.
    /// </summary>
    public UnitWindowType WindowType {
        get { return windowType; }
        set {
            windowType = value;
            SetBuySellLayout(windowType);
        }
    }



    public enum UnitWindowType
    {
        buyUnitWindow,
        discardUnitWindow
    }

    private int sliderCurrentValue;
    public int SliderCurrentValue {
        get {return sliderCurrentValue;}
        set { sliderCurrentValue = value; }
    }

    private Army currArmy;
    public Army CurrArmy {
        get { return currArmy; }
        set { currArmy = value; }
    }
    private ArmyUnit currUnit;
    public ArmyUnit CurrUnit {
        get { return currUnit; }
        set { currUnit = value; }
    }

    public override void OnSpawn(MainMenu mainMenu)
    {
        mainMenu.MilitaryUnitBuyWindow = this;
    }

    void Start()
    {
        OnStart();
    }

    void FixedUpdate()
    {
        // With no unit or army chosen, the labels keep whatever text they last had.
        if (CurrUnit == null || CurrArmy == null)
        {
            return;
        }
        MilitaryUnit u = CurrUnit.UnitDeff;
        unitName.text = u.interialName;
        icon.mainTexture = u.icon;
        // Costs grow linearly with the count: a recruitment cost of 20 with the slider at 3 shows
        // 60.
        moneyCost.text = ( u.GetRecruitmentCost(GlobalManager.Instance.Player) * SliderCurrentValue).ToString();
        apCost.text = (u.recruitmentAPPrice * SliderCurrentValue).ToString();
        moneyMaintence.text = (u.maintainPrice * SliderCurrentValue).ToString();
        resourcesCost.text = (u.resourcesCost * SliderCurrentValue).ToString();
        // Recruitment time is not multiplied by the count; it is the army's time for one unit
        // type, and only shown when at least one unit is selected.
        if (SliderCurrentValue > 0) {
            timeCost.text = CurrArmy.GetUnitRecruitmentTime(u).ToString();
        }
        else {
            timeCost.text = "0";
        }

        if (WindowType == UnitWindowType.buyUnitWindow )
        {
            sliderMaxValue = currArmy.MaxUnitsToBuy(CurrUnit.UnitDeff);
        }
        else {
            sliderMaxValue = CurrUnit.AviableNumber;
        }
        // Shows, for example, "3/7". The count was computed from the maximum at the last slider
        // move, while the maximum is refreshed every step.
        unitNumber.text = sliderCurrentValue.ToString() + "/" +
            sliderMaxValue.ToString();
    }

    /// <summary>
    /// Hides or shows the parent object of each cost label, so each label's parent holds its whole
    /// row; discard mode shows none of the five.
    /// </summary>
    void SetBuySellLayout(UnitWindowType windowType) {
        if (windowType == UnitWindowType.buyUnitWindow)
        {//in buy window show
            moneyCost.transform.parent.gameObject.SetActive(true);
            apCost.transform.parent.gameObject.SetActive(true);
            moneyMaintence.transform.parent.gameObject.SetActive(true);
            timeCost.transform.parent.gameObject.SetActive(true);
            resourcesCost.transform.parent.gameObject.SetActive(true);
        }
        else //sell window
        {
            moneyCost.transform.parent.gameObject.SetActive(false);
            apCost.transform.parent.gameObject.SetActive(false);
            moneyMaintence.transform.parent.gameObject.SetActive(false);
            timeCost.transform.parent.gameObject.SetActive(false);
            resourcesCost.transform.parent.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Sets both the stored count and the slider's position, then forces the slider to refresh its
	/// display.
	/// </summary>
	private void ResetSlider ()
	{
		SliderCurrentValue = 0;
        uslider.value = 0;
		uslider.ForceUpdate();
	}
	
	protected override void OnWidgetFinishShowing ()
	{	
		ResetSlider();
	}
	
	public void SetSliderValue (UISlider slider, float val)
	{
		if (slider == uslider) {
            // Flooring keeps the count at or below the maximum: position 0.5 with a maximum of 7
            // gives 3, and position 1 gives exactly 7.
            SliderCurrentValue = Mathf.FloorToInt(uslider.value*sliderMaxValue);
		}
	}
}
