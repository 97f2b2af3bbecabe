/*
 * Fills and shows a confirmation popup with the costs, upkeep, requirements and effects of
 * programs, spy operations and projects, in purchase and refund forms. Callers run one of the Load
 * methods to write label texts and visibility, then one of the Show methods. The Show method picks
 * which sections (costs, maintenance, effects) are active and passes the yes/no actions on to the
 * base popup. Each of the five Load methods calls LoadBasicInfo, which resets the popup to a
 * purchase layout, so the steps after it override those defaults. Effect icons are pooled:
 * LoadEffects grows the pool from the prefab when needed and hides icons beyond the current effect
 * count.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectPopupWindow : PopupWidget
{
    public UILabel apCost;
    public UILabel moneyCost;
    public UILabel timeToImpl;
    public UILabel moneyMaintence;
    public UILabel apMaintence;
    public UILabel desc;
    public UILabel hdiLabel;
    public UILabel resourcesLabel;
    public GameObject costsRoot;
    public UIGrid costGrid;
    public GameObject miantenceRoot;
    public UIGrid refundGrid;
    public GameObject hdiRequirementObject;
    public GameObject resourcesObject;
    public UIGrid effectRoot;
    public EffectIcon effectIconPrefab;
    public GameObject costLabel;
    public GameObject refundLabel;

    /// <summary>
    /// Pool of instantiated effect icons; it only grows, and spare entries are hidden, not
    /// destroyed.
    /// </summary>
    private List<EffectIcon> effectIcons = new List<EffectIcon>();
    private Property.Type[] refundResource = new Property.Type[] { Property.Type.Money, Property.Type.ActionPoints };

    public override void OnSpawn(MainMenu mainMenu)
    {
        mainMenu.ProgramPopup = this;
    }

    void Start()
    {
        this.OnStart();
    }

    public void LoadProgram(GlobalPlayer initiator, GlobalPlayer targetPlayer, Program prog)
    {
        this.SetHdiVisible(false);
        this.SetResourcesVisible(false);
        this.LoadBasicInfo(initiator, targetPlayer, prog);
        this.LoadEffects(prog.Effects, false);
    }

    public void LoadSpyOperation(GlobalPlayer gp, GlobalPlayer other, SpyOperation spy)
    {
        this.SetHdiVisible(false);
        this.SetResourcesVisible(false);
        this.LoadBasicInfo(gp, other, spy);
        // The money label is rewritten as needed/used, where used is the player's money capped at
        // the need; for example, a need of 500 with 320 on hand shows "500/320".
        int neededMoney = spy.GetOperationCostMoney(gp, other);
        int usedMoney = Mathf.Min(gp.Economy.Money.ParameterValue, neededMoney);
        this.moneyCost.text = string.Format("{0}/{1}", neededMoney.ToString(), usedMoney.ToString());
        this.LoadEffects(spy.Effects, false);
    }

    public void LoadProject(GlobalPlayer gp, Project proj)
    {
        // LoadBasicInfo hides the HDI and resource objects first; LoadHdiInfo and LoadResourceInfo
        // then show them as needed.
        LoadBasicInfo(gp, null, proj);
        this.LoadHdiInfo(proj, gp);
        this.LoadResourceInfo(proj, gp);
        this.apMaintence.text = proj.GetProjectAPMaintance(gp).ToString();
        this.moneyMaintence.text = proj.GetProjectMoneyMaintance(gp).ToString();

        //Add Resource Hover
        int resourceCost = proj.GetProjectResourcesCost(gp);
        // Visibility and text are set again from the cost alone, which replaces the
        // "available/required" text from LoadResourceInfo; the colour it chose stays.
        if (resourceCost != 0)
        {
            this.resourcesObject.gameObject.SetActive(true);
            this.resourcesLabel.text = resourceCost.ToString();
        }
        else
        {
            this.resourcesObject.gameObject.SetActive(false);
        }

        // Add HDI hover
        int hdi = proj.RequiredHDILevel;
        // Likewise, the HDI text becomes the required level alone, replacing the
        // "current/required" text from LoadHdiInfo.
        if (hdi != 0)
        {
            this.hdiRequirementObject.gameObject.SetActive(true);
            this.hdiLabel.text = hdi.ToString();
        }
        else
        {
            this.hdiRequirementObject.gameObject.SetActive(false);
        }

        // Flags the NGUI grid to lay out its children again on its next update.
        this.refundGrid.repositionNow = true;
        this.LoadEffects(proj.Effects, false);
    }

    public void LoadProgramRefund(GlobalPlayer gp, Program prog)
    {
        this.SetHdiVisible(false);
        this.SetResourcesVisible(false);
        this.LoadBasicInfo(gp, null, prog);
        // Costs are recomputed with no target player, overwriting the labels LoadBasicInfo filled;
        // the time row is hidden again after LoadBasicInfo turned it on.
        this.apCost.text = prog.GetOperationCostAp(gp, null).ToString();
        this.moneyCost.text = prog.GetOperationCostMoney(gp, null).ToString();
        this.timeToImpl.transform.parent.gameObject.SetActive(false);
        this.LoadEffects(prog.Effects, true);
        costLabel.SetActive(false);
        refundLabel.SetActive(true);
    }

    public void LoadProjectRefund(GlobalPlayer gp, Project proj)
    {
        this.SetHdiVisible(false);
        // LoadBasicInfo resets this visibility, and the resource cost check below makes the final
        // choice.
        this.SetResourcesVisible(true);
        this.LoadBasicInfo(gp, null, proj);
        this.apCost.text = proj.GetOperationCostAp(gp, null).ToString();
        this.moneyCost.text = proj.GetOperationCostMoney(gp, null).ToString();
        this.timeToImpl.transform.parent.gameObject.SetActive(false);
        this.desc.text = proj.Description;
        // Maintenance is shown negated, so an upkeep of 5 reads "-5"; the resource cost below is
        // negated the same way.
        this.apMaintence.text = (-1 * proj.GetProjectAPMaintance(gp)).ToString();
        this.moneyMaintence.text = (-1 * proj.GetProjectMoneyMaintance(gp)).ToString();
        this.LoadEffects(proj.Effects, true);
        this.costLabel.SetActive(false);
        this.refundLabel.SetActive(true);

        //Add Resource Hover
        int resourceCost = proj.GetProjectResourcesCost(gp);
        if (resourceCost != 0)
        {
            this.resourcesObject.gameObject.SetActive(true);
            this.resourcesLabel.text = (-resourceCost).ToString();
        }
        else
        {
            this.resourcesObject.gameObject.SetActive(false);
        }

        // HDI is never shown for a project refund.
        this.hdiRequirementObject.gameObject.SetActive(false);
        this.refundGrid.repositionNow = true;
    }

    private void LoadBasicInfo(GlobalPlayer initiator, GlobalPlayer targetPlayer, Program prog)
    {
        int money = prog.GetOperationCostMoney(initiator, targetPlayer);
        int ap = prog.GetOperationCostAp(initiator, targetPlayer);
        // Hands both costs and the initiator to the main menu to fill the money and AP labels.
        MainMenu.Instance.SetupResourcesLabels(initiator, this.moneyCost, this.apCost, money, ap);

        // Sets the default layout that every load starts from: time row and cost label on, refund
        // label, resources and HDI off.
        timeToImpl.transform.parent.gameObject.SetActive(true);

        var timeToImplValue = initiator.Programs.GetProjectImplementationTime(prog);
        this.timeToImpl.text = timeToImplValue.ToString();
        this.desc.text = prog.Description;
        this.costLabel.SetActive(true);
        this.refundLabel.SetActive(false);
        this.resourcesObject.gameObject.SetActive(false);
        hdiRequirementObject.gameObject.SetActive(false);
        refundGrid.repositionNow = true;
    }

    /// <summary>
    /// Grows the pool to at least the effect count, then loads effect i into icon i and hides the
    /// rest; for example, 5 icons with 3 effects leave icons 3 and 4 hidden. The revert flag is
    /// passed to each icon's LoadEffect.
    /// </summary>
    private void LoadEffects(List<EffectValue> effectVaules, bool revert = false)
    {
        if (this.effectIcons.Count < effectVaules.Count)
        {
            this.AddEffects(effectVaules.Count - this.effectIcons.Count);
        }

        for (int i = 0; i < this.effectIcons.Count; i++)
        {
            if (i < effectVaules.Count)
            {
                this.effectIcons[i].gameObject.SetActive(true);
                this.effectIcons[i].LoadEffect(effectVaules[i], revert);
            }
            else
            {
                this.effectIcons[i].gameObject.SetActive(false);
            }
        }

        this.effectRoot.repositionNow = true;
    }

    /// <summary>
    /// Program popups show costs and effects but no maintenance section.
    /// </summary>
    public void ShowProgramPopup(System.Action YesAction, System.Action NoAction, string text)
    {
        this.costsRoot.SetActive(true);
        this.miantenceRoot.SetActive(false);
        this.effectRoot.gameObject.SetActive(true);
        this.Show(YesAction, NoAction, text);
    }

    public void ShowProjectPopup(System.Action YesAction, System.Action NoAction, string text)
    {
        this.costsRoot.SetActive(true);
        this.miantenceRoot.SetActive(true);
        this.effectRoot.gameObject.SetActive(true);
        this.Show(YesAction, NoAction, text);
    }

    /// <summary>
    /// Refund popups turn off the effect grid and re-enable the yes button.
    /// </summary>
    public void ShowRefundPopup(System.Action YesAction, System.Action NoAction, string text)
    {
        this.costsRoot.SetActive(true);
        this.miantenceRoot.SetActive(false);
        this.effectRoot.gameObject.SetActive(false);
        this.YesBntActive(true);
        this.Show(YesAction, NoAction, text);
    }

    /// <summary>
    /// Project refund popups hide costs and show maintenance and effects.
    /// </summary>
    public void ShowRefundProjectPopup(System.Action YesAction, System.Action NoAction, string text)
    {
        
        this.costsRoot.SetActive(false);
        this.miantenceRoot.SetActive(true);
        this.effectRoot.gameObject.SetActive(true);
        this.YesBntActive(true);
        this.Show(YesAction, NoAction, text);
    }

    /// <summary>
    /// Sets both the button's enabled flag and its NGUI colour state, so a disabled button also
    /// shows the disabled state at once.
    /// </summary>
    public void YesBntActive(bool active)
    {
        this.YesButton.enabled = active;

        if (!active)
        {
            this.YesButton.SetState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            this.YesButton.SetState(UIButtonColor.State.Normal, true);
        }
    }

    private void AddEffects(int nr)
    {
        for (int i = 0; i < nr; i++)
        {
            this.AddEffect();
        }
    }

    private void AddEffect()
    {
        // NGUITools.AddChild instantiates the prefab under the effect grid; the new icon stays
        // hidden until LoadEffects activates it.
        GameObject go = NGUITools.AddChild(this.effectRoot.gameObject, this.effectIconPrefab.gameObject);
        EffectIcon icon = go.GetComponent<EffectIcon>();
        icon.gameObject.SetActive(false);
        this.effectIcons.Add(icon);
        this.effectRoot.repositionNow = true;
    }

    private void SetHdiVisible(bool isVisible)
    {
        this.hdiRequirementObject.SetActive(isVisible);
    }

    private void SetResourcesVisible(bool isVisible)
    {
        this.resourcesObject.SetActive(isVisible);
    }

    /// <summary>
    /// A required amount of 0 hides the row. The colour compares the unclamped available amount,
    /// while the text clamps it to 0..required. For example, 120 available for 80 required is
    /// coloured as allowed and reads "80/80", and -10 reads "0/80".
    /// </summary>
    private void LoadResourceInfo(Project currentProject, GlobalPlayer player)
    {
        int requiredResource = currentProject.GetProjectResourcesCost(player);
        bool isResourceVisible = requiredResource != 0;
        this.SetResourcesVisible(isResourceVisible);

        if (isResourceVisible)
        {
            int availableResource = player.Economy.NaturalResources.AvailableResources;
            this.resourcesLabel.color = this.GetLabelColor(availableResource, requiredResource);

            availableResource = Mathf.Clamp(availableResource, 0, requiredResource);
            resourcesLabel.text = string.Format("{0}/{1}", availableResource, requiredResource);
        }
    }

    /// <summary>
    /// Same scheme as the resources row, using the player's HDI level against the project's
    /// required level.
    /// </summary>
    private void LoadHdiInfo(Project currentProject, GlobalPlayer player)
    {
        int minimumHdiForProject = currentProject.RequiredHDILevel;
        bool isVisible = minimumHdiForProject != 0;
        this.SetHdiVisible(isVisible);

        if (isVisible)
        {
            int gpHdiLevel = player.Economy.HDI.HdiLevel;
            this.hdiLabel.color = this.GetLabelColor(gpHdiLevel, minimumHdiForProject);

            gpHdiLevel = Mathf.Clamp(gpHdiLevel, 0, minimumHdiForProject);
            this.hdiLabel.text = string.Format("{0}/{1}", gpHdiLevel, minimumHdiForProject);
        }
    }

    /// <summary>
    /// Returns the main menu's allow colour when the current value meets or exceeds the
    /// requirement, otherwise its block colour.
    /// </summary>
    private Color GetLabelColor(int currentValue, int requiredValue)
    {
        MainMenu mainMenu = MainMenu.Instance;
        Color color = currentValue >= requiredValue ? mainMenu.RequireLableAllow : mainMenu.RequireLabelBlock;
        return color;
    }
}
