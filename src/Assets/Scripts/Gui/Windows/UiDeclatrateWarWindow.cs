/*
 * Fills a war-declaration window for one attacker, one defender and a prepared War, then lets the
 * player confirm it. ShowDeclarateWarWindow stores the three objects in fields and works out
 * whether the war may start. It then writes every label (title, both block lists, block power,
 * relation loss, warmonger points, costs, travel time, transport) and greys out the accept button
 * when the start is not allowed. ConfirmWar reads those same fields, so it only acts after a
 * ShowDeclarateWarWindow call. Country rows are pooled per side and only ever grow; spare ones are
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiDeclatrateWarWindow : UiBaseWindow
{
    [SerializeField]
    private UiWarSidesCountry countryPrefab;
    [Space]
    [SerializeField]
    private GameObject countryAttackListRoot;
    [SerializeField]
    private Text attackerBlockPower;
    [SerializeField]
    private GameObject transportAttacker;
    [SerializeField]
    private Text transportAttackerNr;

    [Space]
    [SerializeField]
    private GameObject countryDefendListRoot;
    [SerializeField]
    private Text defenderBlockPower;
    [SerializeField]
    private GameObject transportDefender;
    [SerializeField]
    private Text transportDefenderNr;

    [Space]
    [SerializeField]
    private Text titleOfThisWindow;
    [SerializeField]
    private string declarateWarKey = "DECLARATE_WAR_TO";
    [SerializeField]
    private Text relationDecrease;
    [SerializeField]
    private Text badBoyPoint;
    [SerializeField]
    private UiBadBoyPointsTooltip badBoyTooltip;

    [SerializeField]
    private Text totalTime;
    [SerializeField]
    private Text moneyCost;
    [SerializeField]
    private Text apCost;
    [SerializeField]
    private Button acceptButton;
    [SerializeField]
    private UiDeclarateWarButtonTooltip acceptButtonTooltip;

    [Space]
    [SerializeField]
    private Text populationGrowModifier;
    [SerializeField]
    private Text armyCostModifierAttacker;
    [SerializeField]
    private Text warLosesDecrease;

    /// <summary>
    /// Pooled country rows for each side, created on demand by AddCoutriesSlots and reused each
    /// time the window opens.
    /// </summary>
    private List<UiWarSidesCountry> attackCountries = new List<UiWarSidesCountry>();
    private List<UiWarSidesCountry> defendCountries = new List<UiWarSidesCountry>();

    private GlobalPlayer currAttacker;
    private GlobalPlayer currDefender;

    protected War currentWar;
    /// <summary>
    /// Set on each opening from the WarManager check and read again by ConfirmWar, so a window
    /// opened while the war was blocked stays blocked.
    /// </summary>
    private bool canStartWar = true;

    public War CurrentWar
    {
        get { return currentWar; }
    }

    /// <summary>
    /// Registers this instance with the UI root so other code reaches the window through
    /// UnityUiRoot.Instance.DeclarateWarWindow.
    /// </summary>
    public override void OnSpawn()
    {
        UnityUiRoot.Instance.DeclarateWarWindow = this;
    }

    public void ShowDeclarateWarWindow(GlobalPlayer attacker, GlobalPlayer defender, War curWar)
    {
        currAttacker = attacker;
        currDefender = defender;
        currentWar = curWar;
        WarManager gWar = GlobalManager.Instance.war;

        // Debug war mode overrides the rule check so any pair of countries can go to war.
        canStartWar = gWar.CountryCanDeclarateWarToOther(currAttacker, currDefender);
        if (gWar.debugWarMode == true)
        {
            canStartWar = true;
        }

        WarManager warManager = GlobalManager.Instance.war;
        LanguageManager language = LanguageManager.Instance;

        // Basic informations
        titleOfThisWindow.text = string.Format("{0} {1}", language.GetValue(declarateWarKey), currDefender.Country.interialName);

        // Countries on both sides
        SetWarSide(currAttacker.PlayersInBlock, attackCountries, true);
        SetWarSide(currDefender.PlayersInBlock, defendCountries, false);

        // Block power
        attackerBlockPower.text = GetPlayerPower(currAttacker).ToString();
        defenderBlockPower.text = GetPlayerPower(currDefender).ToString();

        // Relations loss
        relationDecrease.text = GlobalManager.Instance.relations.inWarRelation.ToString();

        // Badboy factor
        int attackerEvilFactor = gWar.GetWarmongerForStartWar(currAttacker, currDefender);
        badBoyPoint.text = attackerEvilFactor.ToString();
        badBoyTooltip.Attacker = currAttacker;
        badBoyTooltip.Defender = currDefender;

        // war creation cost
        int warCreateCost = warManager.GetWarCreateCostInMoney(CurrentWar);
        int warAPCost = warManager.GetWarCreateCostInAP(CurrentWar);

        // total time in war
        totalTime.text = Mathf.Max(1, (int)(CurrentWar.MinimalDistanceBetween / warManager.armyTravelSpeed)).ToString();

        // Both cost labels show "have/needed" and may turn red when the attacker is short.
        SetupSuppliesLabel(moneyCost, warCreateCost, currAttacker.Economy.Money.ParameterValue, true);
        SetupSuppliesLabel(apCost, warAPCost, currAttacker.ActionPoints.ParameterValue, true);

        RefreshTransport();

        // The button is enabled only with enough action points and a permitted war. Otherwise the
        // tooltip is set up for this pair and shown instead.
        if (currAttacker.ActionPoints.ParameterValue >= warAPCost && canStartWar == true)
        {
            acceptButton.targetGraphic.color = Color.white;
            acceptButton.enabled = true;
            acceptButtonTooltip.ShowTooltips = false;
        }
        else
        {
            acceptButton.targetGraphic.color = Color.gray;
            acceptButton.enabled = false;
            acceptButtonTooltip.Setup(currAttacker, currDefender);
            acceptButtonTooltip.ShowTooltips = true;
        }

        Show();
    }

    /// <summary>
    /// Transport icons appear on both sides only when the countries share no land border. The
    /// counts are written either way and turn red at zero.
    /// </summary>
    private void RefreshTransport()
    {
        bool requiredTransport = !currentWar.IsLandBorderBetween;

        transportAttacker.SetActive(requiredTransport);
        transportDefender.SetActive(requiredTransport);

        int attackerTransportNo = currAttacker.Army.ArmyPower.GetTransportUnitNrInBlock();
        transportAttackerNr.text = attackerTransportNo.ToString();
        transportAttackerNr.color = attackerTransportNo > 0 ? Color.white : Color.red;

        int defenderTransportNo = currDefender.Army.ArmyPower.GetTransportUnitNrInBlock();
        transportDefenderNr.text = defenderTransportNo.ToString();
        transportDefenderNr.color = defenderTransportNo > 0 ? Color.white : Color.red;
    }

    /// <summary>
    /// Re-checks everything set by ShowDeclarateWarWindow, plus action points, since these may have
    /// changed while the window was open. On success the war is created, its attacker theatre
    /// started, the stored references cleared and the start sound played. The window is hidden in
    /// every case.
    /// </summary>
    public void ConfirmWar()
    {
        if (currAttacker != null && currDefender != null && CurrentWar != null && canStartWar)
        {
            WarManager warManager = GlobalManager.Instance.war;

            int warAPCost = warManager.GetWarCreateCostInAP(CurrentWar);
            if (currAttacker.ActionPoints.ParameterValue >= warAPCost)
            {
                // When CreateWar returns null, nothing is started and the stored references stay
                // set.
                War newWar = warManager.CreateWar(currAttacker, currDefender, true);
                if (newWar != null)
                {
                    HideWindow();

                    newWar.StartTheatre(TheatreOfWar.ConflictSide.Attacker);
                    currAttacker = null;
                    currDefender = null;
                    currentWar = null;

                    SoundsManager soundManager = GlobalManager.Instance.SoundManager;
                    soundManager.PlaySound(soundManager.StartWarButtonSound);
                }
            }
        }

        HideWindow();
    }

    /// <summary>
    /// Grows the pool when there are more countries than rows, then fills the first rows in order
    /// and hides the rest. For example, 3 countries with 1 row adds 2 rows; a later opening with 1
    /// country shows row 0 and hides rows 1 and 2.
    /// </summary>
    private void SetWarSide(List<GlobalPlayer> countries, List<UiWarSidesCountry> guiCountries, bool attackList)
    {
        if (countries.Count > guiCountries.Count)
        {
            int needSlots = countries.Count - guiCountries.Count;
            if (attackList == true)
            {
                AddCoutriesSlots(needSlots, guiCountries, countryAttackListRoot);
            }
            else
            {
                AddCoutriesSlots(needSlots, guiCountries, countryDefendListRoot);
            }
        }

        for (int slot = 0; slot < guiCountries.Count; slot++)
        {
            UiWarSidesCountry currentGui = guiCountries[slot];

            if (slot < countries.Count)
            {
                currentGui.gameObject.SetActive(true);
                currentGui.Setup(countries[slot]);
            }
            else
            {
                currentGui.gameObject.SetActive(false);
            }
        }
    }

    private void AddCoutriesSlots(int nr, List<UiWarSidesCountry> list, GameObject root)
    {
        for (int cour = 0; cour < nr; cour++)
        {
            // SetParent keeps world position by default and can change local scale, so the scale
            // is reset to one afterwards.
            UiWarSidesCountry newCountry = Instantiate(countryPrefab);
            newCountry.transform.SetParent(root.transform);
            newCountry.transform.localScale = Vector3.one;
            list.Add(newCountry);
        }
    }

    /// <summary>
    /// Writes "available/needed", where available is capped at needed. Needed 30 and have 12 gives
    /// "12/30" (red if canBeRed); have 50 gives "30/30" in white. Nothing is written when
    /// CheckLabel returns false.
    /// </summary>
    public void SetupSuppliesLabel(Text label, int needed, int have, bool canBeRed)
    {
        // compute
        int availableSupplies = Mathf.Min(have, needed);
        bool isForceLabel = CheckLabel(label, needed);

        // set
        if (isForceLabel == true)
        {
            if (needed <= have || canBeRed == false)
            {
                label.color = Color.white;
            }
            else
            {
                label.color = Color.red;
            }
            label.text = string.Format("{0}/{1}", availableSupplies.ToString(), needed.ToString());
        }
    }

    /// <summary>
    /// A country in a block reports the power of the whole block; a lone country reports its own
    /// army power.
    /// </summary>
    private int GetPlayerPower(GlobalPlayer player)
    {
        if (player.MemberOfBlock != null)
        {
            return player.MemberOfBlock.GetArmyPower();
        }
        else
        {
            return player.Army.ArmyPower.ParameterValue;
        }
    }
}
