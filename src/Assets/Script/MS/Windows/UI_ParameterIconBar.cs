/*
 * Fills a grid of modifier icons for a list of parameter types whenever a province is selected or
 * the view is updated. Refresh resets two counters. For each parameter type it then fetches the
 * parameter of the player given by CurrentPlayer, and also the selected player's parameter when
 * the type is PLAYER_RELATION. It recalculates that parameter's modifiers and passes it to
 * CheckParamter. CheckParamter walks static modifiers and then dynamic ones, filters them by the
 * inspector lists and ShowOnlyModifierInThisType, and takes icons from a reusable pool through
 * GetModIcon, which advances iconIndex. Pool icons past iconIndex are hidden, and the final
 * visible count sizes the grid columns and toggles the background.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

//=================================================
// Icon bar for displaying parameter modificators
//=================================================
public class UiParameterIconBar : UiBasicView
{
    //=================================================
    // List of modified parameters to show
    //=================================================
    public List<ParameterProvider.ParameterMappingType> ParmeterTypes
    {
        get
        {
            return this.parmeterTypes;
        }
    }

	//=================================================
	// Id modifier to show only, default set to null
	//=================================================
	public string ShowOnlyModifierInThisType
	{
		get
		{
			return this.showOnlyModifierInThisType;
		}
		set
		{
			this.showOnlyModifierInThisType = value;
		}
	}
	
    //=================================================
    // Number of icons not to be hidden in a grid
    //=================================================
    public int ExtraVisibleIcons
    {
        // Added to the visible icon count when Refresh sets the grid's column count; Awake resets
        // it to 0.
        get;
        set;
    }

    #region Variables

    /// <summary>
    /// When true, staticModifiersToIgnore works as an allow list, so only static modifiers whose id
    /// is in it are shown; when false, those ids are skipped.
    /// </summary>
    [SerializeField]
	private bool takeIngnoredStaticAsOnlyToShow = false;
	
	/// <summary>
	/// Same switch as above, applied to dynamicModifiersToIgnore.
	/// </summary>
	[SerializeField]
	private bool takeIngnoredDynamicAsOnlyToShow = false;
	
    //=================================================
    // Bevahuiour of display of static and dynamic
    // parameters
    //=================================================
    [SerializeField]
    private ParamterIconBar.ShowingBehaviour showBehaviuor;
    //=================================================
    // Object containing all parameter icons
    //=================================================
    [SerializeField]
    private GridLayoutGroup iconListRoot;

    /// <summary>
    /// Next pool slot to hand out. Refresh sets it to 0 and each GetModIcon call advances it, so at
    /// any point it equals the number of icons claimed in the current refresh.
    /// </summary>
    private int iconIndex;
    /// <summary>
    /// Counts only the icons that actually displayed something during the current Refresh; it
    /// drives the background state and the grid column count.
    /// </summary>
    private int visibleIcons;
    //=================================================
    // Prefab of static modifier icon
    //=================================================
    [SerializeField]
    private UiIconBarModificator iconModifierPrefab;
    /// <summary>
    /// Nearest UiBaseWindow above this object, found in Awake; AddIcon registers new icons with it
    /// when it is not null.
    /// </summary>
    private UiBaseWindow ownWindow;

    /// <summary>
    /// Image on this same object, if any; Refresh enables it only while at least one icon is
    /// visible.
    /// </summary>
    private Image backgroundImage;
    [SerializeField]
	private GameObject backgroundObject;


	//=================================================
	// Id modifier to show only, default set to null
	//=================================================
	private string showOnlyModifierInThisType = null;

	//=================================================
    // List of parameters to show
    //=================================================
	[SerializeField]
    private List<ParameterProvider.ParameterMappingType> parmeterTypes = new List<ParameterProvider.ParameterMappingType>();

	//=================================================
    // List of modifiers to ignore - static
    //=================================================
	[SerializeField]
    private List<string> staticModifiersToIgnore = new List<string>();
    //=================================================
    // List of modifiers to ignore - dynamic
    //=================================================
	[SerializeField]
    private List<string> dynamicModifiersToIgnore = new List<string>();

    //=================================================
    // Display list of icons with modifiers
    //=================================================
    private List<UiIconBarModificator> icons = new List<UiIconBarModificator>();

    //=================================================
    // Maximum amount of horizontal icons
    //=================================================
    [SerializeField]
    private int maxGridColumn = 6;

    #endregion

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        ExtraVisibleIcons = 0;
        backgroundImage = GetComponent<Image>();
        ownWindow = GetComponentInParent<UiBaseWindow>();
    }

    /// <summary>
    /// Subscribes Refresh to province selection only when the camera selector exists. OnDestroy
    /// removes the same handler under the same check, so the event stops calling into this
    /// component once it is destroyed.
    /// </summary>
    void Start()
    {
        if (GlobalManager.Instance.camSelector != null)
        {
            GlobalManager.Instance.camSelector.OnSelectProvince += Refresh;
        }

    }

    void OnDestroy()
    {
        if (GlobalManager.Instance.camSelector != null)
        {
            GlobalManager.Instance.camSelector.OnSelectProvince -= Refresh;
        }
    }

    public override void UpdateMe()
    {
        // Refresh uses neither argument, so null and true only satisfy the event signature.
        Refresh(null, true);
    }

    public void Refresh(ProvinceOnMap province, bool contex)
    {
        // secondPlayer is used only for PLAYER_RELATION, where the relation parameter is read a
        // second time from the selected player's side.
        GlobalPlayer secondPlayer = GlobalManager.Instance.camSelector.SelectedPlayer;
        PlayerProvince currSelectedPlayerProvince = GlobalManager.Instance.camSelector.SelectedPlayerProvince;
        // Resetting both counters makes the pass start from the first pooled icon, so existing
        // icons are reused instead of recreated on every refresh.
        this.iconIndex = 0;
        this.visibleIcons = 0;

        foreach (ParameterProvider.ParameterMappingType parameterType in ParmeterTypes)
        {
            HandleParameter(CurrentPlayer, parameterType, false);

            // The selected player's relation parameter is handled with asSecondPlayerRelations
            // set, so its static modifiers are skipped and only its dynamic ones are appended
            // after the current player's icons.
            if (parameterType == ParameterProvider.ParameterMappingType.PLAYER_RELATION)
            {
                HandleParameter(secondPlayer, parameterType, true);
            }
        }

        if (backgroundImage != null)
        {
            this.backgroundImage.enabled = (visibleIcons > 0);
        }
        if (backgroundObject != null)
        {
            this.SetObjectActive(this.backgroundObject, visibleIcons > 0);
        }
       
        // Columns are capped by maxGridColumn. With 4 visible icons, 1 extra and the default cap
        // of 6, the grid gets 5 columns; with 9 visible icons it gets 6.
        this.iconListRoot.constraintCount = Mathf.Min(visibleIcons + ExtraVisibleIcons, maxGridColumn);
    }

    /// <summary>
    /// A null parameter means the player has no value for this type, and the type is skipped.
    /// Otherwise modifiers are recalculated before CheckParamter reads the StaticModificator and
    /// DynamicModificator lists.
    /// </summary>
    private void HandleParameter(GlobalPlayer player, ParameterProvider.ParameterMappingType parameterType, bool asSecondPlayerRelations)
    {
        BaseParameter parameter = ParameterProvider.GetPlayerParameter(player, parameterType);
        if (parameter != null)
        {
            parameter.CalculateModificators();
            CheckParamter(parameter, asSecondPlayerRelations);
        }
    }
    //=================================================
    // Setting up icon for region or parameter 
    //=================================================
	private void CheckParamter(BaseParameter parameter, bool asSecondPlayerRelations = false)
    {
        GlobalPlayer currPlayer = GlobalManager.Instance.Player;
        GlobalPlayer secondPlayer = GlobalManager.Instance.camSelector.SelectedPlayer;
        UiIconBarModificator icon = null;

        //=================================================
        // Handle static modifiers
        //=================================================
        if (showBehaviuor != ParamterIconBar.ShowingBehaviour.ShowDynamicModificators && !asSecondPlayerRelations)
        {
			bool handleStaticModifier = !takeIngnoredStaticAsOnlyToShow;
			
            foreach (ParameterModifier currMod in parameter.StaticModificator)
            {
                // With the default flag, an id found in the list is skipped; with the flag set, an
                // id not found is skipped. An empty list skips nothing in either mode.
                if (this.staticModifiersToIgnore.Count > 0 && this.staticModifiersToIgnore.Contains(currMod.ModifierId) == handleStaticModifier)
                    continue;

                // Static icons are fetched without forcing activation. Their active state is
                // decided below from the result of HandleIconBarModificator and changed only when
                // it differs.
                icon = GetModIcon(false);
                
                bool isIconVisible = false;
                if (currMod.HandleIconBarModificator(icon))
                {
                    this.visibleIcons++;
                    icon.UpdateMe();
                    isIconVisible = true;
                }

                if (icon.gameObject.activeSelf != isIconVisible)
                {
                    icon.gameObject.SetActive(isIconVisible);
                }
            }
        }

        //=================================================
        // Handle dynamic modifiers
        //=================================================
        if (showBehaviuor != ParamterIconBar.ShowingBehaviour.ShowStaticModificators)
        {
            PlayerProvince currSelectedPlayerProvince = GlobalManager.Instance.camSelector.SelectedPlayerProvince;
			bool handleDynamicModifier = !takeIngnoredDynamicAsOnlyToShow;
			
            foreach (ParameterModifierDynamic currMod in parameter.DynamicModificator)
            {
                // Same list test as for static modifiers, switched by
                // takeIngnoredDynamicAsOnlyToShow.
                if (this.dynamicModifiersToIgnore.Count > 0 && this.dynamicModifiersToIgnore.Contains(currMod.ModifierId) == handleDynamicModifier)
                    continue;

                string parameterToModStringId = currMod.CurrEffect.ParameterToModify;
                // For relation parameters, mirrored copies of the relation-with-all effects are
                // dropped. Block relation effects are kept only when the modifier's owner is in
                // the same block as the selected player.
                if (parameter.PropertyMapping == ParameterProvider.ParameterMappingType.PLAYER_RELATION)
                {
                    if (parameterToModStringId == "RelationModifierWithAll" || parameterToModStringId == "RelationModifierWithAllToCountry")
                    {
                        if (currMod.IsOposideCopy)
                        {
                            continue;
                        }
                    }
                    if (parameterToModStringId == "AddBlockRelation" || parameterToModStringId == "AddBlockRelationInCountry" || parameterToModStringId == "AddSpyOperationBlockRelationInCountry")
                    {
                        if (secondPlayer.MemberOfBlock != currMod.Owner.MemberOfBlock)
                        {
                            continue;
                        }
                    }
                }

                // When a type filter is set, a modifier whose TargetId differs is dropped, except
                // for the "AddAttackModToCountry" and "AttackMod" effects, which pass whatever
                // their target.
                if (this.ShowOnlyModifierInThisType != null && this.ShowOnlyModifierInThisType != currMod.TargetId && parameterToModStringId != "AddAttackModToCountry" && parameterToModStringId != "AttackMod")
                    continue;

                // Dynamic icons are activated on fetch and then hidden if the modifier's value is
                // zero or FillIconBarModificator returns false. Either way the slot stays
                // consumed, because iconIndex has already advanced.
                icon = GetModIcon();
                if (currMod.CurrentValue != 0)
                {
                    if (currMod.FillIconBarModificator(icon, secondPlayer, currSelectedPlayerProvince))
                    {
                        visibleIcons++;
                        icon.UpdateMe();
                    }
                    else if (icon.gameObject.activeSelf)
                    {
                        icon.gameObject.SetActive(false);
                    }
                }
                else if (icon.gameObject) icon.gameObject.SetActive(false);
            }
        }

        //=================================================
        // Finishing
        //=================================================
        for (int i = this.iconIndex; i < this.icons.Count; i++)
        {
            // Slots from iconIndex onward were not claimed so far and are hidden. This runs after
            // every parameter, so a slot hidden here is activated again by GetModIcon, or by the
            // static branch, if a later parameter claims it.
            this.icons[i].DontHideTooltipOnDisable = true;
            if (this.icons[i].gameObject.activeSelf)
            {
                this.icons[i].gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Gets the Mod modifier icon from the list
    /// </summary>
    /// <param name="forceActive"></param>
    /// <returns></returns>
    private UiIconBarModificator GetModIcon(bool forceActive = true)
    {
        // get the Mod icon
        UiIconBarModificator icon = null;

        // if its a first time creating icon or got more than list then add new
        if (this.iconIndex > this.icons.Count - 1)
        {
            // iconIndex equals the pool size once every pooled icon is in use, so a new icon is
            // created and appended. For example, with 3 pooled icons and iconIndex 3, a fourth is
            // added.
            icon = AddIcon();
        }
        else
        {
            icon = this.icons[this.iconIndex];
        }

        // Advancing here means every call consumes a slot, even when the caller later hides the
        // icon.
        this.iconIndex++;

        // check active, activate if needed
        if(forceActive && !icon.gameObject.activeSelf)
        {
            icon.gameObject.SetActive(true);
        }

        // return the value
        return icon;
    }

    /// <summary>
    /// Calls SetActive only when the requested state differs from the current one.
    /// </summary>
    private void SetObjectActive(GameObject currentObject, bool setActive)
    {
        if (currentObject.activeSelf != setActive)
        {
            currentObject.SetActive(setActive);
        }
    }
    /// <summary>
    /// Instantiates the prefab under the grid root and resets its scale to 1, since SetParent keeps
    /// world scale by default. The icon is then appended to the pool and passed to the owning
    /// window's AddUiViews when a window was found.
    /// </summary>
    private UiIconBarModificator AddIcon()
    {
        // create the Mod icon
        UiIconBarModificator icon =
            Instantiate<UiIconBarModificator>(this.iconModifierPrefab);

        icon.transform.SetParent(this.iconListRoot.transform);
        icon.transform.localScale = Vector3.one;
        this.icons.Add(icon);

        if (this.ownWindow != null)
        {
            this.ownWindow.AddUiViews(icon);
        }

        return icon;
    }
}
