/*
 * Decides, for an AI player, when to propose peace in its running wars and whether to accept or
 * refuse peace offers made to it. HandleAction is the periodic entry point: it returns at once
 * unless this player leads its block or has none, and it runs two passes over RunningWars, each on
 * its own countdown. Each war goes through HandleWar, which sends each negotiation either to the
 * proposing path (HandlePeaceReason, choosing white peace, a rolled war reason and a province) or
 * to the answering path (HandleSurrender, which may add up weighted decision points). The handler
 * shares the war reason state of the same player's WarDeclarationHandler and reads the global
 * timer, war manager and economy set in Initialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PeaceNegotiationsHandler : ActionHandler
{
    [SerializeField]
    private bool showDebugMode = false;
    [SerializeField]
    private bool clearDebugLogOnNextCalculation = false;

    /// <summary>
    /// Countdown lengths in HandleAction calls: the regular pass over unfinished wars, the pass
    /// over wars this player has won, and the reset value of CurrentProposeDelay after each
    /// proposition is sent.
    /// </summary>
    public int daysBetweenHandle = 7;
    public int daysBetweenHandleFinishedWars = 7;
    public int delayBetweenPropose = 30;

    /// <summary>
    /// Curves that map a raw input (war length, army ratio, exhaustion, opponent warmonger level,
    /// own unrest) to decision points; GetDecisionPoints adds them up when judging an offer.
    /// </summary>
    public AnimationCurve warDurationPoints = new AnimationCurve();
    public float pointsForOtherWars;
    public AnimationCurve armyProportionPoints = new AnimationCurve();
    public AnimationCurve warExhaustionPoints = new AnimationCurve();
    public AnimationCurve opponentWarmongerPoints = new AnimationCurve();
    public AnimationCurve selfAnxietyPoints = new AnimationCurve();

    [SerializeField]
    private List<string> debugLog = new List<string>();

    /// <summary>
    /// War length at or above which a reason already set by the war declaration handler is dropped
    /// and a new one is rolled.
    /// </summary>
    public int ignoreTargetIfLongerThan = 100;

    /// <summary>
    /// All three must hold before the AI proposes white peace: war length of at least
    /// whitePeaceAfterDays, own exhaustion of at least the limit, and war score no higher than the
    /// theatre score limit.
    /// </summary>
    public int whitePeaceAfterDays = 150;
    public int whitePeaceExhaustionLimit = 10;
    public int whitePeaceTheatreScoreLimit = 20;

    private WarDeclarationHandler currentWarDeclaration = null;

    /// <summary>
    /// Flat points added to the decision total by the opponent's political system; the pointsForAI
    /// fields below do the same for this AI's own system.
    /// </summary>
    public float pointsForOpponentDemocracy;
    public float pointsForOpponentAuthoritarianism;
    public float pointsForOpponentTotalitarianism;

    public float pointsForAIDemocracy;
    public float pointsForAIAuthoritarianism;
    public float pointsForAITotalitarianism;

    public PeaceNegotiationsHandler()
    {
        handlerName = "Peace negotiations handler";
        HandlerType = Type.PeaceNegotiationsHandler;
    }

    protected GlobalManager CurrentGlobalManager { get; private set; }
    protected WarManager CurrentWarManager { get; private set; }
    protected WorldEconomy Economy { get; private set; }
    protected Timer GameTimer { get; private set; }
    /// <summary>
    /// Score at which a war counts as fully decided; Initialize sets it to 100, the same value
    /// HandleWarsList and IsWonByPlayer test against.
    /// </summary>
    protected int WarFinalState { get; private set; }

    /// <summary>
    /// Countdowns decremented once per HandleAction call; each pass runs when its counter has
    /// reached zero or below.
    /// </summary>
    private int CurrentProposeDelay { get; set; }
    private int CurrentHandleCounter { get; set; }
    private int CurrentFinishedHandleCounter { get; set; }

    #region Properties

    /// <summary>
    /// Fetched lazily from the AI player and cached once found; while the lookup returns null it is
    /// retried on every access.
    /// </summary>
    protected WarDeclarationHandler CurrentWarDeclaration
    {
        get
        {
            if (currentWarDeclaration == null)
            {
                currentWarDeclaration = (WarDeclarationHandler)AiPlayer.GetHandler(Type.WarDeclarationHandler);
            }

            return currentWarDeclaration;
        }
    }

    /// <summary>
    /// True only when the player belongs to no block or is its leader, so only one member of a
    /// block negotiates for all of it.
    /// </summary>
    private bool ShouldHandle
	{
        get
        {
            // Sprawdzamy czy my jestesmy leaderem w bloku (lub bez niego).
            bool shouldHandle = CurrentPlayer.MemberOfBlock == null || CurrentPlayer.MemberOfBlock.Leader == CurrentPlayer;

            return shouldHandle;
        }
    }

    #endregion

    /// <summary>
    /// The managers are read only when GlobalManager.Instance exists. The counters start at their
    /// full values, so with daysBetweenHandle 7 the first regular pass runs on the eighth call.
    /// </summary>
    public override void Initialize(AIPlayer aiPlayer)
    {
        this.CurrentGlobalManager = GlobalManager.Instance;

        if (CurrentGlobalManager != null)
        {
            this.CurrentWarManager = CurrentGlobalManager.war;
            this.Economy = CurrentGlobalManager.economy;
            this.GameTimer = CurrentGlobalManager.timer;
        }

        this.WarFinalState = 100;

        this.CurrentProposeDelay = delayBetweenPropose;
        this.CurrentHandleCounter = daysBetweenHandle;
        this.CurrentFinishedHandleCounter = daysBetweenHandleFinishedWars;

        this.SetAIPlayer(aiPlayer);
    }

    /// <summary>
    /// Both passes can run in the same call, the finished pass first. With a period of 7, after a
    /// pass the counter is reset to 7 and decremented to 6 in that call, so the next pass comes 7
    /// calls later; a period of zero or less makes the pass run on every call.
    /// </summary>
    public override void HandleAction()
    {
        if (!ShouldHandle) // Sprawdzamy czy my jestesmy leaderem w bloku (lub bez niego).
        {
            return;
        }

        if (CurrentFinishedHandleCounter <= 0)
        {
            CurrentFinishedHandleCounter = daysBetweenHandleFinishedWars;
            HandleWarsList(true);
        }

        if (CurrentHandleCounter <= 0)
        {
            CurrentHandleCounter = daysBetweenHandle;
            HandleWarsList(false);
        }
			
        CurrentProposeDelay--;
        CurrentHandleCounter--;
        CurrentFinishedHandleCounter--;
    }

    /// <summary>
    /// Handles every running war right away, without the countdowns or the finished/unfinished
    /// filter.
    /// </summary>
    public void HandleInstantAction()
    {
        List<War> wars = CurrentPlayer.RunningWars;

        // Walking backwards and rechecking i against Count keeps the loop valid if handling a war
        // shrinks RunningWars.
        for (int i = wars.Count - 1; i >= 0; i--)
        {
            if (i < wars.Count)
            {
                War currentWar = wars[i];
                if (currentWar != null)
                {
                    int warProgress = currentWar.GetWarState(CurrentPlayer);

                    HandleWar(currentWar, warProgress);
                }
            }
        }
    }

    /// <summary>
    /// With onlyFinished, only wars won by this player are handled; otherwise only wars whose score
    /// is below 100. A war lost to a final offensive while its score is under 100 passes both
    /// filters.
    /// </summary>
    public void HandleWarsList(bool onlyFinished)
    {
        List<War> wars = CurrentPlayer.RunningWars;

        for (int i = wars.Count - 1; i >= 0; i--)
        {
            if (i < wars.Count)
            {
                War currentWar = wars[i];
                if (currentWar != null)
                {
                    int warProgress = currentWar.GetWarState(CurrentPlayer);

                    if (
                        (onlyFinished && IsWonByPlayer(currentWar)) ||
                        (!onlyFinished && warProgress < 100)
                        )
                    {
                        HandleWar(currentWar, warProgress);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a fresh handler on a new GameObject with the same tuning and initializes it for
    /// another AI. The AnimationCurve fields are assigned by reference, so both handlers share and
    /// edit the same curve objects.
    /// </summary>
    public override ActionHandler GetCopyFor(AIPlayer aiPlayer)
    {
        GameObject empty = new GameObject();
        PeaceNegotiationsHandler copyHandler = empty.AddComponent<PeaceNegotiationsHandler>();

        copyHandler.daysBetweenHandle = this.daysBetweenHandle;
        copyHandler.daysBetweenHandleFinishedWars = this.daysBetweenHandleFinishedWars;
        copyHandler.warDurationPoints = this.warDurationPoints;
        copyHandler.pointsForOtherWars = this.pointsForOtherWars;
        copyHandler.delayBetweenPropose = this.delayBetweenPropose;
        copyHandler.armyProportionPoints = this.armyProportionPoints;
        copyHandler.warExhaustionPoints = this.warExhaustionPoints;
        copyHandler.opponentWarmongerPoints = this.opponentWarmongerPoints;
        copyHandler.ignoreTargetIfLongerThan = this.ignoreTargetIfLongerThan;
        copyHandler.whitePeaceAfterDays = this.whitePeaceAfterDays;
        copyHandler.whitePeaceExhaustionLimit = this.whitePeaceExhaustionLimit;
        copyHandler.whitePeaceTheatreScoreLimit = this.whitePeaceTheatreScoreLimit;

        copyHandler.pointsForOpponentDemocracy = this.pointsForOpponentDemocracy;
        copyHandler.pointsForOpponentAuthoritarianism = this.pointsForOpponentAuthoritarianism;
        copyHandler.pointsForOpponentTotalitarianism = this.pointsForOpponentTotalitarianism;

        copyHandler.pointsForAIDemocracy = this.pointsForAIDemocracy;
        copyHandler.pointsForAIAuthoritarianism = this.pointsForAIAuthoritarianism;
        copyHandler.pointsForAITotalitarianism = this.pointsForAITotalitarianism;

        copyHandler.selfAnxietyPoints = this.selfAnxietyPoints;

        // Initialize must come last because it seeds the countdowns from the values copied above.
        copyHandler.Initialize(aiPlayer);

        return copyHandler;
    }

    #region In Handle

    /// <summary>
    /// A war counts as won when its score reaches 100 or when this player's side in the theatre has
    /// won an operation marked as the final offensive; a war with no theatre is never counted as
    /// won.
    /// </summary>
    private bool IsWonByPlayer(War currentWar)
    {
        if(currentWar == null || currentWar.Theatre == null)
        {
            return false;
        }

        int warProgress = currentWar.GetWarState(CurrentPlayer);

        if(warProgress >= 100)
        {
            return true;
        }

        var participator = currentWar.Theatre.GetParticipator(CurrentPlayer);
        if (participator != null)
        {
            Operation finalOffensive = participator.OperationsWon.Find(obj => obj.isFinalOffensiveOperation);

            if (finalOffensive != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The opponent's negotiation is handled before this player's own; HandlePeaceNegotiation
    /// decides from block membership which role this player holds in each.
    /// </summary>
    private void HandleWar(War currentWar, int warProgress)
    {
        if (currentWar == null)
        {
            return;
        }

        PeaceNegotiation myNegotiation = currentWar.GetPeaceNegotiationsBy(CurrentPlayer);
        PeaceNegotiation opponentNegotiation = currentWar.GetPeaceNegotiationsBy(GetWarOpponent(currentWar));

        if (opponentNegotiation != null)
        {// Otrzymany odemnie.
            HandlePeaceNegotiation(opponentNegotiation, currentWar, warProgress);
        }
        if (myNegotiation != null)
        {// Oferowany dla opponenta.
            HandlePeaceNegotiation(myNegotiation, currentWar, warProgress);
        }
    }

    /// <summary>
    /// If this player is in the proposer's block, it may send an offer, but only when
    /// CanMakePropose allows it, the score is positive or the theatre forces white peace, and the
    /// war declaration handler exists. If it is in the receiving block, it answers only while the
    /// offer still waits for a decision.
    /// </summary>
    private void HandlePeaceNegotiation(PeaceNegotiation peaceNegotiations, War currentWar, int warProgress)
    {
        if (peaceNegotiations.PlayerPeaceProposer.PlayersInBlock.Contains(CurrentPlayer))
        {// Handluj swój propose.
            bool forceWhitePeace = false;
            if (currentWar.Theatre != null)
            {
                forceWhitePeace = currentWar.Theatre.IsForcedWhitePeaceRequired();
            }

            if (peaceNegotiations.CanMakePropose())
            {
                if (warProgress > 0 || forceWhitePeace)
                {
                    if (CurrentWarDeclaration != null)
                    {
                        HandlePeaceReason(currentWar, warProgress, peaceNegotiations);
                    }
                }
            }
        }
        else if (peaceNegotiations.PlayerOponentProposer.PlayersInBlock.Contains(CurrentPlayer) && peaceNegotiations.DecisionState == PeaceNegotiation.ProposeState.WaitingForDecision)
        {// OponentProgress istnieje codzięnnie. Ponieważ Proposer gracza jest OponnentProposerem oponenta (xD).
            HandleSurrender(currentWar, warProgress, peaceNegotiations);
        }
    }

    /// <summary>
    /// War length is the current timer value minus the start day. Forced white peace wins over
    /// everything; then the white peace thresholds are tested. Only after that is a reason used,
    /// either the one the war declaration handler already holds or a newly rolled one.
    /// </summary>
    protected void HandlePeaceReason(War currentWar, int warProgress, PeaceNegotiation peaceNegotiation)
    {
        int curretnTime = GameTimer.GetCurentTime();
        int warStarted = currentWar.DayWhenStarted;
        int warDuration = curretnTime - warStarted;

        bool forceWhitePeace = false;
        if (currentWar.Theatre != null)
        {
            forceWhitePeace = currentWar.Theatre.IsForcedWhitePeaceRequired();
        }

        if (forceWhitePeace)
        {
            peaceNegotiation.PeacePropose();
            peaceNegotiation.SelectCategory(PeaceNegotiation.PeacePropoposeCategory.WhitePeace);
            peaceNegotiation.CheckPeacePropose();
            return;
        }
        else if (warDuration >= whitePeaceAfterDays && CurrentPlayer.WarExhaustion.ParameterValue >= whitePeaceExhaustionLimit && warProgress <= whitePeaceTheatreScoreLimit)
        {
            peaceNegotiation.PeacePropose();
            peaceNegotiation.SelectCategory(PeaceNegotiation.PeacePropoposeCategory.WhitePeace);
            peaceNegotiation.CheckPeacePropose();
            return;
        }

        // Jeżeli ustawiony jest już jakiks powód, a wiemy że wojna trwa skrajnie długo, 
        // to odrzucamy go - ponieważ atakujący jest za bardzo znienawidzony nigdy go nie będzie zajzdzał
        // i nie zawrze z nim pokoju korzystnego.
        if (CurrentWarDeclaration.ReasonIsSet)
        {
            // Clearing ReasonIsSet changes the shared war declaration handler, so later calls for
            // any war roll a fresh reason until it is set again.
            if (warDuration >= ignoreTargetIfLongerThan)
            {
                CurrentWarDeclaration.ReasonIsSet = false;
                HandleReasonIsNotSet(currentWar, warProgress, peaceNegotiation);
            }
            else
            {
                HandleReasonIsSet(currentWar, warProgress, peaceNegotiation);
            }
        }
        else
        {
            HandleReasonIsNotSet(currentWar, warProgress, peaceNegotiation);
        }
    }

    private void HandleReasonIsSet(War currentWar, int warProgress, PeaceNegotiation peaceNegotiation)
    {
        HandleReason(currentWar, warProgress, peaceNegotiation, CurrentWarDeclaration.CurrentWarReason);
    }

    private void HandleReasonIsNotSet(War currentWar, int warProgress, PeaceNegotiation peaceNegotiation)
    {
        // The initial value is only a placeholder; HandleReason runs only when SetWarReason
        // reports success.
        ProposeOfPeace.ProposeType selectedReason = ProposeOfPeace.ProposeType.ReleaseProvince;

        // Spróbuj ponownie wybrać powód jeżeli żaden nie został wybrany.
        if (SetWarReason(out selectedReason, peaceNegotiation))
        {
            HandleReason(currentWar, warProgress, peaceNegotiation, selectedReason);
        }
    }

    /// <summary>
    /// Reasons that need no province are sent only when the score reaches NeededWarScoreToPeace.
    /// Province reasons are skipped when the same proposition is already listed; otherwise a
    /// province must be found, and it is marked for liberation or for acquisition to match the
    /// type. CurrentProposeDelay is reset only when an offer is actually sent.
    /// </summary>
    private void HandleReason(War currentWar, int warProgress, PeaceNegotiation peaceNegotiation, ProposeOfPeace.ProposeType selectedReason)
    {
        ProposeOfPeace propositionOfPeace = CurrentWarManager.GetPropositionOfPeace(selectedReason);
        if (propositionOfPeace != null)
        {
            bool selectedReasonRequiresSelectingProvince =
                propositionOfPeace.type == ProposeOfPeace.ProposeType.AccuireProvince ||
                propositionOfPeace.type == ProposeOfPeace.ProposeType.ReleaseProvince;

            if (!selectedReasonRequiresSelectingProvince)
            {// Nie trzeba wybierać prowincji, dalej wysyłamy oferte.
                if (warProgress >= peaceNegotiation.NeededWarScoreToPeace)
                {// Wojna przegrana, wysyłmy oferę.
                    peaceNegotiation.AddProposition(propositionOfPeace, PeaceNegotiation.PeacePropoposeCategory.ProposePeace);
                    peaceNegotiation.SelectCategory(PeaceNegotiation.PeacePropoposeCategory.ProposePeace);
                    CurrentProposeDelay = delayBetweenPropose;
                    peaceNegotiation.CheckPeacePropose();
                }
            }
            else
            {// Wybrany powód wymaga wybrania prowincji.
                if (!AlreadyProposed(peaceNegotiation, propositionOfPeace))
                {
                    PlayerProvince selectedProvince = HandleProvinceSelection(currentWar, warProgress, peaceNegotiation);

                    if (selectedProvince != null)
                    {
                        peaceNegotiation.AddProposition(propositionOfPeace, PeaceNegotiation.PeacePropoposeCategory.ProposePeace);
                        peaceNegotiation.SelectCategory(PeaceNegotiation.PeacePropoposeCategory.ProposePeace);

                        if (propositionOfPeace.type == ProposeOfPeace.ProposeType.ReleaseProvince)
                        {
                            peaceNegotiation.ToggleProvinceToLiberate(selectedProvince, propositionOfPeace);
                        }
                        else if (propositionOfPeace.type == ProposeOfPeace.ProposeType.AccuireProvince)
                        {
                            peaceNegotiation.ToggleProvinceToAcquire(selectedProvince, propositionOfPeace);
                        }

                        CurrentProposeDelay = delayBetweenPropose;
                        peaceNegotiation.CheckPeacePropose();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the reason settings for this player's political system, clears the negotiation's
    /// proposition data and then rolls a reason. It returns false without rolling when the handler
    /// or matching settings are missing; on failure selectedReason may hold the last type rolled.
    /// </summary>
    private bool SetWarReason(out ProposeOfPeace.ProposeType selectedReason, PeaceNegotiation peaceNegotiation)
    {
        selectedReason = ProposeOfPeace.ProposeType.ReleaseProvince;

        // Sprawdź czy mamy dostęp do handlera.
        if (CurrentWarDeclaration == null)
        {
            return false;
        }

        // Znajdź losowanie dla obecnego systemu politycznego.
        WarDeclarationHandler.WarReasonSettings warReasonSettings = CurrentWarDeclaration.warReasonSettings.Find(currentSettings => currentSettings.AttackerSystem == CurrentPlayer.PoliticSystem.type);
        if (warReasonSettings == null)
        {
            return false;
        }

        // Do losowania używamy poniższych ust.
        peaceNegotiation.ClearPropositionData();
        // Each entry is rolled on its own in list order, so earlier entries get the first chance
        // even with equal probabilities.
        List<WarDeclarationHandler.WarReasonProbability> propositionList = warReasonSettings.PropositionProbability;

        // Wylosuj powód propozycji na podstawie ustawień powodów.
        bool reasonSet = false;
        float cumulatedProbability = 0f;

        // At most 10 rounds. With entries of 0.3 and 0.5 that are always selectable, a round fails
        // with 0.7 × 0.5 = 0.35, so all ten fail with about 0.35^10 ≈ 0.00003.
        for (int vetoCounter = 10, i = 0; reasonSet == false && i < vetoCounter; i++)
        {
            foreach (WarDeclarationHandler.WarReasonProbability item in propositionList)
            {
                // Random.Range with floats includes both ends, so a probability of 1 always passes
                // and 0 passes only when the roll is exactly 0.
                float result = UnityEngine.Random.Range(0f, 1f);
                if (result <= item.Probability)
                {// Jest wylosowane
                    selectedReason = item.PropositionType;

                    // A rolled type is kept only if the negotiation lets it be selected as a
                    // ProposePeace proposition; otherwise the walk goes on to the next entry.
                    ProposeOfPeace checkPropose = CurrentWarManager.GetPropositionOfPeace(selectedReason);
                    bool isSelectedProposition = peaceNegotiation.CanSelectProposition(checkPropose, PeaceNegotiation.PeacePropoposeCategory.ProposePeace);

                    if (isSelectedProposition)
					{
                        reasonSet = true;
                        break;
                    }
                }

                // Dodajemy prawd. do skumulowanej.
                cumulatedProbability += item.Probability;
            }

            // The sum carries over between rounds, so it stays at or below zero only when the list
            // is empty or its probabilities add up to zero or less; then more rounds cannot
            // succeed.
            if (cumulatedProbability <= 0f)
            {// Losowanie z prawdopodobienstwem < 0 (tzn. z braku typow) nie ma sensu dalej, wiec kończymy jeżeli tak jest (nie powinno tak być, ale na wszelki wypadek by nie zapętlilo gry).
                break;
            }
        }

        return reasonSet;
    }

    private bool AlreadyProposed(PeaceNegotiation peaceNegotiations, ProposeOfPeace currentProposition)
    {
        return peaceNegotiations.PeacePropositions.Contains(currentProposition);
    }

    /// <summary>
    /// A blocked opponent is replaced by its block leader before searching. Core provinces are
    /// tried first; adjacent provinces are tried only when none qualified and this player is not a
    /// democracy.
    /// </summary>
    private PlayerProvince HandleProvinceSelection(War currentWar, int warProgress, PeaceNegotiation peaceNegotiation)
    {
        GlobalPlayer otherPlayer = GetWarOpponent(currentWar);
        if (otherPlayer.MemberOfBlock != null)
        {// W przyszłości handler może traktować bloki jak pojedynczych graczy.
            otherPlayer = otherPlayer.MemberOfBlock.Leader;
        }

        PlayerProvince selectedProvince = null;

        // Jeżeli gracz ma rdzeń gdzieś na mapie- zwróci prowincje do wymiany.
        if (CurrentPlayer.HaveCoreProvinceInOtherCountry)
        {
            selectedProvince = GetCoreProvince(otherPlayer, warProgress, peaceNegotiation);
        }

        if(selectedProvince == null && CurrentPlayer.PoliticSystem.type != PoliticSystem.Type.Democracy)
        {
            selectedProvince = GetAdjacentProvince(otherPlayer, warProgress, peaceNegotiation);
        }

        return selectedProvince;
    }

    /// <summary>
    /// Walks this player's core province list in order and takes the first one the opponent holds
    /// whose price fits the score. A capital is skipped unless it is its owner's only province.
    /// </summary>
    private PlayerProvince GetCoreProvince(GlobalPlayer otherPlayer, int warProgress, PeaceNegotiation peaceNegotiations)
    {
        PlayerProvince selectedProvince = null;

        List<Country.NameIndex> coreProvinces = CurrentPlayer.Country.coreProvinces;
        for (int i = 0; i < coreProvinces.Count; i++)
        {
            Country.NameIndex coreProvinceIndex = coreProvinces[i];
            PlayerProvince checkedProvince = otherPlayer.GetProvince(coreProvinceIndex.nameID);

            if (checkedProvince == null || (checkedProvince.IsCapitalProvince && checkedProvince.Owner.Provinces.Count > 1))
            {
                continue;
            }

            float score = GlobalManager.Instance.war.ProvinceScorePricing.CalculateScore(checkedProvince, otherPlayer);

            // The score must cover both the province price and the base peace threshold: price 15
            // with needed 30 requires a score of at least 45.
            if (warProgress >= score + peaceNegotiations.NeededWarScoreToPeace)
            {
                selectedProvince = checkedProvince;
                break;
            }

            if(selectedProvince != null)
            {
                break;
            }
        }

        return selectedProvince;
    }

    /// <summary>
    /// Same test as GetCoreProvince, applied in order to the provinces GetProvincesAdjacentTo
    /// returns for the opponent.
    /// </summary>
    private PlayerProvince GetAdjacentProvince(GlobalPlayer otherPlayer, int warProgress, PeaceNegotiation peaceNegotiations)
    {
        PlayerProvince selectedProvince = null;
        List<PlayerProvince> adjacentProvinceList = CurrentPlayer.GetProvincesAdjacentTo(otherPlayer);
        for (int i = 0; i < adjacentProvinceList.Count; i++)
        {
            PlayerProvince checkedProvince = adjacentProvinceList[i];

            if (checkedProvince == null || (checkedProvince.IsCapitalProvince && checkedProvince.Owner.Provinces.Count > 1))
            {
                continue;
            }

            float score = GlobalManager.Instance.war.ProvinceScorePricing.CalculateScore(checkedProvince, otherPlayer);

            if (warProgress >= score + peaceNegotiations.NeededWarScoreToPeace)
            {
                selectedProvince = checkedProvince;
                break;
            }
        }

        return selectedProvince;
    }

    /// <summary>
    /// Answers an offer this player has received; warProgress is from this player's side, so its
    /// negation is the proposer's score.
    /// </summary>
    protected void HandleSurrender(War currentWar, int warProgress, PeaceNegotiation peaceNegotiations)
    {
        bool forceWhitePeace = false;
        if (currentWar.Theatre != null)
        {
            forceWhitePeace = currentWar.Theatre.IsForcedWhitePeaceRequired();
        }

        // A white peace offer is judged here only when the proposer has not reached 100 or the
        // theatre forces white peace; otherwise it falls through to the general rules below.
        if (peaceNegotiations.PeaceCategory == PeaceNegotiation.PeacePropoposeCategory.WhitePeace)
        {// White peace.

            if (-warProgress < WarFinalState || forceWhitePeace)
            {
                int curretnTime = GameTimer.GetCurentTime();
                int warStarted = currentWar.DayWhenStarted;
                int warDuration = curretnTime - warStarted;

                if (forceWhitePeace)
                {
                    peaceNegotiations.AcceptPeacePropose();
                    return;
                }
                else if (warDuration >= whitePeaceAfterDays && CurrentPlayer.WarExhaustion.ParameterValue >= whitePeaceExhaustionLimit && warProgress <= 0)
                {
                    // Accepted after a long war with enough exhaustion while this player is not
                    // ahead (score ≤ 0); every other white peace offer reaching this block is
                    // refused.
                    peaceNegotiations.AcceptPeacePropose();
                    return;
                }
                else
                {
                    peaceNegotiations.RefusePeacePropose();
                    return;
                }
            }
        }

        int opponentProgress = -warProgress;

        var isCategoryToWin = peaceNegotiations.PeaceCategory == PeaceNegotiation.PeacePropoposeCategory.ProposePeace;
        // For a ProposePeace offer the proposer's score must lie in [needed, 100); for other
        // categories it must be at most needed and under 100. Only scores in that band go on to
        // the decision points.
        var neededWarScore = peaceNegotiations.NeededWarScoreToPeace;
        // Jeżeli w porawnym skali, "jest po stronie" oponenta.
        var scoreIsInCategory = isCategoryToWin ? (opponentProgress >= peaceNegotiations.NeededWarScoreToPeace && opponentProgress < WarFinalState) : (opponentProgress <= peaceNegotiations.NeededWarScoreToPeace && opponentProgress < WarFinalState);

        bool decided = false;
        // A proposer at 100 or more whose threshold is met is accepted with no weighing, e.g.
        // warProgress -100 with needed 40.
        if (opponentProgress >= WarFinalState && neededWarScore <= opponentProgress)
        {
            scoreIsInCategory = false;
            peaceNegotiations.AcceptPeacePropose();
            decided = true;
        }
        else if (isCategoryToWin == false && opponentProgress >= 0 && opponentProgress > neededWarScore)
        {
            // For non-ProposePeace offers, a proposer score above the threshold is accepted
            // outright.
            scoreIsInCategory = false;
            peaceNegotiations.AcceptPeacePropose();
            decided = true;
        }

        if (scoreIsInCategory)
        {
            // Decyzja na piechote
            float decisionPoints = GetDecisionPoints(currentWar);

            // Example: needed 40, proposer score 60: decision points of 45 accept the offer and 30
            // refuse it.
            if (decisionPoints >= neededWarScore)
            {
                peaceNegotiations.AcceptPeacePropose();
                decided = true;
            }
        }

        // Each call that reaches this point ends in exactly one accept or refuse.
        if (decided == false)
        {
            peaceNegotiations.RefusePeacePropose();
        }
    }

    #region Decide

    /// <summary>
    /// Duration is in the timer's units, current time minus the start day, fed straight into the
    /// curve.
    /// </summary>
    protected float GetPointsForWarDuration(War currentWar)
    {
        int curretnTime = GameTimer.GetCurentTime();
        int warStarted = currentWar.DayWhenStarted;
        int warDuration = curretnTime - warStarted;

        float durationPoints = warDurationPoints.Evaluate(warDuration);
        return durationPoints;
    }

    protected float GetPointsForSelfAnxiety()
    {
        float selfAnxietyPoints = this.selfAnxietyPoints.Evaluate(CurrentPlayer.TotalUnhappy.HighestUnhappyLevel);
        return selfAnxietyPoints;
    }

    /// <summary>
    /// Self power over opponent power as floats: 300 against 200 gives 1.5 on the curve. An
    /// opponent power of zero gives infinity, or NaN when both are zero, not an exception.
    /// </summary>
    protected float GetPointsForArmyRatio(War currentWar)
    {
        GlobalPlayer opponent = GetWarOpponent(currentWar);
        float opponentProportion = GetPlayerArmyPower(opponent);
        float selfArmyProportion = GetPlayerArmyPower(CurrentPlayer);
        float p_div = selfArmyProportion / opponentProportion;

        float pointsForArmy = armyProportionPoints.Evaluate(p_div);

        return pointsForArmy;
    }

    /// <summary>
    /// A block member is measured by the block's total power, so allies count on both sides of the
    /// ratio.
    /// </summary>
    protected int GetPlayerArmyPower(GlobalPlayer player)
    {
        int armyPower = 0;
        Block memberOf = player.MemberOfBlock;

        if (memberOf != null)
        {
            armyPower = memberOf.GetArmyPower();
        }
        else
        {
            armyPower = player.Army.ArmyPower.ParameterValue;
        }

        return armyPower;
    }

    /// <summary>
    /// Eight terms are added up and compared with NeededWarScoreToPeace in HandleSurrender; the
    /// political system is scored twice, with opponent weights for the opponent and AI weights for
    /// this player.
    /// </summary>
    protected float GetDecisionPoints(War currentWar)
    {
        GlobalPlayer opponent = GetWarOpponent(currentWar);

        float warResult = 0f;

        warResult += GetPointsForWarDuration(currentWar);
        warResult += GetPointsForOtherWars();
        warResult += GetPointsForWarExhaustion();
        warResult += GetPointsForOpponentWarmonger(opponent);
        warResult += GetPointsForSystem(opponent, true);
        warResult += GetPointsForSystem(CurrentPlayer, false);
        warResult += GetPointsForArmyRatio(currentWar);
        warResult += GetPointsForSelfAnxiety();

        return warResult;
    }

    protected float GetPointsForOtherWars()
    {
        float pointsForWars = 0f;
        // The count includes the current war, so the bonus applies only with at least one other
        // war running.
        if (CurrentPlayer.RunningWars.Count > 1)
        {
            pointsForWars = pointsForOtherWars;
        }

        return pointsForWars;
    }

    protected float GetPointsForWarExhaustion()
    {
        float exhaustionPoints = warExhaustionPoints.Evaluate(CurrentPlayer.WarExhaustion);
        return exhaustionPoints;
    }

    protected float GetPointsForOpponentWarmonger(GlobalPlayer opponent)
    {
        int warmongerLevel = opponent.BadBoy;
        float warmongerPoints = opponentWarmongerPoints.Evaluate(warmongerLevel);

        return warmongerPoints;
    }

    /// <summary>
    /// Any system type other than the three listed adds zero.
    /// </summary>
    private float GetPointsForSystem(GlobalPlayer player, bool asOpponent)
    {
        float score;
        switch (player.PoliticSystem.type)
        {
            case PoliticSystem.Type.Democracy:
                score = asOpponent ? pointsForOpponentDemocracy : pointsForAIDemocracy;
                break;
            case PoliticSystem.Type.Autoritarism:
                score = asOpponent ? pointsForOpponentAuthoritarianism : pointsForAIAuthoritarianism;
                break;
            case PoliticSystem.Type.Totalitarim:
                score = asOpponent ? pointsForOpponentTotalitarianism : pointsForAITotalitarianism;
                break;
            default:
                score = 0;
                break;
        }

        return score;
    }

    protected GlobalPlayer GetWarOpponent(War currentWar)
    {
        GlobalPlayer opponent = null;

        // Any player other than the attackers' leader, including a non-leading attacker, gets the
        // attackers' leader back.
        if (currentWar.AttackersLider == CurrentPlayer)
        {
            opponent = currentWar.DefendersLider;
        }
        else
        {
            opponent = currentWar.AttackersLider;
        }

        return opponent;
    }

    #endregion

    #endregion
}
