/*
 * Drives a peace negotiation dialog in two modes: the human drafting an offer to send, or the
 * human answering an offer the AI made. Each Show method stores the negotiation, sets the mode
 * flag and the button captions, refreshes the category highlights and opens the window. Each GUI
 * update then redraws the country panels, the war progress slider and the enabled state of both
 * buttons from that stored negotiation. The two action methods send the button presses to
 * different negotiation calls depending on the mode, then hide the window; whether the theatre
 * window was visible on opening is remembered so cancelling a draft can reopen it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Main window of negotiation
/// </summary>
public class UiPeaceNegotiationWindow : UiBaseWindow
{
    #region Categories and their members
    [SerializeField]
    private UiPeaceNegotiationCategory whitePeaceCategory;
    [SerializeField]
    private UiPeaceNegotiationCategory proposePeaceCategory;
    [SerializeField]
    private UiPeaceNegotiationCategory proposeSurrenderCategory;
    
    /// <summary>
    /// Filled in Awake with the three serialized categories in a fixed order, then used to hand
    /// each its parent window, to toggle selection highlights and to find the one category
    /// refreshed each frame.
    /// </summary>
    private List<UiPeaceNegotiationCategory> categories = new List<UiPeaceNegotiationCategory>();
    
    /// Property telling which category has beeing selected
    //  for propositions
    public PeaceNegotiation.PeacePropoposeCategory SelectCategoryType
    {
        get
        {
            // With no negotiation bound, as during Awake, the getter falls back to WhitePeace and
            // the setter does nothing, so the selected category lives only in the negotiation
            // object, never in the window.
            if (CurrPeace != null)
            {
                return CurrPeace.PeaceCategory;
            }
            else
            {
                return PeaceNegotiation.PeacePropoposeCategory.WhitePeace;
            }
        }
        set
        {
            if (CurrPeace!=null)
            {
                CurrPeace.SelectCategory(value);
            }
        }
    }
    #endregion

    #region leftpanel country context
    [SerializeField]
    private Text countryA;
    [SerializeField]
    private Image countryAFlag;
    [SerializeField]
    private Text countryAWarLoses;

    [SerializeField]
    private Text countryB;
    [SerializeField]
    private Image countryBFlag;
    [SerializeField]
    private Text countryBWarLoses;
    
    #endregion
    #region War progress slider
    [SerializeField]
    private Slider warProgress;
    [SerializeField]
    private Image warProgressImage;
    [SerializeField]
    private Text warProgressPoints;
    [SerializeField]
    private GameObject neededWarProgressElement;
    [SerializeField]
    private Text neededWarProgress;
    [SerializeField]
    private string acceptPeaceOfferKey = "PEACE_OFFER_ACCEPT";
    [SerializeField]
    private string refusePeaceOfferKey = "PEACE_OFFER_REFUSE";
    [SerializeField]
    private string demandPeaceOfferKey  = "PEACE_OFFER_DEMAND";
    [SerializeField]
    private string cancelPeaceOfferKey  = "PEACE_OFFER_CANCEL";
    [SerializeField]
    private Text acceptProposeButtonText;
    [SerializeField]
    private Text declineCancelButtonText;
    [SerializeField]
    private Transform waitingForOponentDecision;
    #endregion

    // Called when this window window first spawned
    public override void OnSpawn()
    {
        // Registers this instance on UnityUiRoot so other code reaches the window through that
        // property.
        UnityUiRoot.Instance.PeaceNegotiationWindow = this;
    }

    #region show hide managemet
    // called when window is about to be shown
    protected override void OnBeforeShowWindow()
    {
        // Recorded before the stacked background blend opens; CancelRefuseAction reads it to
        // decide whether to reopen the theatre view.
        theatreWindowsWasVisible = UnityUiRoot.Instance.RunningTheatreWindow.IsWindowVisible;
        UnityUiRoot.Instance.BackgroundBlend.ShowStacked();
    }

    // called when window is about to be hidden
    protected override void OnBeforeHideWindow()
    {
        UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
        // Cleared on hide so a later cancel never reopens the theatre from a stale value.
        theatreWindowsWasVisible = false;
    }
    #endregion
    #region initializaton and update functions
    protected override void Awake()
    {
        base.Awake();
        // inicjalizacja kategorii propozycji
        categories.Add (whitePeaceCategory);
        categories.Add (proposePeaceCategory);
        categories.Add(proposeSurrenderCategory);
        foreach (var item in categories)
        {
            item.ParentWindow = this;
        }
        // Runs before any negotiation is bound, so the setter and the Idle check are skipped and
        // the highlights follow the WhitePeace fallback. The cooldown text loaded next is a format
        // string whose placeholder is filled with the days left in UpdateState.
        SelectCategory(PeaceNegotiation.PeacePropoposeCategory.ProposePeace, false);
        peaceCooldownText = LanguageManager.Instance.GetValue("PEACE_TOOLTIP_COOLDOWN");
    }

    /// <summary>
    /// Showing peac negotiation window
    /// </summary>
    /// <param name="negotiation"></param>
    public void ShowPeaceNegotiationWindow(PeaceNegotiation negotiation)
    {
        this.currPeace = negotiation;
        // Set before SelectCategory, because SelectCategory ignores unforced calls in decision
        // mode.
        propositionToHumanPlayerMode = false;
        LanguageManager lm = LanguageManager.Instance;
        acceptProposeButtonText.text = lm.GetValue(demandPeaceOfferKey);
        declineCancelButtonText.text = lm.GetValue(cancelPeaceOfferKey);
        // Forced re-selection of the negotiation's own stored category skips clearing proposition
        // data, so a reopened draft keeps its contents and only the highlights are refreshed.
        SelectCategory(SelectCategoryType, true);
        Show();
    }

    /// <summary>
    /// Setup window for proposition when AI tried to call peace
    /// </summary>
    /// <param name="negotiation"></param>
    public void ShowPeacePropositionCretedByAIWindow(PeaceNegotiation negotiation)
    {
        this.currPeace = negotiation;
        // Decision mode: the buttons become accept and refuse, and unforced category clicks are
        // ignored, so the human cannot change the category of the AI's offer.
        propositionToHumanPlayerMode = true;
        LanguageManager lm = LanguageManager.Instance;
        acceptProposeButtonText.text = lm.GetValue(acceptPeaceOfferKey);
        declineCancelButtonText.text = lm.GetValue(refusePeaceOfferKey);
        SelectCategory(SelectCategoryType, true);
        Show();
    }

    public bool HummanPlayerTakingDecision
    {
        get { return propositionToHumanPlayerMode; }
    }

    #endregion
    #region negotiation reference

    /// <summary>
    /// Currently actived negotiation object
    /// </summary>
    public PeaceNegotiation CurrPeace 
    {
        get { return currPeace; }
    }

    //Reference for curently manipulating negotiation
    private PeaceNegotiation currPeace;
    #endregion
    #region actions
    /// <summary>
    /// Accept offer or send it to opponent
    /// </summary>
    public void ProposeAcceptAction()
    {
        // Drafting mode passes the offer to CheckPeacePropose; decision mode accepts the AI's
        // offer. The window hides in every case, even with no negotiation bound.
        if (CurrPeace != null)
        {
            if (!HummanPlayerTakingDecision)
            {
                CurrPeace.CheckPeacePropose();
            }else{
                currPeace.AcceptPeacePropose();
            }
        }
        HideWindow();
    }

    /// <summary>
    /// Cancel current actions - propositions or negotiations
    /// </summary>
    public void CancelRefuseAction()
    {
        
        if (CurrPeace != null)
        {
            if (!HummanPlayerTakingDecision)
            {
                CurrPeace.CancelPeacePropose();
            }else{
                currPeace.RefusePeacePropose();
            }
        } 
        // HideWindow triggers OnBeforeHideWindow, which clears the flag, so its value has to be
        // copied first.
        bool wasTheatreVisible = theatreWindowsWasVisible;
        HideWindow();
        if (CurrPeace!=null && CurrPeace.CurrWar!=null && CurrPeace.CurrWar.Theatre!=null)
        {
            UiRunningTheatreView view = UnityUiRoot.Instance.RunningTheatreWindow;
            // The theatre view reopens only after cancelling a human draft, and only if it was
            // visible when this window opened; refusing an AI offer leaves it closed.
            if (!HummanPlayerTakingDecision && wasTheatreVisible)
            {
                view.Show(CurrPeace.CurrWar.Theatre);
            }
        }
    }
    #endregion

    /// <summary>
    /// Select category and setup proper flags in UI
    /// </summary>
    /// <param name="category"></param>
    /// <param name="force"></param>
    public void SelectCategory(PeaceNegotiation.PeacePropoposeCategory category, bool force = false)
    {
        // Forced calls only set the category and refresh the highlights. Unforced calls while no
        // offer is pending (state Idle) also clear proposition data. Example: in drafting mode,
        // clicking the surrender category while Idle sets it on the negotiation, clears the
        // proposed items, sets it again and highlights only that category.
        if (!HummanPlayerTakingDecision || force)
        {
            SelectCategoryType = category;
            if (!force && CurrPeace!=null && CurrPeace.DecisionState == PeaceNegotiation.ProposeState.Idle)
            {
                // Clear propoosed elements
                CurrPeace.ClearPropositionData();
                // set new category
                CurrPeace.SelectCategory(SelectCategoryType);
            }

            // update category selection states
            foreach (var item in categories)
            {
                item.SetSelectState(item.CategoryType == SelectCategoryType);
            }
        }
    }

    //Text for peace cooldown days
    private string peaceCooldownText;
    /// <summary>
    /// Two decimals for war exhaustion, so 3.456 shows as 3.46.
    /// </summary>
    private string floatFormat = "F2";
    /// <summary>
    /// Cached from the selected category on each GUI update. Because UpdateState runs before that
    /// refresh, the button state uses the value from the previous update.
    /// </summary>
    private bool canProposeCurrCategory = true;

    /// <summary>
    /// GOod update 
    /// </summary>
    protected override void OnGuiUpdate()
    {
        // Nothing can be drawn until a Show method binds a negotiation.
        if (CurrPeace == null) return;

        UpdateState();
        // update local category
        foreach (var item in categories)
        {
            if (item.CategoryType == SelectCategoryType)
            {
                item.UpdateCategory(CurrPeace);
                // Only the selected category is refreshed; the loop stops at its first match.
                canProposeCurrCategory = item.CanBePropoused();
                break;
            }
        }
    }

    /// <summary>
    /// Update main window state propertioes
    /// </summary>
    private void UpdateState()
    {
        HandleWarProgressSlider();

        // Shown as a whole percent, so 37.6 becomes "38%".
        neededWarProgress.text = string.Format("{0}%", CurrPeace.NeededWarScoreToPeace.ToString("F0"));
        GlobalPlayer peaceProposer = CurrPeace.PlayerPeaceProposer;
        // When a player belongs to a block, the block leader's name, flag and exhaustion stand for
        // that side.
        peaceProposer = peaceProposer.MemberOfBlock == null ? peaceProposer : peaceProposer.MemberOfBlock.Leader;
        countryA.text = peaceProposer.Country.interialName;
        countryAFlag.sprite = peaceProposer.Country.flagSprite;
        countryAWarLoses.text = peaceProposer.WarExhaustion.ParameterValue.ToString(floatFormat);
        GlobalPlayer peaceOponent = CurrPeace.PlayerOponentProposer;
        peaceOponent = peaceOponent.MemberOfBlock == null ? peaceOponent : peaceOponent.MemberOfBlock.Leader;
        countryB.text = peaceOponent.Country.interialName;
        countryBFlag.sprite = peaceOponent.Country.flagSprite;
        countryBWarLoses.text = peaceOponent.WarExhaustion.ParameterValue.ToString(floatFormat);
        // Cleared on every update, so the tooltip text is present only while the cooldown branch
        // below applies.
        buttonTooltip.TooltipText = null;
        
        // Drafting mode with the negotiation not ready: accept is greyed and the tooltip shows the
        // days until it is ready. Decision mode with a category that cannot be proposed: accept is
        // greyed with no tooltip. Otherwise accept is enabled and white.
        if (!HummanPlayerTakingDecision && !currPeace.CanMakePropose())
        {
            propouseButton.enabled = false;
            propouseButton.targetGraphic.color = Color.grey;
            buttonTooltip.TooltipText = string.Format(peaceCooldownText, currPeace.DayToBeReady.ToString());
        }else if (HummanPlayerTakingDecision && !this.canProposeCurrCategory )
        {
            propouseButton.enabled = false;
            propouseButton.targetGraphic.color = Color.grey;
        }else{
            propouseButton.enabled = true;
            propouseButton.targetGraphic.color = Color.white;
        }

        // The cancel or refuse button is disabled only in decision mode, in two cases: when the
        // theatre requires a forced white peace, or when the human's progress in that theatre is
        // at or below -100.
        bool cantCanceAction = false;
        if (HummanPlayerTakingDecision)
        {
            // Specyficzne dla odczytu flagi dostepności propozycji do złożenia
            // jezeli przydziałsiła wojna i to ,,silniejszy gracz''
            War war = CurrPeace.CurrWar;
            if (war !=null && war.Theatre != null)
            {
                bool isForcePeaceActive = war.Theatre.IsForcedWhitePeaceRequired();
                if (!isForcePeaceActive)
                {
                    TheatreParticipator participator = war.Theatre.GetParticipator(HumanPlayer);
                    if (participator != null)
                    {
                        int theatreProgress = war.Theatre.GetProgressForParticipator(participator);
                        if (theatreProgress <= -100)
                        {
                            cantCanceAction = true;
                        }
                    }
                }else{
                    cantCanceAction = true;
                }
            }
        }
        if (cantCanceAction)
        {
            cancelButton.enabled = false;
            cancelButton.targetGraphic.color = Color.grey;
        }
        else
        {
            cancelButton.enabled = true;
            cancelButton.targetGraphic.color = Color.white;
        }
        // A drafted offer that is no longer Idle is waiting for an answer. The marker is shown and
        // accept is greyed, which overrides the state set above.
        if (!HummanPlayerTakingDecision && currPeace.DecisionState != PeaceNegotiation.ProposeState.Idle)
        {
            waitingForOponentDecision.gameObject.SetActive(true);
            propouseButton.enabled = false;
            propouseButton.targetGraphic.color = Color.grey;
        }
        else
        {
            waitingForOponentDecision.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Show % progress on war progress bar
    /// </summary>
    private void HandleWarProgressSlider()
    {
        // Maps war state from the range -threshold..+threshold onto a slider value of 0..1.
        // Example with a threshold of 100 and progress of -50: (-50+100)/200 = 0.25, the label
        // reads "-50%" and the colour is a quarter of the way from red to green.
        float progress = CurrPeace.CurrWar.GetWarState(CurrPeace.PlayerPeaceProposer);
        float warTheashold = TheatreOfWar.ScoreToWinTheatre;
        float sliderValue = (progress + warTheashold) / (warTheashold * 2);
        warProgress.value = sliderValue;
        warProgressPoints.text = string.Format("{0}%", progress.ToString("F0"));
        warProgressImage.color = Color.Lerp(Color.red, Color.green, sliderValue);
    }

    [SerializeField]
    private Button propouseButton;
    [SerializeField]
    private Button cancelButton;
    [SerializeField]
    private UiViewWithTooltip buttonTooltip;

    /// <summary>
    /// flags on whitch mode we are 
    /// It is true when opponent proposed peace negotiation
    /// if flag is false player play peace on ofer
    /// </summary>
    private bool propositionToHumanPlayerMode;
    /// <summary>
    /// Set when the window is shown and cleared when it is hidden.
    /// </summary>
    private bool theatreWindowsWasVisible;
}
