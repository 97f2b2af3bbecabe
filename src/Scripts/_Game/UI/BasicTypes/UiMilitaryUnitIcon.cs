/*
 * One clickable unit icon in the army panel. LoadUnit fixes which unit the icon shows, and
 * RefreshUnit sets the army whose bonuses feed the tooltip. SetNumber and EnableButton update the
 * count and switch between the active and inactive backgrounds. ButtonAction opens the human
 * player's unit window unless the lock mark is shown. The tooltip lists, for each non-transport
 * target in the unit's battle modifiers, the summed attack bonus clamped at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMilitaryUnitIcon : UiBasicView
{
    [SerializeField]
    private Image unitIcon;
    [SerializeField]
    private Text nameLabel;
    [SerializeField]
    private Text numberLabel;
    [SerializeField]
    private GameObject lockSprite;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Sprite activeBackground;
    [SerializeField]
    private Sprite inactiveBackground;

    private Button CurrentButton
    {
        get;
        set;
    }
    private MilitaryUnit unitDefinition;

    /// <summary>
    /// blockFormat appends the block count in brackets, so 5 and 12 give "5(12)"; normalFormat
    /// ignores the second argument.
    /// </summary>
    private readonly string blockFormat = "{0}({1})";
    private readonly string normalFormat = "{0}";
    private Army currArmy; 

    public void LoadUnit(MilitaryUnit munit)
    {
        unitIcon.sprite = munit.UnitSprite;
        nameLabel.text = munit.interialName;
        // The count reads zero until SetNumber is called.
        numberLabel.text = "0";
        this.unitDefinition = munit;
    }

    public void RefreshUnit(Army army)
    {
        currArmy = army;
    }

    public void ShowLockMark(bool lockUnit)
    {
        lockSprite.gameObject.SetActive(lockUnit);
    }

    /// <summary>
    /// Without a Button on this object, fetched in Awake, neither the button nor the background
    /// changes.
    /// </summary>
    public void EnableButton(bool enableButton)
    {
        if (CurrentButton != null)
        {
            CurrentButton.enabled = enableButton;

            if (enableButton)
            {
                background.sprite = activeBackground;
            }
            else
            {
                background.sprite = inactiveBackground;
            }
        }
    }

    public void SetNumber(int number, int numberInBlock, bool showBlock)
    {
        string format = showBlock ? blockFormat : normalFormat;
        numberLabel.text = string.Format(format, number.ToString(), numberInBlock.ToString());
    }

    public void ButtonAction()
    {
        GlobalManager gm = GlobalManager.Instance;
        // The lock mark's own active state is the gate, so ShowLockMark(true) blocks the click;
        // otherwise the window always opens on the human player's army.
        if (!lockSprite.activeSelf)
            gm.Player.Army.ShowUnitWindow(unitDefinition);
    }

    protected override void Awake()
    {
        CurrentButton = GetComponent<Button>();
        base.Awake();
    }

    /// <summary>
    /// Returns false, meaning no tooltip, before both LoadUnit and RefreshUnit have run, and for
    /// transport units.
    /// </summary>
    protected override bool SetupTooltip()
    {
        if (unitDefinition == null || currArmy == null || unitDefinition.isTransportUnit)
            return false;

        CurrTooltip.SetLine(string.Empty, null);
        // The bonuses come from the army passed to RefreshUnit, not necessarily the human player's
        // army.
        ArmyUnit currUnit = currArmy.GetUnit(unitDefinition);

        WorldDataProvider data = GlobalManager.Instance.WorldData;

        foreach (MilitaryUnit.UnitVersusBattleModifier mod in unitDefinition.battleModyfier)
        {
            MilitaryUnit targetUnit = data.GetUnit(mod.unitID);

            if (targetUnit == null || targetUnit.isTransportUnit)
                continue;

            int modVal = 0;

            modVal += currUnit.TotalAttackMod;
            modVal += unitDefinition.GetBasicVsAttack(targetUnit);
            modVal += currUnit.GetBonusAttackMod(targetUnit);

            // Worked example: TotalAttackMod 2, a base versus-attack of -5 and a bonus of 1 sum to
            // -2, which is clamped to 0 and shown as "0"; a sum of 3 is shown as "+3".
            modVal = Mathf.Max(0, modVal);

            string val = (modVal > 0) ? string.Format("+{0}", modVal.ToString()) : modVal.ToString();

            CurrTooltip.AddLine(string.Format("{0} {1}", targetUnit.interialName, val), targetUnit.UnitSprite, false);
        }

        return true;
    }
}
