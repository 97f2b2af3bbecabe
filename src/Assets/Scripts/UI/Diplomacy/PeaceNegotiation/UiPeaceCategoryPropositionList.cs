/*
 * Lists the war's peace propositions for one negotiation category and, for province release or
 * acquisition, runs a province picker on the map. UpdateCategory grows a pool of proposition views
 * to match the war's list and counts how many are active, which CanBePropoused reads.
 * SelectProposition stores the chosen proposition on the negotiation. For province types it also
 * saves the current map context, subscribes one camera selection handler and opens the province
 * menu while the negotiation window is hidden. The menu later calls SelectProvincAccept or
 * SelectProvincCancel, which restore the saved context and unsubscribe the handler that matches
 * CurrSelectProvinceType.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiPeaceCategoryPropositionList : UiPeaceNegotiationCategory
{
    /// <summary>
    /// Key of the side-menu element that TeleportToElement moves to when the province list is
    /// opened.
    /// </summary>
    private const string PROVINCE_LIST_TELEPORT = "provinces";

    /// <summary>
    /// Tells which province handler is subscribed to the camera, and CloseProvinceSelection reads
    /// it to unsubscribe the matching one; None means no pick is in progress.
    /// </summary>
    public enum SelectProvinceType
    {
        None,
        Acquire,
        Liberation
    }

    [SerializeField]
    private GameObject propositionRoot = null;
    [SerializeField]
    private UiPeacePropositionView propositionPrefab = null;

    /// <summary>
    /// Map context that was showing before province selection started; CloseProvinceSelection
    /// restores it.
    /// </summary>
    private MapContextView.ContexView mapContex;
    
    private SelectProvinceType currSelectProvinceType;
    /// <summary>
    /// Number of propositions active in this category, as counted by the last UpdateCategory;
    /// CanBePropoused needs at least one.
    /// </summary>
    private int activePropostionNr = 0;

    /// <summary>
    /// Pool of views that only grows; slots beyond the current proposition count are hidden, not
    /// destroyed.
    /// </summary>
    private List<UiPeacePropositionView> propositionSlots = new List<UiPeacePropositionView>();

    public SelectProvinceType CurrSelectProvinceType
    {
        get
        {
            return currSelectProvinceType;
        }

        set
        {
            currSelectProvinceType = value;
        }
    }

    /// <summary>
    /// Proposition whose provinces are being picked; the selection handlers toggle provinces into
    /// it and skip the toggle while it is null.
    /// </summary>
    public ProposeOfPeace CurrPeaceProposition { get; set; }

    public bool ChooseProvinceModeActive
    {
        get
        {
            return CurrSelectProvinceType != SelectProvinceType.None;
        }
    }

    public override bool CanBePropoused()
    {
        return activePropostionNr > 0;
    }

    /// <summary>
    /// Slot i shows proposition i of the war's list. For example, 3 pooled slots and 5 propositions
    /// instantiate 2 new views, and if there are later only 2 propositions, slots 2 to 4 are
    /// hidden. An active proposition is counted toward activePropostionNr even when
    /// CanSelectProposition hides its slot.
    /// </summary>
    public override void UpdateCategory(PeaceNegotiation negotiation)
    {
        base.UpdateCategory(negotiation);

        List<ProposeOfPeace> activePropositions = GlobalManager.Instance.war.proposesOfPeace;

		if (propositionSlots.Count < activePropositions.Count)
		{
			int missingSlots = activePropositions.Count - propositionSlots.Count;
			for (int i = 0; i < missingSlots; i++)
			{
				UiPeacePropositionView newProp = Instantiate(propositionPrefab);
				newProp.transform.SetParent(propositionRoot.transform);
				// Scale is reset after reparenting so the view keeps its prefab size under the
				// root.
				newProp.transform.localScale = Vector3.one;
				// ParentList lets the view call back into this list.
				newProp.ParentList = this;
				propositionSlots.Add(newProp);
			}
		}

        // The count is rebuilt from zero on each update so it reflects only the current
        // propositions.
        activePropostionNr = 0;

		for (int i = 0; i < propositionSlots.Count; i++)
        {
            UiPeacePropositionView propSlot = propositionSlots[i];
            if (i < activePropositions.Count)
            {
                ProposeOfPeace prop = activePropositions[i];
                bool isActive = CurrPeace.PropositionActive(prop, categoryType);

                propSlot.UpdateProposition(prop, negotiation, isActive);

                bool canSlectProp = CurrPeace.CanSelectProposition(prop, CategoryType);
                propSlot.gameObject.SetActive(canSlectProp);

                if (isActive)
                {
                    activePropostionNr++;
                }
            }
            else
            {
                propSlot.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Nothing changes while a human player is taking a decision or the negotiation is not idle.
    /// Otherwise the proposition is stored for this category first, so province picking works on a
    /// proposition that is already set.
    /// </summary>
    public void SelectProposition(UiPeacePropositionView propSlot, ProposeOfPeace proposition)
    {   
        if (!ParentWindow.HummanPlayerTakingDecision &&
            CurrPeace != null &&
            CurrPeace.DecisionState == PeaceNegotiation.ProposeState.Idle && 
            proposition != null)
        {
            CurrPeace.SetProposition(proposition, categoryType);


            HandleProvinceSelection(proposition);   
        }
    }

    private void HandleProvinceSelection(ProposeOfPeace proposition)
    {
        // Only release and acquire propositions need provinces picked on the map; any other type
        // leaves all state unchanged.
        if (proposition.type == ProposeOfPeace.ProposeType.ReleaseProvince || proposition.type == ProposeOfPeace.ProposeType.AccuireProvince)
        {
            CameraController camContra = GlobalManager.Instance.camSelector;
            MapContextView mapContexView = GlobalManager.Instance.WorldData.MapContextView;

            // The war and the proposition are stored before any handler is subscribed, because the
            // handlers read CurrPeaceProposition when toggling provinces.
            mapContexView.WarForProvinceAccquire = CurrPeace.CurrWar;
            CurrPeaceProposition = proposition;

            // The context is saved before SetContext below replaces it, so closing the picker can
            // return to it.
            mapContex = mapContexView.CurrentContex;

            // Under ProposePeace the camera selects the opponent's capital; otherwise it selects
            // the proposer's.
            GlobalPlayer player = (CurrPeace.PeaceCategory == PeaceNegotiation.PeacePropoposeCategory.ProposePeace) ? CurrPeace.PlayerOponentProposer : CurrPeace.PlayerPeaceProposer;

            camContra.SelectProvince(player.CapialProvince);

            UnityUiRoot.Instance.SideMenuProvincesList.SetProvincesListVisible(true);
            ImSideMenu.Instance.TeleportToElement(PROVINCE_LIST_TELEPORT);

            if (proposition.type == ProposeOfPeace.ProposeType.ReleaseProvince)
            {
                mapContexView.SetContext(MapContextView.ContexView.LIBERATE_NEGOTIATIONS);
                CurrSelectProvinceType = SelectProvinceType.Liberation;
                // The handler stays attached until CloseProvinceSelection removes it, so every
                // province selection in between toggles a province.
                camContra.OnSelectProvince += SelectProvinceToLiberate;
            }
            else if (proposition.type == ProposeOfPeace.ProposeType.AccuireProvince)
            {
                mapContexView.SetContext(MapContextView.ContexView.ACCQUIRE);
                CurrSelectProvinceType = SelectProvinceType.Acquire;
                camContra.OnSelectProvince += SelectProvinceToAcquire;
            }

            mapContexView.DrawContext();
            mapContexView.UpdateIconsOnMap(true);

            // The menu is opened only after the handler is subscribed, because it may fire
            // OnSelectProvince itself when the opponent owns only its capital.
            UnityUiRoot.Instance.PeaceNegotiationProvinceMenu.ShowProvinceMenu(this);
            parentWindow.TemporaryHide();
        }
    }

    /// <summary>
    /// Accept and cancel close the picker in the same way; undoing picks on cancel is done by the
    /// province menu before it calls here.
    /// </summary>
    public void SelectProvincAccept()
    {
        CloseProvinceSelection();
        parentWindow.TemporaryShow();
    }

    public void SelectProvincCancel()
    {
        CloseProvinceSelection();
        parentWindow.TemporaryShow();
    }

    private void CloseProvinceSelection()
    {
        MapContextView mapContexView = GlobalManager.Instance.WorldData.MapContextView;
        CameraController camSelector = GlobalManager.Instance.camSelector;

        // Unsubscribing depends on CurrSelectProvinceType, so it must happen before the type is
        // reset to None.
        mapContexView.SetContext(mapContex);
        if (CurrSelectProvinceType == SelectProvinceType.Acquire)
        {            
            camSelector.OnSelectProvince -= SelectProvinceToAcquire;     
        }
        else if (CurrSelectProvinceType == SelectProvinceType.Liberation)
        {
            camSelector.OnSelectProvince -= SelectProvinceToLiberate;
        }        
        CurrSelectProvinceType = SelectProvinceType.None;       
    }

    /// <summary>
    /// Under ProposeSurrender the proposer and opponent roles swap. A null province only redraws
    /// the map. Otherwise the province is toggled only if the negotiation allows it for the
    /// opponent and the province's owner in liberation mode, and it is not already selected in the
    /// other mode; the map is redrawn either way.
    /// </summary>
    public void SelectProvinceToLiberate(ProvinceOnMap provinceToLiberate, bool context)
    {
        PlayerProvince province = null;

        MapContextView mapContex = GlobalManager.Instance.WorldData.MapContextView;
        GlobalPlayer player = GlobalManager.Instance.Player;

        GlobalPlayer proposer = CurrPeace.PlayerPeaceProposer;
        GlobalPlayer oponent = CurrPeace.PlayerOponentProposer;

        War war = CurrPeace.CurrWar;

        if (CurrPeace.PeaceCategory == PeaceNegotiation.PeacePropoposeCategory.ProposeSurrender)
        {
            proposer = CurrPeace.PlayerOponentProposer;
            oponent = CurrPeace.PlayerPeaceProposer;
        }

        if (provinceToLiberate == null)
        {
            mapContex.DrawContext();
            return;
        }
            
        province = provinceToLiberate.PlayerProv;

        bool nextStep = CurrPeace.CanProvinceBeSelectedInNegotiations(province, oponent, province.Owner, true);

        if (nextStep)
        {
            nextStep = !CurrPeace.IsProvinceSelectedInAnotherMode(province, true);
        }

        if (nextStep)
        {
            if (CurrPeaceProposition != null)
            {
                CurrPeace.ToggleProvinceToLiberate(province, CurrPeaceProposition);
            }
        }

        mapContex.DrawContext();
    }

    /// <summary>
    /// Follows the same steps as SelectProvinceToLiberate, but checks against the proposer instead
    /// of the owner and passes false as the mode flag, toggling the province through
    /// ToggleProvinceToAcquire.
    /// </summary>
    public void SelectProvinceToAcquire(ProvinceOnMap province, bool context)
    {
        PlayerProvince prov = null;

        MapContextView mapContex = GlobalManager.Instance.WorldData.MapContextView;
        GlobalPlayer player = GlobalManager.Instance.Player;

        War war = CurrPeace.CurrWar;

        GlobalPlayer proposer = CurrPeace.PlayerPeaceProposer;
        GlobalPlayer oponent = CurrPeace.PlayerOponentProposer;

        if (CurrPeace.PeaceCategory == PeaceNegotiation.PeacePropoposeCategory.ProposeSurrender)
        {
            proposer = CurrPeace.PlayerOponentProposer;
            oponent = CurrPeace.PlayerPeaceProposer;
        }

        prov = province.PlayerProv;

        bool nextStep = CurrPeace.CanProvinceBeSelectedInNegotiations(prov, oponent, proposer, false);
        if (nextStep)
        {
            nextStep = !CurrPeace.IsProvinceSelectedInAnotherMode(prov, false);
        }

        if (nextStep)
        {
            if (CurrPeaceProposition != null)
            {
                CurrPeace.ToggleProvinceToAcquire(prov, CurrPeaceProposition);
            }
        }

        mapContex.DrawContext();
    }
}
