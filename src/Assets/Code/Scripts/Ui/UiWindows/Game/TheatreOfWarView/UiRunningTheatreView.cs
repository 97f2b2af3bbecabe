/*
 * Shows one running theatre of war: each side's name and flag, a progress bar, an operation slot
 * per side, two army panels, the peace and nuclear buttons, and an optional terrorism countdown.
 * Show selects a theatre, and ShowTheatreWindow binds it to the army views and sets up the
 * buttons. After that, every OnGuiUpdate call refreshes all parts and hides the window when a side
 * is gone or the theatre has ended. ActionAviable (not locked and the operations picker closed)
 * gates closing, the nuclear and diplomacy actions, and starting operations. OnSpawn must run
 * before the handlers, because it caches the buttons, tooltips and localized texts they use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiRunningTheatreView : UiBaseWindow
{
    #region SerializedVariable

    [SerializeField] private Text windowMainTitle;
    [Space]
    [SerializeField] private Text attackCountryName;
    [SerializeField] private Image attackCountryFlag;

    [Space]
    [SerializeField] private Text defendCountryName;
    [SerializeField] private Image defendCountryFlag;

    [Space]
    [SerializeField] private Slider theatreProgress;
    [SerializeField] private Text theatreProgressText;
    [SerializeField] private Image attackProgressFlag;
    [SerializeField] private Image defendProgressFlag;

    [Space]
    [SerializeField] private GameObject nukeAttackButton;

    [Space]
    [SerializeField] private GameObject peacePropouseButton;
    [SerializeField] private GameObject peacePropouseWaiting;
    [SerializeField] private UiViewWithTooltip peacePopouseTooltip;
    [SerializeField] private Image peacePropouseButtonImg;

    [Space]
    [SerializeField] private UiAvailableOperationView operationsView;
    /// <summary>
    /// Horizontal local offset for the operations picker, applied only in tutorial scenarios; in
    /// other scenarios Show places the picker at the origin.
    /// </summary>
    [SerializeField] private float operationViewXOffset;

    [Space]
    [SerializeField] private UiRunningOperationView leftPlayerOperation;
    [SerializeField] private GameObject leftOperationBackground;
    [SerializeField] private GameObject leftOperationBackgroundAssign;

    [Space]
    [SerializeField] private UiRunningOperationView rightPlayerOperation;
    [SerializeField] private GameObject rightOperationBackground;
    [SerializeField] private GameObject rightOperationBackgroundAssign;

    [Space]
    [SerializeField] private Button leftOperationSlotButton;
    [SerializeField] private Button rightOperationSlotButton;

    [Space]
    [SerializeField] private UiTheatreArmyView leftSideArmy;
    [SerializeField] private UiTheatreArmyView rightSideArmy;

    /// <summary>
    /// Replaced by ShowTheatreWindow whenever a theatre is shown; every refresh and click handler
    /// reads the theatre from here.
    /// </summary>
    [SerializeField] private TheatreOfWar curTheatre;
    [SerializeField] private GameObject humanAiToggle;

    /// <summary>
    /// Localization keys resolved once in OnSpawn. The cooldown text is used as a format string,
    /// with the remaining cooldown as its first argument.
    /// </summary>
    [SerializeField] private string nukeAttackKey = "NUCLEAR_MANAGEMENT";
    [SerializeField] private string nukeAttackCooldownKey = "NUCLEAR_MANAGEMENT_COOLDOWN";
    [SerializeField] private string nukeAttackInProgressKey = "NUCLEAR_MANAGEMENT_IN_PROGRESS";
    [SerializeField] private string windowTitleKey = "WAR";

    /// <summary>
    /// The slider is activated only for terror wars that have a terrorism preparation, and its
    /// value is filled in OnGuiUpdate.
    /// </summary>
    [Header("Terrorism Time settings")]
    [SerializeField] Slider terrorismTimeSlider;
    [SerializeField] Text terrorismTimeText;

    #endregion

    #region Variables

    /// <summary>
    /// Cached in OnSpawn from the serialized peace image and nuclear button objects, so they are
    /// null until OnSpawn has run.
    /// </summary>
    private Button peaceButton;

    private Button nuclearAttackButton;
    private UiViewWithTooltip nuclearAttackTooltip;
    private string nukeAttackText;
    private string nukeAttackCooldownText;
    private string nukeAttackInProgressText;

    private bool isLocked;
    private string peaceText;
    private string peaceCooldownText;

    #endregion

    #region Properties

    /// <summary>
    /// Setting the lock passes it on to both army panels. Locking also closes their add/recall unit
    /// sliders; unlocking leaves the sliders as they are.
    /// </summary>
    public bool IsLocked
    {
        get { return isLocked; }
        set
        {
            isLocked = value;
            this.leftSideArmy.IsLocked = value;
            this.rightSideArmy.IsLocked = value;

            if (isLocked == true)
            {
                this.leftSideArmy.CloseAddRecallUnitsSlider();
                this.rightSideArmy.CloseAddRecallUnitsSlider();
            }
        }
    }

    /// <summary>
    /// User actions are allowed only while the window is unlocked and the available-operations
    /// picker is not visible.
    /// </summary>
    public bool ActionAviable { get { return IsLocked == false && OperationsView.IsVisble == false; } }
    public TheatreOfWar CurTheatre { get { return this.curTheatre; } }
    protected UiAvailableOperationView OperationsView { get { return this.operationsView; } }
    protected WarManager CurrentWarManager { get { return GlobalManager.Instance.war; } }
    protected bool StartOperationInDebug { get { return this.CurrentWarManager.debugWarMode; } }
    /// <summary>
    /// Added as a component in OnSpawn; ShowDiplomacyWindow does nothing unless its CheckIfActive
    /// returns true.
    /// </summary>
    protected UiContextLockedButton ContextLocker { get; private set; }

    #endregion

    #region MonoBehaviourCallbacks

    /// <summary>
    /// Registers this window with the UI root and gives both running-operation views the
    /// slider-closing callback, so they can close the army sliders themselves.
    /// </summary>
    public override void OnSpawn()
    {
        UnityUiRoot.Instance.RunningTheatreWindow = this;
        this.leftPlayerOperation.Setup();
        this.leftPlayerOperation.CloseSliderWindowAction = CloseSliderAction;
        this.rightPlayerOperation.Setup();
        this.rightPlayerOperation.CloseSliderWindowAction = CloseSliderAction;
        IsLocked = false;
        ContextLocker = this.gameObject.AddComponent<UiContextLockedButton>();
        peaceText = LanguageManager.Instance.GetValue("PEACE_TOOLTIP");
        peaceCooldownText = LanguageManager.Instance.GetValue("PEACE_TOOLTIP_COOLDOWN");
        peaceButton = peacePropouseButtonImg.GetComponent<Button>();
        nuclearAttackButton = nukeAttackButton.GetComponent<Button>();
        nuclearAttackTooltip = nukeAttackButton.GetComponent<UiViewWithTooltip>();
        nukeAttackText = LanguageManager.Instance.GetValue(nukeAttackKey);
        nukeAttackCooldownText = LanguageManager.Instance.GetValue(nukeAttackCooldownKey);
        nukeAttackInProgressText = LanguageManager.Instance.GetValue(nukeAttackInProgressKey);

        OperationsView.ParentWindow = this;
    }

    /// <summary>
    /// Fills one side's name and two flags; secontFlag is the small flag on the progress bar. It
    /// returns false, after hiding the window, when the player is null or NoneExist. A block member
    /// is shown as its block leader.
    /// </summary>
    private bool SetupPlayer(GlobalPlayer player, Text countryName, Image countryFlag, Image secontFlag)
    {
        if (player == null || player.NoneExist)
        {
            HideWindow();
            return false;
        }

        if (player.MemberOfBlock != null && player.MemberOfBlock.Leader != null)
        {
            player = player.MemberOfBlock.Leader;
        }

        // Temporary non-riot players in a war with active terrorism are labelled from the
        // terrorist name key, formatted with the name of their first province. Both flags get the
        // terrorist icon, and this reads Provinces[0], so the player needs at least one province.
        if (player.IsTemporaryPlayer && player.IsRiotPlayer == false)
        {
            TerrorismManager.TerrorismPreparation terrorism = this.CurTheatre.War.CurrentTerrorism;
            if (terrorism != null && terrorism.CurrentTerrorismManager != null)
            {
                TerrorismManager manager = terrorism.CurrentTerrorismManager;
                string key = manager.TerroristNameKey;
                countryName.text = string.Format(LanguageManager.Instance.GetValue(key), player.Provinces[0].Prov.interialName);
                countryFlag.sprite = manager.terroristFightIconSprite;
                secontFlag.sprite = manager.terroristFightIconSprite;
                return true;
            }
        }

        countryName.text = player.Country.interialName;
        countryFlag.sprite = player.Country.flagSprite;
        secontFlag.sprite = player.Country.flagSprite;
        return true;
    }

    /// <summary>
    /// The order matters. Both sides are validated and labelled before anything else; if one is
    /// missing, the method returns early and nothing else is updated.
    /// </summary>
    protected override void OnGuiUpdate()
    {
        if (CurTheatre == null || curTheatre.LeftSidePlayer.Player == null || curTheatre.RightSidePlayer.Player == null)
        {
            HideWindow();
            return;
        }

        if (SetupPlayer(curTheatre.LeftSidePlayer.Player, attackCountryName, attackCountryFlag, attackProgressFlag) == false)
        {
            HideWindow();
            return;
        }

        if (SetupPlayer(curTheatre.RightSidePlayer.Player, defendCountryName, defendCountryFlag, defendProgressFlag) == false)
        {
            HideWindow();
            return;
        }

        CurTheatre.UpdateRiotSupportCost();

        float progressFloat = this.curTheatre.UnitProgress;
        theatreProgress.value = progressFloat;
        // Maps unit progress to a signed percentage, with 0.5 as balanced. For example, 0.75 gives
        // 0.75*200-100 = 50 and shows "50%"; 0.25 shows "-50%"; 0.5 shows "0%".
        theatreProgressText.text = String.Format("{0}%", (progressFloat * 200 - 100).ToString("F0"));

        UpdateOperations();

        // Runs after the operation views are refreshed and may hide the window once the theatre is
        // ended or finished.
        HandleFinishedTheatre(this.curTheatre);

        leftSideArmy.UpdateRiotButton();
        rightSideArmy.UpdateRiotButton();

        // The human/AI toggle appears only in the player's wars, and only when at least one AI
        // controller exists.
        humanAiToggle.SetActive(this.CurTheatre.War.IsPlayerWar && HumanPlayer.AiControllersList.Count > 0);
        this.HandlePeaceButton();
        this.HandleIsNukeAviable();

        // PreparationProgress is treated as a percentage. The remaining percentage divided by the
        // per-step increment gives the steps left. For example, progress 40 with increment 5 sets
        // the slider to 0.4 and the text to Round(60/5) = "12".
        TerrorismManager.TerrorismPreparation terrorism = this.CurTheatre.War.CurrentTerrorism;
        if (terrorism != null && terrorism.CurrentTerrorismManager != null)
        {
            float preparationProgress = terrorism.PreparationProgress;
            float terrorismProgressPercentIteration = terrorism.CurrentTerrorismManager.PercentIteration;
            float reachProgress = 100 - preparationProgress;
            preparationProgress /= 100f;
            int timeToEnd = Mathf.RoundToInt(reachProgress / terrorismProgressPercentIteration);
            terrorismTimeSlider.value = preparationProgress;
            terrorismTimeText.text = timeToEnd.ToString();
        }

        // Cleared at the end of each refresh, so Show can open or switch theatres at most once
        // between two refreshes.
        this.alreadySendToShow = false;
    }

    private bool alreadySendToShow;

    /// <summary>
    /// A null theatre is ignored. The window is (re)opened only when it is hidden or showing a
    /// different theatre. The picker position is set on every call, even when nothing is opened.
    /// </summary>
    public void Show(TheatreOfWar warTheatre)
    {
        if (warTheatre != null && this.alreadySendToShow == false)
        {
            if (this.IsWindowVisible == false || warTheatre != curTheatre)
            {
                this.ShowTheatreWindow(warTheatre);
                this.alreadySendToShow = true;
            }
        }

        if (GlobalManager.Instance.Scenario.isTutorial)
        {
            OperationsView.transform.localPosition = new Vector3(operationViewXOffset, 0, 0);
        }
        else
        {
            OperationsView.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Does nothing unless both sides have a player. The peace button is shown only in wars that
    /// are neither internal nor terror wars. In those wars, the local player must also be either
    /// outside any block or the block's leader. The base Show() is called last, after the theatre
    /// is bound.
    /// </summary>
    private void ShowTheatreWindow(TheatreOfWar warTheatre)
    {
        if (warTheatre != null && warTheatre.LeftSidePlayer.Player != null && warTheatre.RightSidePlayer.Player != null)
        {
            curTheatre = warTheatre;
            leftSideArmy.CurTheatre = warTheatre;
            rightSideArmy.CurTheatre = warTheatre;
            bool isStandardWar = warTheatre.War.IsInternalWar == false && warTheatre.War.IsTerrorWar == false;

            if (isStandardWar)
            {
                GlobalPlayer player = GlobalManager.Instance.Player;
                isStandardWar = player.MemberOfBlock == null || player.MemberOfBlock.Leader == player;
            }

            peacePropouseButton.SetActive(isStandardWar);
            windowMainTitle.text = LanguageManager.Instance.GetValue(this.windowTitleKey);

            this.HandleIsNukeAviable();

            bool showTerrorTime = warTheatre.War.IsTerrorWar && warTheatre.War.CurrentTerrorism != null;
            terrorismTimeSlider.gameObject.SetActive(showTerrorTime);

            Show();
        }
    }

    /// <summary>
    /// Opens the nuclear window only when actions are allowed.
    /// </summary>
    public void ShowNuclearWindow()
    {
        if (ActionAviable)
        {
            UnityUiRoot.Instance.NuclearWindow.Show();
        }
    }

    /// <summary>
    /// Centers the camera on the left player's capital. MoveCameraToPlayer skips this when the
    /// camera controller or province is null.
    /// </summary>
    public void ClickLeftFlag()
    {
        if (curTheatre != null)
        {
            ProvinceOnMap provinceToFocus = curTheatre.LeftSidePlayer.Player.CapialProvince;
            MoveCameraToPlayer(provinceToFocus);
        }
    }

    public void ClickRightFlag()
    {
        if (curTheatre != null)
        {
            ProvinceOnMap provinceToFocus = curTheatre.RightSidePlayer.Player.CapialProvince;
            MoveCameraToPlayer(provinceToFocus);
        }
    }

    /// <summary>
    /// Selects the province first and then targets the camera at its position.
    /// </summary>
    private void MoveCameraToPlayer(ProvinceOnMap province)
    {
        CameraController cameraController = GlobalManager.Instance.camSelector;

        if (cameraController != null && province != null)
        {
            cameraController.SelectProvince(province);
            cameraController.SetTarget(province.Pos);
        }
    }

    /// <summary>
    /// Adds one tooltip line per modifier: the localized unit name followed by its offensive value.
    /// Positive values get an explicit plus, so 3 becomes "+3", -2 stays "-2" and 0 stays "0".
    /// </summary>
    private void AddModifiers(UiOperationModificator tooltips, System.Collections.Generic.List<Terrain.UnitBattleModifier> modifiers)
    {
        LanguageManager lm = LanguageManager.Instance;

        foreach (Terrain.UnitBattleModifier mod in modifiers)
        {
            int val = mod.offensive;
            string valText = val > 0 ? "+" + val.ToString() : val.ToString();
            tooltips.AddLine(string.Format("{0} {1}", lm.GetValue(mod.unitID), valText), null);
        }
    }

    /// <summary>
    /// Always judges the nuclear option from the left side's player, or that player's block leader.
    /// The button is shown only when that leader is human, has an active nuclear potential, and the
    /// war is neither internal nor a terror war. It is white when an attack is available. Otherwise
    /// it is gray, with the in-progress tooltip while a preparation exists, or else the cooldown
    /// tooltip.
    /// </summary>
    private void HandleIsNukeAviable()
    {
        GlobalPlayer leftPlayer = CurTheatre.LeftSidePlayer.Player;
        GlobalPlayer leader = leftPlayer.MemberOfBlock != null ? leftPlayer.MemberOfBlock.Leader : leftPlayer;
        PlayerNuclearPotential nuclearPotential = leader.NuclearPotential;

        if (leader.IsHumanPlayer && nuclearPotential.IsNuclearPotentialActive && this.curTheatre.War.IsInternalWar == false && this.curTheatre.War.IsTerrorWar == false)
        {
            this.nukeAttackButton.gameObject.SetActive(true);
            bool isAttackAvailable = nuclearPotential.IsNuclearAttackAvailableToUse();

            if (isAttackAvailable)
            {
                this.nuclearAttackButton.targetGraphic.color = Color.white;
                this.nuclearAttackTooltip.TooltipText = nukeAttackText;
            }
            else
            {
                int currCooldown = nuclearPotential.CurrentAttackCooldown;

                this.nuclearAttackButton.targetGraphic.color = Color.gray;
                if (nuclearPotential.CurrentNuclearAttackPreparation == null)
                {
                    this.nuclearAttackTooltip.TooltipText = String.Format(nukeAttackCooldownText, currCooldown);
                }
                else
                {
                    this.nuclearAttackTooltip.TooltipText = nukeAttackInProgressText;
                }
            }
        }
        else
            this.nukeAttackButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike ShowTheatreWindow, this check also requires a player war. If either negotiation
    /// object is null, the button is left in its current state.
    /// </summary>
    private void HandlePeaceButton()
    {
        bool isStandardWar = this.CurTheatre.War.IsInternalWar == false && this.CurTheatre.War.IsTerrorWar == false
                                && this.CurTheatre.War.IsPlayerWar == true;

        if (isStandardWar)
        {
            PeaceNegotiation attackerNegotation = this.CurTheatre.War.PeaceNegotiationAttacker;
            PeaceNegotiation defenderNegotation = this.CurTheatre.War.PeaceNegotiationDefender;
            Timer timer = GlobalManager.Instance.timer;

            if (attackerNegotation != null && defenderNegotation != null)
            {
                this.peaceButton.gameObject.SetActive(true);
                // The button is usable only when both sides can propose and both are idle.
                // Otherwise the tooltip shows the longer wait; for example, attacker 3 days and
                // defender 7 days displays 7.
                if (attackerNegotation.CanMakePropose() && attackerNegotation.DecisionState == PeaceNegotiation.ProposeState.Idle
                    && defenderNegotation.CanMakePropose() && defenderNegotation.DecisionState == PeaceNegotiation.ProposeState.Idle)
                {
                    this.peaceButton.interactable = true;
                    this.peacePropouseWaiting.SetActive(false);
                    this.peacePopouseTooltip.TooltipText = this.peaceText;
                }
                else
                {
                    int remainingTime = Mathf.Max(attackerNegotation.DayToBeReady, defenderNegotation.DayToBeReady);
                    this.peaceButton.interactable = false;
                    this.peacePropouseWaiting.SetActive(true);
                    this.peacePopouseTooltip.TooltipText = String.Format(peaceCooldownText, remainingTime.ToString());
                }
            }
        }
        else
        {
            this.peaceButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The close button respects ActionAviable, while EndTheatre below always hides the window.
    /// </summary>
    public void CloseWindow()
    {
        if (ActionAviable)
        {
            HideWindow();
        }
    }

    public void EndTheatre()
    {
        HideWindow();
    }

    /// <summary>
    /// Only the attacker-side negotiation is checked before the local player asks the war manager
    /// to end the war.
    /// </summary>
    public void ShowDiplomacyWindow()
    {
        if (ContextLocker.CheckIfActive() == false || ActionAviable == false)
            return;

        PeaceNegotiation currPeaceNegotiation = this.CurTheatre.War.PeaceNegotiationAttacker;
        if (currPeaceNegotiation != null && currPeaceNegotiation.CanMakePropose() == true && currPeaceNegotiation.DecisionState == PeaceNegotiation.ProposeState.Idle)
        {
            GlobalPlayer player = GlobalManager.Instance.Player;
            GlobalManager.Instance.war.TryEndWar(this.CurTheatre.War, player);
        }
    }

    /// <summary>
    /// Unlocks the window and switches to the war ambient sound, with zoom scaling turned off.
    /// </summary>
    protected override void OnBeforeShowWindow()
    {
        IsLocked = false;
        SoundsManager soundManager = GlobalManager.Instance.SoundManager;
        if (soundManager != null)
        {
            soundManager.ScaleAmbitenByZoom = false;
            soundManager.PlayAmbitentSound(soundManager.WarTheatreAmbientSound, true);
        }
    }

    /// <summary>
    /// Resets the lock and the army sliders, closes the picker if it is open, and restores the
    /// normal ambient sound with zoom scaling. It also clears both operation views'
    /// PrevOperationWasStarted flags.
    /// </summary>
    protected override void OnBeforeHideWindow()
    {
        IsLocked = false;
        HideSlider(this.leftSideArmy);
        HideSlider(this.rightSideArmy);
        if (OperationsView.IsVisble)
        {
            OperationsView.CloseMe();
        }

        SoundsManager soundManager = GlobalManager.Instance.SoundManager;
        if (soundManager != null)
        {
            soundManager.ScaleAmbitenByZoom = true;
            soundManager.PlayAmbitentSound(soundManager.NormalAmbientSound, true);
        }
        this.leftPlayerOperation.PrevOperationWasStarted = false;
        this.rightPlayerOperation.PrevOperationWasStarted = false;
    }

    /// <summary>
    /// Needs a current theatre. The operation is started only for a side the local user may
    /// control, and only while actions are allowed.
    /// </summary>
    public void StartLeftOperation()
    {
        TheatreParticipator leftPlayer = curTheatre.LeftSidePlayer;
        if (this.ShouldStartOperation(leftPlayer) && ActionAviable)
        {
            StartOperation(leftPlayer);
            leftPlayerOperation.UpdateOperation();
        }
    }

    public void StartRightOperation()
    {
        TheatreParticipator rightPlayer = curTheatre.RightSidePlayer;
        if (this.ShouldStartOperation(rightPlayer) && ActionAviable)
        {
            StartOperation(rightPlayer);
            rightPlayerOperation.UpdateOperation();
        }
    }

    /// <summary>
    /// Runs every frame while a theatre is set, whether or not the window is visible, and acts only
    /// when cheats are enabled. Keys 3 and 4 change ExtraProgress by +10 or -10. Keys 1 and 2 force
    /// the left operation's attacker or defender to win; Q and W do the same for the right
    /// operation.
    /// </summary>
    protected virtual void Update()
    {
        if (curTheatre != null)
        {
            if (GlobalManager.Instance.Cheats.EnableCheats)
            {
                if (Input.GetKeyUp(KeyCode.Alpha3))
                {
                    curTheatre.ExtraProgress += 10;
                }

                if (Input.GetKeyUp(KeyCode.Alpha4))
                {
                    curTheatre.ExtraProgress -= 10;
                }

                if (leftPlayerOperation != null && leftPlayerOperation.CurrOperation != null)
                {
                    if (Input.GetKeyUp(KeyCode.Alpha1))
                    {
                        leftPlayerOperation.CurrOperation.WinOperation(leftPlayerOperation.CurrOperation.AttackerSide, false);
                    }
                    if (Input.GetKeyUp(KeyCode.Alpha2))
                    {
                        leftPlayerOperation.CurrOperation.WinOperation(leftPlayerOperation.CurrOperation.DefenderSide, false);
                    }
                }

                if (rightPlayerOperation != null && rightPlayerOperation.CurrOperation != null)
                {
                    if (Input.GetKeyUp(KeyCode.Q))
                    {
                        rightPlayerOperation.CurrOperation.WinOperation(rightPlayerOperation.CurrOperation.AttackerSide, false);
                    }
                    if (Input.GetKeyUp(KeyCode.W))
                    {
                        rightPlayerOperation.CurrOperation.WinOperation(rightPlayerOperation.CurrOperation.DefenderSide, false);
                    }
                }
            }
        }
    }

    private void HideSlider(UiTheatreArmyView currentView)
    {
        if (currentView != null)
        {
            currentView.HideSlider();
        }
    }

    /// <summary>
    /// Refreshes both operation slots from each participant's current operation.
    /// </summary>
    private void UpdateOperations()
    {
        if (curTheatre != null)
        {
            ToggleRunningOperationView(curTheatre.LeftSidePlayer.CurrentOperation, leftPlayerOperation, leftOperationBackground, leftOperationSlotButton, leftOperationBackgroundAssign, curTheatre.LeftSidePlayer);
            ToggleRunningOperationView(curTheatre.RightSidePlayer.CurrentOperation, rightPlayerOperation, rightOperationBackground, rightOperationSlotButton, rightOperationBackgroundAssign, curTheatre.RightSidePlayer);
        }
    }

    /// <summary>
    /// True in debug war mode, for the local player's own side, or for a riot side controlled by a
    /// human.
    /// </summary>
    private bool ShouldStartOperation(TheatreParticipator player)
    {
        if (StartOperationInDebug == true)
        {
            return true;
        }

        if (player.Player == GlobalManager.Instance.Player)
        {
            return true;
        }

        if (player.Player.IsRiotPlayer && player.IsRiotControlledByHuman == true)
        {
            return true;
        }

        return false;
    }

    private void HandleFinishedTheatre(TheatreOfWar theatre)
    {
        TheatreOfWar.State theatreState = theatre.TheatreState;
        if (theatreState == TheatreOfWar.State.WasEnded ||
           theatreState == TheatreOfWar.State.WasFinished)
        {
            EndTheatre();
        }
    }

    /// <summary>
    /// Opens the picker only when the side has no running operation; it also closes both army
    /// sliders.
    /// </summary>
    private void StartOperation(TheatreParticipator player)
    {
        if (player.CurrentOperation == null)
        {
            OperationsView.CreateAvailableOperations(player);
            this.CloseSliderAction();
        }
    }

    /// <summary>
    /// Shows a new operation one refresh after it appears. On the first call, the operation differs
    /// from the view's, so the view is stored but kept hidden, the slot button is enabled, and the
    /// background is turned off. On the next call, the operations match but the view is inactive,
    /// so the view is activated and the slot button is disabled.
    /// </summary>
    private void ToggleRunningOperationView(OperationOfWar currentOperation, UiRunningOperationView operationViewToUse, GameObject background,
        Button operationSlot, GameObject assignText, TheatreParticipator theatrePlayer)
    {
        if (currentOperation == null || currentOperation != operationViewToUse.CurrOperation)
        {
            UpdateRunningOperation(operationViewToUse, currentOperation, operationSlot, false);
        }
        else if (operationViewToUse.gameObject.activeSelf == false)
        {
            UpdateRunningOperation(operationViewToUse, currentOperation, operationSlot, true);
        }

        // With no operation, the empty background is shown. The assign hint appears only when the
        // side is human-controlled or is a riot side under human control.
        if (currentOperation == null)
        {
            background.SetActive(true);
            assignText.SetActive(theatrePlayer.Player.IsHumanPlayer || theatrePlayer.IsRiotControlledByHuman);
        }
        else if (operationViewToUse.gameObject.activeSelf == false)
        {
            background.SetActive(false);
            assignText.SetActive(false);
        }

        if (operationViewToUse != null)
        {
            operationViewToUse.UpdateOperation();
        }
    }

    /// <summary>
    /// The slot button is enabled exactly when the view stays hidden. A null operation always hides
    /// the view, whatever activate says.
    /// </summary>
    private void UpdateRunningOperation(UiRunningOperationView operationView, OperationOfWar operationToStart, Button operationSlot, bool activate)
    {
        bool setActive = operationToStart != null && activate == true;
        operationView.gameObject.SetActive(setActive);
        operationView.CurrOperation = operationToStart;
        operationSlot.enabled = !setActive;
    }

    /// <summary>
    /// Also handed to both running-operation views in OnSpawn, so closing their sliders closes both
    /// army sliders too.
    /// </summary>
    private void CloseSliderAction()
    {
        this.leftSideArmy.CloseAddRecallUnitsSlider();
        this.rightSideArmy.CloseAddRecallUnitsSlider();
    }

    #endregion
}
