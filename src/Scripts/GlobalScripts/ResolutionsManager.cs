/*
 * Runs a rotating council of top economies that propose, vote on, approve and cancel resolutions.
 * Tick drives everything in a fixed order. HandleCadence counts down to the next election and
 * reseats members from the economy ranking, and HandleCooldowns lowers per-member proposal
 * cooldowns. HandleCurrentPropositions re-polls AI votes and settles finished votes,
 * HandleAIPropositions lets AI members start a proposal or a cancellation, and
 * HandleApprovedResolutions expires timed resolutions. Open votes sit in CurrentPropositions,
 * keyed by the player who started them, and a passed vote moves a proposition into or out of
 * ApprovedResolutions. State is saved either to a binary stream or to a
 * ResolutionsManagerSaveState that stores player IDs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;

/// <summary>
/// Implements ITick so the global timer can drive Tick, and iSaver for the binary
/// SaveState/LoadState pair. All council state lives in this single instance.
/// </summary>
public class ResolutionsManager : MonoBehaviour, ITick, iSaver
{
    /// <summary>
    /// Added to a temporary player's ID by GetPlayerSaveID so that saved temporary and regular IDs
    /// do not collide. For example, temporary player 7 is stored as 10007. GetPlayerFromID reverses
    /// the split by testing whether an ID is greater than this value.
    /// </summary>
    private const int SAVE_TEMP_PLAYER_ID_OFFSET = 10000;

    [SerializeField]
    private UnitedNationsLocalization localization;

    [SerializeField]
    private int membersAmount = 5;

    [SerializeField]
    private int cadenceDuration = 100;

    [SerializeField]
    private int nextElectionTime = 0;

    [SerializeField]
    private int daysBetweenAiPropositions = 100;

    [SerializeField]
    private int nextAiPropositionTime = -1;

    [SerializeField]
    private AnimationCurve aiProposeProbabilityBySupport = new AnimationCurve();

    [SerializeField]
    private string eventToStartOnSupporters = string.Empty;

    [SerializeField]
    private string eventToStartOnHaters = string.Empty;

    [SerializeField]
    private string resolutionPopupTitleKey = "UN_VOTING_POPUP_TITLE";

    [SerializeField]
    private string resolutionPopupTextKey = "UN_VOTING_POPUP_TEXT";

    [SerializeField]
    private string resolutionCancelPopupTextKey = "UN_VOTING_CANCEL_POPUP_TEXT";

    [SerializeField]
    private string resolutionPopupFailTitleKey = "UN_VOTING_POPUP_FAIL_TITLE";

    [SerializeField]
    private string resolutionPopupFailTextKey = "UN_VOTING_POPUP_FAIL_TEXT";

    [SerializeField]
    private string resolutionCancelPopupFailTextKey = "UN_VOTING_CANCEL_POPUP_FAIL_TEXT";

    [SerializeField]
    private string aiProposedText = "UN_AI_PROPOSED_POPUP_TEXT";

    [SerializeField]
    private string aiProposedTitle = "UN_AI_PROPOSED_POPUP_TITLE";

    [SerializeField]
    private string aiProposedCancelText = "UN_AI_PROPOSED_CANCEL_POPUP_TEXT";

    [SerializeField]
    private string showWIndowPopupButtonKey = "SHOW_UN_WINDOW_BUTTON";

    /// <summary>
    /// Voting length in ticks for a normal game. The tutorial uses votingTimeTutorial;
    /// GetVotingTime picks between the two.
    /// </summary>
    [SerializeField]
    private int votingTime = 10;

    [SerializeField]
    private int votingTimeTutorial = 10;

    [SerializeField]
    private float pointsToAcceptProposition = 10f;

    /// <summary>
    /// Value that AddCooldownAfterProposition writes into a member's cooldown when that member's
    /// vote ends or is cancelled. While the cooldown is above zero, CheckIfCanPropose rejects the
    /// member.
    /// </summary>
    [SerializeField]
    private int cooldownTimeAfterProposition = 10;

    [SerializeField]
    private int propositionCost = 200;

    [SerializeField]
    private int propositionActionPointsCost = 5;

    [SerializeField]
    private int lobbyCostPerPlayer = 100;

    [SerializeField]
    private int lobbyApCostPerPlayer = 20;

    [SerializeField]
    private int lobbyCooldown = 100;

    [SerializeField]
    private float lobbyAdditionalPoints = 10f;

    [SerializeField, Range(0f, 1f)]
    private float lobbySuccessProbability = 0.5f;

    /// <summary>
    /// Current council seats. They are rebuilt on each election by ChooseNewMembers, and
    /// OnPlayerDestroy removes a destroyed member from them.
    /// </summary>
    [SerializeField]
    private List<GlobalPlayer> currentMembers = new List<GlobalPlayer>();

    [SerializeField]
    private List<ResolutionDefinition> availableResolutions = new List<ResolutionDefinition>();

    /// <summary>
    /// Resolutions in force. A resolution enters this list when a normal vote passes, and leaves it
    /// when a cancel vote passes or when TryToDeactivateResolution finds it expired.
    /// </summary>
    [SerializeField]
    private List<ResolutionProposition> approvedResolutions = new List<ResolutionProposition>();

    /// <summary>
    /// One entry per member, recreated with zero duration at each election by CreateCooldowns.
    /// GetProposerCooldown reports 0 for players without an entry.
    /// </summary>
    private List<PlayerCooldown> playersOnCooldown = new List<PlayerCooldown>();
    /// <summary>
    /// Open votes keyed by their initiator: the Proposer for a normal vote, the CancelProposer for
    /// a cancel vote. Dictionary.Add throws on a duplicate key, so AlreadyProposed must be false
    /// before an entry is added; CheckIfCanPropose checks this.
    /// </summary>
    private Dictionary<GlobalPlayer, ResolutionProposition> currentPropositions = new Dictionary<GlobalPlayer, ResolutionProposition>();

    /// <summary>
    /// Localized join and leave texts. HandleMemeberChange fills all four on its first call that
    /// gets two non-null lists, then reuses them.
    /// </summary>
    private string countryJoinMessageText;
    private string countryLeaveMessageText;
    private string humanJoinMessageText;
    private string humanLeaveMessageText;

    public string countryJoinMessageKey = "COUNTRY_JOIN_TO_UN";
    public string countryLeaveMessageKey = "COUNTRY_LEAVE_UN";
    public string humanJoinMessageKey = "HUMAN_JOIN_TO_UN";
    public string humanLeaveMessageKey = "HUMAN_LEAVE_UN";

    /// <summary>
    /// Raised at the end of ChooseNewMembers, after members, propositions and cooldowns have been
    /// refreshed.
    /// </summary>
    public event Action OnUnitedNationNewCadence;
    private static TimerLoop.Type timerLoopType;

    private GlobalManager CurrentManager
    {
        get
        {
            return GlobalManager.Instance;
        }
    }

    private GlobalPlayer HumanPlayer
    {
        get
        {
            return CurrentManager.Player;
        }
    }

    public UnitedNationsLocalization Localization
    {
        get
        {
            return localization;
        }

        set
        {
            localization = value;
        }
    }

    public int MembersAmount
    {
        get
        {
            return membersAmount;
        }

        set
        {
            membersAmount = value;
        }
    }

    public int CadenceDuration
    {
        get
        {
            return cadenceDuration;
        }

        set
        {
            cadenceDuration = value;
        }
    }

    /// <summary>
    /// The private setter is used by LoadValues when restoring a ResolutionsManagerSaveState.
    /// </summary>
    public int NextElectionTime
    {
        get
        {
            return nextElectionTime;
        }
        private set
        {
            nextElectionTime = value;
        }
    }

    /// <summary>
    /// Absolute timer time of the next election. HandleCadence sets it from the current time plus
    /// CadenceDuration, and LoadValues recomputes it from the restored countdown.
    /// </summary>
    public int DayWhenBeNextElection
    {
        get;
        set;
    }

    public int DaysBetweenAiPropositions
    {
        get
        {
            return daysBetweenAiPropositions;
        }
        set
        {
            daysBetweenAiPropositions = value;
        }
    }

    public int NextAiPropositionTime
    {
        get
        {
            return nextAiPropositionTime;
        }
        private set
        {
            nextAiPropositionTime = value;
        }
    }

    public AnimationCurve AiProposeProbabilityBySupport
    {
        get
        {
            return aiProposeProbabilityBySupport;
        }

        set
        {
            aiProposeProbabilityBySupport = value;
        }
    }

    public string EventToStartOnSupporters
    {
        get
        {
            return eventToStartOnSupporters;
        }

        set
        {
            eventToStartOnSupporters = value;
        }
    }

    public string EventToStartOnHaters
    {
        get
        {
            return eventToStartOnHaters;
        }

        set
        {
            eventToStartOnHaters = value;
        }
    }

    public string ResolutionPopupTitleKey
    {
        get
        {
            return resolutionPopupTitleKey;
        }

        set
        {
            resolutionPopupTitleKey = value;
        }
    }

    public string ResolutionPopupTextKey
    {
        get
        {
            return resolutionPopupTextKey;
        }

        set
        {
            resolutionPopupTextKey = value;
        }
    }

    public string ResolutionPopupFailTitleKey
    {
        get
        {
            return resolutionPopupFailTitleKey;
        }

        set
        {
            resolutionPopupFailTitleKey = value;
        }
    }

    public string ResolutionPopupFailTextKey
    {
        get
        {
            return resolutionPopupFailTextKey;
        }

        set
        {
            resolutionPopupFailTextKey = value;
        }
    }

    public string AiProposedText
    {
        get
        {
            return aiProposedText;
        }

        set
        {
            aiProposedText = value;
        }
    }

    public string AiProposedTitle
    {
        get
        {
            return aiProposedTitle;
        }

        set
        {
            aiProposedTitle = value;
        }
    }

    public string AiProposedCancelText
    {
        get
        {
            return aiProposedCancelText;
        }

        set
        {
            aiProposedCancelText = value;
        }
    }

    public int VotingTime
    {
        get
        {
            return votingTime;
        }

        set
        {
            votingTime = value;
        }
    }

    public int VotingTimeTutorial
    {
        get
        {
            return votingTimeTutorial;
        }

        set
        {
            votingTimeTutorial = value;
        }
    }

    /// <summary>
    /// Set to true by AddResolutionProposition whenever a proposition is accepted into voting.
    /// </summary>
    public bool IsNewResolutionProposed
    {
        get;
        set;
    }

    public float PointsToAcceptProposition
    {
        get
        {
            return pointsToAcceptProposition;
        }

        set
        {
            pointsToAcceptProposition = value;
        }
    }

    public int CooldownTimeAfterProposition
    {
        get
        {
            return cooldownTimeAfterProposition;
        }

        set
        {
            cooldownTimeAfterProposition = value;
        }
    }

    public int PropositionCost
    {
        get
        {
            return propositionCost;
        }

        set
        {
            propositionCost = value;
        }
    }

    public int PropositionActionPointsCost
    {
        get
        {
            return propositionActionPointsCost;
        }

        set
        {
            propositionActionPointsCost = value;
        }
    }

    public int LobbyCostPerPlayer
    {
        get
        {
            return lobbyCostPerPlayer;
        }

        set
        {
            lobbyCostPerPlayer = value;
        }
    }

    public int LobbyApCostPerPlayer
    {
        get
        {
            return lobbyApCostPerPlayer;
        }

        set
        {
            lobbyApCostPerPlayer = value;
        }
    }

    public int LobbyCooldown
    {
        get
        {
            return lobbyCooldown;
        }

        set
        {
            lobbyCooldown = value;
        }
    }

    public float LobbyAdditionalPoints
    {
        get
        {
            return lobbyAdditionalPoints;
        }

        set
        {
            lobbyAdditionalPoints = value;
        }
    }

    public float LobbySuccessProbability
    {
        get
        {
            return lobbySuccessProbability;
        }
        set
        {
            lobbySuccessProbability = value;
        }
    }

    /// <summary>
    /// Lobby cooldown in ticks. HandleCooldowns lowers it by one per tick and stops at zero, and it
    /// is carried through GetManagerSaveState and LoadCooldowns.
    /// </summary>
    public int CurrentLobbyCooldown
    {
        get;
        set;
    }

    public List<GlobalPlayer> CurrentMembers
    {
        get
        {
            return currentMembers;
        }

        set
        {
            currentMembers = value;
        }
    }

    public List<ResolutionDefinition> AvailableResolutions
    {
        get
        {
            return availableResolutions;
        }

        set
        {
            availableResolutions = value;
        }
    }

    /// <summary>
    /// Lazy cache filled by GetAvailableResolutions on first access. Once it is built, the tutorial
    /// filter is not evaluated again.
    /// </summary>
    private List<ResolutionDefinition> AvailableResolutionDefinitions
    {
        get;
        set;
    }

    public List<ResolutionProposition> ApprovedResolutions
    {
        get
        {
            return approvedResolutions;
        }

        set
        {
            approvedResolutions = value;
        }
    }

    public List<PlayerCooldown> PlayersOnCooldown
    {
        get
        {
            return playersOnCooldown;
        }

        set
        {
            playersOnCooldown = value;
        }
    }

    public Dictionary<GlobalPlayer, ResolutionProposition> CurrentPropositions
    {
        get
        {
            return currentPropositions;
        }

        set
        {
            currentPropositions = value;
        }
    }

    /// <summary>
    /// The order matters. An election runs first, so reseating can drop or reset propositions
    /// before voting advances. Cooldowns drop before finished votes assign fresh ones, so a new
    /// cooldown keeps its full value for that tick. AI proposals come after finished votes are
    /// cleared, so their initiators are already on cooldown.
    /// </summary>
    public void Tick()
    {
        HandleCadence();
        HandleCooldowns();
        HandleCurrentPropositions();
        HandleAIPropositions();
        HandleApprovedResolutions();
    }

    public void AddResolutionProposition(ResolutionProposition resolutionProposition)
    {
        AddResolutionProposition(resolutionProposition, false);
    }

    /// <summary>
    /// When the initiator can afford the proposition and passes CheckIfCanPropose, the costs are
    /// charged and the proposition opens for voting. HandleVotes runs afterwards in either case, so
    /// AI members' support is recomputed on the passed object even when it was rejected. For a
    /// cancel vote, this is the same object that already sits in ApprovedResolutions.
    /// </summary>
    public void AddResolutionProposition(ResolutionProposition resolutionProposition, bool asCancel)
    {
        // A cancel vote is charged to and keyed by CancelProposer, so that field must be set
        // before this call, as TryToCancelByAi does.
        GlobalPlayer proposer = asCancel ? resolutionProposition.CancelProposer : resolutionProposition.Proposer;
        bool canAffordProposal = resolutionProposition.CanAffordToPropose(proposer);

        bool isNormalGame = !GlobalManager.Instance.Scenario.isTutorial;
        bool alredyApproved = ApprovedResolutions.Contains(resolutionProposition);

        if (canAffordProposal && CheckIfCanPropose(proposer))
        {
            // Costs come from the proposition itself, not from the manager's propositionCost
            // fields.
            proposer.Economy.Money.ParameterValue -= resolutionProposition.PropositionCost;
            proposer.ActionPoints.ParameterValue -= resolutionProposition.ActionPointsPropositionCost;

            // Uses the same choice of normal or tutorial duration as GetVotingTime.
            resolutionProposition.VotingTime = isNormalGame ? VotingTime : VotingTimeTutorial;
            resolutionProposition.VoteForCancel = asCancel;

            // Supporters are reset so that only the initiator backs the vote at the start. This
            // matters for cancel votes, which reuse an approved proposition that still carries its
            // old supporters.
            if (resolutionProposition.SupportersList != null)
            {
                resolutionProposition.SupportersList.Clear();
            }

            resolutionProposition.AddSupporter(proposer);
            CurrentPropositions.Add(proposer, resolutionProposition);
            IsNewResolutionProposed = true;

            // Shows the proposal popup; AiProposedPopup returns without output when the initiator
            // is human.
            AiProposedPopup(resolutionProposition);
        }

        HandleVotes(resolutionProposition);
    }

    /// <summary>
    /// Each member counts as an equal share of 100, and only supporters who are current members add
    /// to the total. For example, with 5 members and 3 supporting members, 20 per member gives 60.
    /// With no members the result is 0.
    /// </summary>
    public float GetSupportPercentage(ResolutionProposition resolutionProposition)
    {
        float supportValue = 0f;

        if (CurrentMembers.Count > 0)
        {
            float singleSupportValue = 100f / CurrentMembers.Count;
            List<GlobalPlayer> supporters = resolutionProposition.SupportersList;

            foreach (GlobalPlayer supporter in supporters)
            {
                if (IsMember(supporter))
                {
                    supportValue += singleSupportValue;
                }
            }
        }

        return supportValue;
    }

    /// <summary>
    /// True when any approved resolution has the same ResolutionId as the definition, whoever
    /// proposed it.
    /// </summary>
    public bool ResoutionIsActive(ResolutionDefinition definition)
    {
        foreach (ResolutionProposition tmpResolution in approvedResolutions)
        {
            if (tmpResolution.ResolutionId == definition.ResolutionId)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Requires a non-null member who has no remaining cooldown and no open vote. The voting time
    /// must also be strictly less than the ticks left in the term; for example, voting time 10 with
    /// nextElectionTime 10 is rejected.
    /// </summary>
    public bool CheckIfCanPropose(GlobalPlayer proposer)
    {
        return proposer != null && IsMember(proposer) && GetVotingTime() < NextElectionTime && GetProposerCooldown(proposer) == 0 && !AlreadyProposed(proposer);
    }

    /// <summary>
    /// Cancellation is refused for definitions flagged CannotBeDisabled. It is also refused while
    /// any open vote, normal or cancel, exists for the same ResolutionId, so only one vote per
    /// resolution runs at a time.
    /// </summary>
    public bool CheckIfCancelCanBeProposed(ResolutionDefinition proposition)
    {
        if (proposition.CannotBeDisabled)
        {
            return false;
        }

        foreach (ResolutionProposition tmpProposition in CurrentPropositions.Values)
        {
            if (tmpProposition.ResolutionId == proposition.ResolutionId)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsMember(GlobalPlayer player)
    {
        return CurrentMembers.Contains(player);
    }

    /// <summary>
    /// Because the dictionary is keyed by initiator, a player running a cancel vote also counts as
    /// having proposed.
    /// </summary>
    public bool AlreadyProposed(GlobalPlayer proposer)
    {
        if (proposer == null)
        {
            return false;
        }

        ResolutionProposition proposition = null;
        return CurrentPropositions.TryGetValue(proposer, out proposition);
    }

    public ResolutionProposition GetPropositionFromPlayer(GlobalPlayer proposer)
    {
        if (proposer == null)
        {
            return null;
        }

        ResolutionProposition proposition = null;
        CurrentPropositions.TryGetValue(proposer, out proposition);
        return proposition;
    }

    /// <summary>
    /// Creates a fresh ScriptableObject condition for the given type. Types not listed in the
    /// switch return null.
    /// </summary>
    public ResolutionCondition GetCondition(ResolutionCondition.ConditionType conditionType)
    {
        ResolutionCondition condition = null;

        switch (conditionType)
        {
            case ResolutionCondition.ConditionType.HIGH_WARMONGER:
                condition = ScriptableObject.CreateInstance<ConditionWarmonger>();
                break;
            case ResolutionCondition.ConditionType.POLITICAL_SYSTEM:
                condition = ScriptableObject.CreateInstance<ConditionPoliticalSystem>();
                break;
            case ResolutionCondition.ConditionType.ECONOMIC_DEVELOPMENT:
                condition = ScriptableObject.CreateInstance<ConditionEconomicDevelopment>();
                break;
        }

        return condition;
    }

    /// <summary>
    /// Creates a fresh ScriptableObject effect for the given type. Types not listed in the switch
    /// return null.
    /// </summary>
    public ResolutionEffect GetEffect(ResolutionEffect.EffectType resolutionEffect)
    {
        ResolutionEffect effect = null;

        switch (resolutionEffect)
        {
            case ResolutionEffect.EffectType.CASUS_BELLI:
                effect = ScriptableObject.CreateInstance<CasusBelliEffect>();
                break;
            case ResolutionEffect.EffectType.ATTACK_TARGET:
                effect = ScriptableObject.CreateInstance<AttackByDemocracyEffect>();
                break;
            case ResolutionEffect.EffectType.DEMILITARIZATION:
                effect = ScriptableObject.CreateInstance<DemilitarizationEffect>();
                break;
            case ResolutionEffect.EffectType.UNHAPPY_CULTURE:
                effect = ScriptableObject.CreateInstance<UnhappyFromCultureEffect>();
                break;
            case ResolutionEffect.EffectType.UNHAPPY_CIVILIZATION:
                effect = ScriptableObject.CreateInstance<UnhappyFromCivilizationEffect>();
                break;
            case ResolutionEffect.EffectType.TRIGGER_EVENT:
                effect = ScriptableObject.CreateInstance<TriggerEventEffect>();
                break;
            case ResolutionEffect.EffectType.START_PROJECT:
                effect = ScriptableObject.CreateInstance<StartProjectEffect>();
                break;
            case ResolutionEffect.EffectType.START_FUNDING:
                effect = ScriptableObject.CreateInstance<StartFundingEffect>();
                break;
        }

        return effect;
    }

    /// <summary>
    /// Returns the first matching entry's remaining duration, or 0 when the player has no entry.
    /// Players without an entry, such as those who are not members, therefore have no cooldown.
    /// </summary>
    public int GetProposerCooldown(GlobalPlayer proposer)
    {
        for (int i = 0; i < PlayersOnCooldown.Count; i++)
        {
            PlayerCooldown cooldown = PlayersOnCooldown[i];

            if (cooldown.Player == proposer)
            {
                return cooldown.Duration;
            }
        }

        return 0;
    }

    /// <summary>
    /// The vote is looked up under its initiator key, the CancelProposer for cancel votes, so the
    /// key matches the one AddResolutionProposition used. Nothing happens unless the canceller is a
    /// member and the entry existed.
    /// </summary>
    public void CancelVoting(GlobalPlayer cancelInitiator, ResolutionProposition proposition)
    {
        GlobalPlayer proposer = proposition.VoteForCancel ? proposition.CancelProposer : proposition.Proposer;

        if (IsMember(cancelInitiator) && CurrentPropositions.Remove(proposer))
        {
            // Clearing the flag returns a cancelled cancel vote's object, which is still in
            // ApprovedResolutions, to its normal state.
            proposition.VoteForCancel = false;
            // The cooldown goes to whoever cancelled, which can differ from the player under whose
            // key the vote was stored.
            AddCooldownAfterProposition(cancelInitiator);
        }
    }

    /// <summary>
    /// Collects the intended targets of open votes with this ResolutionId and the actual targets of
    /// approved resolutions with it, from every proposer. A player targeted more than once appears
    /// more than once in the result.
    /// </summary>
    public List<GlobalPlayer> GetPlayersAffectedBy(GlobalPlayer proposer, string definitionId)
    {
        List<GlobalPlayer> players = new List<GlobalPlayer>();

        foreach (GlobalPlayer proposerPlayer in CurrentPropositions.Keys)
        {
            ResolutionProposition tmpProposition = CurrentPropositions[proposerPlayer];

            if (tmpProposition.ResolutionId == definitionId)
            {
                players.AddRange(tmpProposition.DefinedTargetPlayers);
            }
        }

        for (int i = 0; i < ApprovedResolutions.Count; i++)
        {
            ResolutionProposition tmpApprovedProposition = ApprovedResolutions[i];

            if (tmpApprovedProposition.ResolutionId == definitionId)
            {
                players.AddRange(tmpApprovedProposition.TargetPlayers);
            }
        }

        return players;
    }

    public bool ResolutionExists(GlobalPlayer proposer, GlobalPlayer target, ResolutionEffect.EffectType effectType)
    {
        List<ResolutionProposition> approvedResolutions = GetApprovedResolutions(proposer, target, effectType);
        return approvedResolutions.Count > 0;
    }

    /// <summary>
    /// Narrows in three passes: by Proposer, then by target, then by effect type. The first pass
    /// draws from both approved and open propositions, so open votes by the proposer can match as
    /// well.
    /// </summary>
    public List<ResolutionProposition> GetApprovedResolutions(GlobalPlayer proposer, GlobalPlayer target, ResolutionEffect.EffectType effectType)
    {
        List<ResolutionProposition> propositions = GetResolutionsProposedBy(proposer);
        propositions = GetResolutionsForTarget(target, propositions);
        propositions = GetResolutionsWithEffect(propositions, effectType);
        return propositions;
    }

    /// <summary>
    /// On first call, copies the configured definitions into the cache, dropping HideInTutorial
    /// ones in a tutorial. The cached list itself is returned, so callers that change it change the
    /// cache.
    /// </summary>
    public List<ResolutionDefinition> GetAvailableResolutions()
    {
        if (AvailableResolutionDefinitions == null)
        {
            AvailableResolutionDefinitions = new List<ResolutionDefinition>();
            bool isTutorial = GlobalManager.Instance.Scenario.isTutorial;

            if (isTutorial)
            {
                AvailableResolutionDefinitions.AddRange(AvailableResolutions.FindAll(obj => !obj.HideInTutorial));
            }
            else
            {
                AvailableResolutionDefinitions.AddRange(AvailableResolutions);
            }
        }

        return AvailableResolutionDefinitions;
    }

    /// <summary>
    /// When the definition picks its own targets, the proposer may open it only if they have no
    /// approved or open proposition with this ID. When targets are chosen by the player, it stays
    /// available while fewer targets are taken (across all proposers) than there are players; for
    /// example, 3 targeted of 20 players is allowed.
    /// </summary>
    public bool CheckIfCanProposeResolution(GlobalPlayer proposer, ResolutionDefinition resolutionDefinition)
    {
        List<ResolutionProposition> propositions = GetResolutionsProposedBy(proposer, resolutionDefinition.ResolutionId);
        bool selectPlayers = resolutionDefinition.TargetSelectedByPlayer;

        if (!selectPlayers)
        {
            return propositions.Count == 0;
        }
        else
        {
            List<GlobalPlayer> splayers = GetPlayersAffectedBy(proposer, resolutionDefinition.ResolutionId);
            return (splayers.Count < CurrentManager.Countries.Gplayers.Count);
        }
    }

    public List<ResolutionProposition> GetResolutionsProposedBy(GlobalPlayer proposer)
    {
        return GetResolutionsProposedBy(proposer, null);
    }

    /// <summary>
    /// Approved propositions are listed first, then open ones. The dictionary values are copied
    /// into a list so that the three-argument overload can index them.
    /// </summary>
    public List<ResolutionProposition> GetResolutionsProposedBy(GlobalPlayer proposer, string resolutionId)
    {
        List<ResolutionProposition> resolutions = GetResolutionsProposedBy(proposer, resolutionId, ApprovedResolutions);
        resolutions.AddRange(GetResolutionsProposedBy(proposer, resolutionId, new List<ResolutionProposition>(CurrentPropositions.Values)));
        return resolutions;
    }

    /// <summary>
    /// A null resolutionId matches every ID. Only Proposer is compared, so a player's cancel votes,
    /// stored under CancelProposer, are not returned.
    /// </summary>
    public List<ResolutionProposition> GetResolutionsProposedBy(GlobalPlayer proposer, string resolutionId, List<ResolutionProposition> propositionsList)
    {
        List<ResolutionProposition> resolutions = new List<ResolutionProposition>();

        for (int i = 0; i < propositionsList.Count; i++)
        {
            ResolutionProposition resolution = propositionsList[i];

            if (resolutionId != null && resolution.ResolutionId != resolutionId)
            {
                continue;
            }

            if (resolution.Proposer == proposer)
            {
                resolutions.Add(resolution);
            }
        }

        return resolutions;
    }

    public List<ResolutionProposition> GetResolutionsWithEffect(ResolutionEffect.EffectType effectType)
    {
        return GetResolutionsWithEffect(ApprovedResolutions, effectType);
    }

    /// <summary>
    /// Keeps each resolution that has at least one effect of the requested type.
    /// </summary>
    public List<ResolutionProposition> GetResolutionsWithEffect(List<ResolutionProposition> resolutionsList, ResolutionEffect.EffectType effectType)
    {
        List<ResolutionProposition> resolutions = new List<ResolutionProposition>();

        for (int i = 0; i < resolutionsList.Count; i++)
        {
            ResolutionProposition resolution = resolutionsList[i];
            List<ResolutionEffect> resolutionEffects = resolution.GetResolutionEffects(effectType);

            if (resolutionEffects.Count > 0)
            {
                resolutions.Add(resolution);
            }
        }

        return resolutions;
    }

    /// <summary>
    /// Searches only approved resolutions.
    /// </summary>
    public List<ResolutionProposition> GetResolutionsForTarget(GlobalPlayer target)
    {
        return GetResolutionsForTarget(target, approvedResolutions);
    }

    /// <summary>
    /// In case of a country conquest: if a resolution is targeted at the conquered country 
    /// this method will replace it's target with the winning country that conquered the former.
    /// </summary>
    /// <param name="target">The country that the resolution should target instead.</param>
    public void UpdateResolutionsForTarget(GlobalPlayer target)
    {
        // Only resolutions whose targets are not picked by the player are retargeted; UpdateTarget
        // decides what changes on each.
        List<ResolutionProposition> propositions = this.ApprovedResolutions;

        for (int i = propositions.Count - 1; i >= 0; i--)
        {
            ResolutionProposition proposition = propositions[i];

            if (proposition != null && !proposition.TargetSelectedByPlayer)
            {
                proposition.UpdateTarget(target);
            }
        }
    }

    public List<ResolutionProposition> GetResolutionsForTarget(GlobalPlayer target, List<ResolutionProposition> resolutionsList)
    {
        List<ResolutionProposition> resolutions = new List<ResolutionProposition>();

        for (int i = 0; i < resolutionsList.Count; i++)
        {
            ResolutionProposition resolution = resolutionsList[i];

            if (resolution.IsPlayerAsTarget(target))
            {
                resolutions.Add(resolution);
            }
        }

        return resolutions;
    }

    /// <summary>
    /// Checks approved and open propositions by proposer aimed at player that carry an
    /// ATTACK_TARGET effect.
    /// </summary>
    public bool IsPlayerAffectByCasusBelliResolution(GlobalPlayer player, GlobalPlayer proposer)
    {
        List<ResolutionProposition> cassusBelliResolutions = GetApprovedResolutions(proposer, player, ResolutionEffect.EffectType.ATTACK_TARGET);
        return cassusBelliResolutions != null && cassusBelliResolutions.Count > 0;
    }

    /// <summary>
    /// Unlike the overload above, this ignores the proposer: any approved resolution with an
    /// attack-target effect aimed at the player counts.
    /// </summary>
    public bool IsPlayerAffectByCasusBelliResolution(GlobalPlayer player)
    {
        List<ResolutionProposition> propositions = ApprovedResolutions;

        foreach (ResolutionProposition currentProposition in propositions)
        {
            if (currentProposition.HaveAttackTargetEffect && currentProposition.IsPlayerAsTarget(player))
            {
                return true;
            }
        }

        return false;
    }

    public void StartNew()
    {

    }

    /// <summary>
    /// The tutorial uses VotingTimeTutorial; every other scenario uses VotingTime.
    /// </summary>
    public int GetVotingTime()
    {
        bool isTutorial = CurrentManager.Scenario.isTutorial;
        int votingDuration = isTutorial ? VotingTimeTutorial : VotingTime;
        return votingDuration;
    }

    /// <summary>
    /// Binary layout: election countdown, members, cooldowns, open propositions, approved
    /// propositions. LoadState reads the same order, so both must change together.
    /// </summary>
    public void SaveState(BinaryWriter bw)
    {
        bw.Write(nextElectionTime);
        SaveMembers(bw);
        SavePlayersOnCooldown(bw);
        SavePropositionDictionary(CurrentPropositions, bw);
        SavePropositionList(ApprovedResolutions, bw);
    }

    /// <summary>
    /// Loaded items are appended to the existing collections without clearing them, so this expects
    /// a manager whose lists are still empty.
    /// </summary>
    public void LoadState(BinaryReader br)
    {
        nextElectionTime = br.ReadInt32();
        LoadMembers(br);
        LoadPlayersOnCooldown(br);
        LoadPropositionDictionary(CurrentPropositions, br);
        LoadPropositionList(ApprovedResolutions, br);
    }

    /// <summary>
    /// Only the values are written; LoadPropositionDictionary rebuilds each key from the loaded
    /// Proposer.
    /// </summary>
    private void SavePropositionDictionary(Dictionary<GlobalPlayer, ResolutionProposition> propositionsDictionary, BinaryWriter bw)
    {
        bw.Write(propositionsDictionary.Count);

        foreach (ResolutionProposition currentProposition in propositionsDictionary.Values)
        {
            SaveResolution(currentProposition, bw);
        }
    }

    private void SavePropositionList(List<ResolutionProposition> propositionList, BinaryWriter bw)
    {
        bw.Write(propositionList.Count);

        foreach (ResolutionProposition currentProposition in propositionList)
        {
            SaveResolution(currentProposition, bw);
        }
    }

    private void LoadPropositionDictionary(Dictionary<GlobalPlayer, ResolutionProposition> propositionsDictionary, BinaryReader br)
    {
        int propositionsCount = br.ReadInt32();

        for (int i = 0; i < propositionsCount; i++)
        {
            ResolutionProposition tmpProposition = LoadResolution(br);
            // Dictionary.Add throws if two loaded propositions share a Proposer.
            propositionsDictionary.Add(tmpProposition.Proposer, tmpProposition);
        }
    }

    private void LoadPropositionList(List<ResolutionProposition> propositionList, BinaryReader br)
    {
        int propositionsCount = br.ReadInt32();

        for (int i = 0; i < propositionsCount; i++)
        {
            ResolutionProposition tmpProposition = LoadResolution(br);
            propositionList.Add(tmpProposition);
        }
    }

    /// <summary>
    /// Record layout: ResolutionId string, proposer ID, cancel flag, voting time, remaining
    /// duration, then three player lists (supporters, defined targets, actual targets), each
    /// written as a count followed by IDs. Player IDs are written raw here, without the
    /// temporary-player offset.
    /// </summary>
    private void SaveResolution(ResolutionProposition currentProposition, BinaryWriter bw)
    {
        bw.Write(currentProposition.ResolutionId);
        bw.Write(currentProposition.Proposer.ID);
        bw.Write(currentProposition.VoteForCancel);
        bw.Write(currentProposition.VotingTime);
        bw.Write(currentProposition.TimeDuration);
        SavePlayerList(bw, currentProposition.SupportersList);
        SavePlayerList(bw, currentProposition.DefinedTargetPlayers);
        SavePlayerList(bw, currentProposition.TargetPlayers);
    }

    /// <summary>
    /// A fresh proposition is created from the matching definition and its fields are filled in the
    /// order SaveResolution wrote them. The method returns null when the ID is not among the
    /// available definitions.
    /// </summary>
    private ResolutionProposition LoadResolution(BinaryReader br)
    {
        string resolutionId = br.ReadString();
        ResolutionProposition proposition = null;
        ResolutionDefinition resolutionDefinition = GetResolutionDefinition(resolutionId);

        if (resolutionDefinition != null)
        {
            proposition = resolutionDefinition.GetResolutionProposition();
            proposition.Proposer = LoadPlayer(br);
            proposition.VoteForCancel = br.ReadBoolean();
            proposition.VotingTime = br.ReadInt32();
            proposition.TimeDuration = br.ReadInt32();
            LoadPlayerList(br, proposition.SupportersList);
            LoadPlayerList(br, proposition.DefinedTargetPlayers);
            LoadPlayerList(br, proposition.TargetPlayers);
        }

        return proposition;
    }

    /// <summary>
    /// Searches the cached available list, so in a tutorial, definitions hidden there are not
    /// found.
    /// </summary>
    private ResolutionDefinition GetResolutionDefinition(string resolutionId)
    {
        List<ResolutionDefinition> availableDefinitions = GetAvailableResolutions();

        foreach (ResolutionDefinition currentDefinition in availableDefinitions)
        {
            if (currentDefinition.ResolutionId == resolutionId)
            {
                return currentDefinition;
            }
        }

        return null;
    }

    /// <summary>
    /// Writes the count first so that LoadPlayerList knows how many IDs to read.
    /// </summary>
    private void SavePlayerList(BinaryWriter bw, List<GlobalPlayer> playersList)
    {
        bw.Write(playersList.Count);

        foreach (GlobalPlayer currentPlayer in playersList)
        {
            bw.Write(currentPlayer.ID);
        }
    }

    private void LoadPlayerList(BinaryReader br, List<GlobalPlayer> playersList)
    {
        int playersCount = br.ReadInt32();

        for (int i = 0; i < playersCount; i++)
        {
            GlobalPlayer player = LoadPlayer(br);
            playersList.Add(player);
        }
    }

    /// <summary>
    /// Resolves a raw regular player ID through the countries provider.
    /// </summary>
    private GlobalPlayer LoadPlayer(BinaryReader br)
    {
        int playerId = br.ReadInt32();
        return CurrentManager.Countries.GetPlayerFromId(playerId);
    }

    /// <summary>
    /// Each entry is written as a player ID followed by the remaining duration.
    /// </summary>
    private void SavePlayersOnCooldown(BinaryWriter bw)
    {
        bw.Write(PlayersOnCooldown.Count);

        foreach (PlayerCooldown cooldown in PlayersOnCooldown)
        {
            int playerId = cooldown.Player.ID;
            int cooldownDuration = cooldown.Duration;
            bw.Write(playerId);
            bw.Write(cooldownDuration);
        }
    }

    /// <summary>
    /// Rebuilds each entry with the constructor, which zeroes Duration, then restores the saved
    /// duration.
    /// </summary>
    private void LoadPlayersOnCooldown(BinaryReader br)
    {
        int cooldownsCount = br.ReadInt32();

        for (int i = 0; i < cooldownsCount; i++)
        {
            int playerId = br.ReadInt32();
            int cooldownDuration = br.ReadInt32();

            GlobalPlayer gPlayer = CurrentManager.Countries.GetPlayerFromId(playerId);
            PlayerCooldown cooldown = new PlayerCooldown(gPlayer);
            cooldown.Duration = cooldownDuration;
            PlayersOnCooldown.Add(cooldown);
        }
    }

    private void SaveMembers(BinaryWriter bw)
    {
        bw.Write(CurrentMembers.Count);

        foreach (GlobalPlayer member in CurrentMembers)
        {
            bw.Write(member.ID);
        }
    }

    /// <summary>
    /// Resolves each saved ID back to a player in saved order, so seat order survives the round
    /// trip.
    /// </summary>
    private void LoadMembers(BinaryReader br)
    {
        int membersCount = br.ReadInt32();

        for (int i = 0; i < membersCount; i++)
        {
            int countryId = br.ReadInt32();
            GlobalPlayer member = CurrentManager.Countries.GetPlayerFromId(countryId);
            CurrentMembers.Add(member);
        }
    }

    /// <summary>
    /// Only players who already have an entry, which means current members, receive the cooldown.
    /// The duration is overwritten rather than added to; for example, 3 ticks left becomes 10 with
    /// the default setting.
    /// </summary>
    private void AddCooldownAfterProposition(GlobalPlayer playerWithCooldown)
    {
        foreach (PlayerCooldown cooldown in PlayersOnCooldown)
        {
            if (cooldown.Player == playerWithCooldown)
            {
                cooldown.Duration = CooldownTimeAfterProposition;
            }
        }
    }

    /// <summary>
    /// Registers with the global timer, starts the AI countdown at a full interval, and loads
    /// localization for every configured definition, including those hidden in the tutorial.
    /// </summary>
    public void OnStart()
    {
        GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);
        NextAiPropositionTime = DaysBetweenAiPropositions;

        bool isTutorial = GlobalManager.Instance.Scenario.isTutorial;

        foreach (ResolutionDefinition resolution in availableResolutions)
        {
            resolution.LoadLocalization();
        }
    }

    /// <summary>
    /// Starts a new term at once. DayWhenBeNextElection is left unchanged and no election
    /// notification is pushed, unlike in HandleCadence.
    /// </summary>
    public void ForceNewCadence()
    {
        nextElectionTime = cadenceDuration;
        ChooseNewMembers();
    }

    /// <summary>
    /// Same as ForceNewCadence, but reserves a seat for the human player if the ranking leaves them
    /// out.
    /// </summary>
    public void ForceNewCadenceWithHumanPlayer()
    {
        nextElectionTime = cadenceDuration;
        ChooseNewMembers(true);
    }

    /// <summary>
    /// Destroying a player who is not a member changes nothing here. For a member, their own open
    /// vote is cancelled first, then they are stripped from every other open vote, then their seat
    /// is removed.
    /// </summary>
    public void OnPlayerDestroy(GlobalPlayer player)
    {
        if (!IsMember(player))
        {
            return;
        }

        ResolutionProposition proposition;
        CurrentPropositions.TryGetValue(player, out proposition);

        if (proposition != null)
        {
            // If player has proposed something -> cancel voting
            CancelVoting(player, proposition);
        }

        foreach (ResolutionProposition tmpProposition in CurrentPropositions.Values)
        {
            // If other player has proposed something to this player -> remove this player as possible target
            tmpProposition.RemoveSupporter(player, false, true);
        }

        CurrentMembers.Remove(player);
    }

    /// <summary>
    /// Every cooldown counts down by one and stops at zero, as does the lobby cooldown.
    /// </summary>
    private void HandleCooldowns()
    {
        foreach (PlayerCooldown cooldown in PlayersOnCooldown)
        {
            cooldown.Decrease();
        }

        if (CurrentLobbyCooldown > 0)
        {
            CurrentLobbyCooldown--;
        }
    }

    /// <summary>
    /// Holds an election when the countdown is used up or the council is empty, so the first tick
    /// with no members elects at once. With cadenceDuration 100, the countdown runs from 100 down
    /// to 0 over 100 ticks and the election fires on the 101st.
    /// </summary>
    private void HandleCadence()
    {
        if (nextElectionTime <= 0 || currentMembers.Count == 0)
        {
            DayWhenBeNextElection = GlobalManager.Instance.timer.CurrTime + CadenceDuration;
            nextElectionTime = cadenceDuration;

            // The election notification is skipped when there were no members, as on the very
            // first election.
            if (currentMembers.Count > 0)
            {
                UNVotingNotification unVotingNotification = new UNVotingNotification();
                GlobalManager.Instance.notificationCenter.PushNotification(unVotingNotification);
            }

            ChooseNewMembers();
        }
        else
        {
            nextElectionTime--;
        }
    }

    /// <summary>
    /// When the scenario disables AI resolutions, the countdown is frozen too. An attempt happens
    /// only when the countdown expires and the vote would finish before the term ends; otherwise
    /// the interval restarts without one.
    /// </summary>
    private void HandleAIPropositions()
    {
        if (GlobalManager.Instance.Scenario.DisableAiResolutions)
        {
            return;
        }

        if (nextAiPropositionTime <= 0)
        {
            nextAiPropositionTime = DaysBetweenAiPropositions;
            int votingTime = GetVotingTime();

            if (votingTime < nextElectionTime)
            {
                TryToProposeByAi();
            }
        }
        else
        {
            nextAiPropositionTime--;
        }
    }

    /// <summary>
    /// Rebuilds the council from the economy ranking, takes up to membersAmount players from the
    /// top, and optionally forces the human in. It then announces joins and leaves, drops or resets
    /// open votes, and resets every cooldown to zero before raising OnUnitedNationNewCadence.
    /// </summary>
    private void ChooseNewMembers(bool humanIsRequired = false)
    {
        // The old list stays null when there were no members, which makes both HandleMemeberChange
        // calls return early, so the first election shows no join messages.
        List<GlobalPlayer> oldList = null;

        if (currentMembers.Count > 0)
        {
            oldList = new List<GlobalPlayer>(currentMembers);
        }

        currentMembers.Clear();
        // Refreshes the ranking so that PlayersByEconomy reflects current economies before seats
        // are taken from it.
        GlobalManager.Instance.economy.UpdateTopEconomyList(false);
        List<GlobalPlayer> sortedPlayers = GlobalManager.Instance.economy.PlayersByEconomy;

        bool foundHumanPlayer = false;

        for (int i = 0; i < sortedPlayers.Count && i < membersAmount; i++)
        {
            currentMembers.Add(sortedPlayers[i]);

            if (sortedPlayers[i].IsHumanPlayer)
            {
                foundHumanPlayer = true;
            }
        }

        // The human takes the lowest seat. For example, with 5 seats and the human ranked 8th, the
        // seats become ranks 1 to 4 plus the human.
        if (humanIsRequired && !foundHumanPlayer && currentMembers.Count > 0)
        {
            currentMembers.RemoveAt(currentMembers.Count - 1);
            currentMembers.Add(this.HumanPlayer);
        }

        // The first call announces players in the new list who were not in the old one as joining;
        // the second, with the arguments swapped, announces old members missing from the new list
        // as leaving.
        HandleMemeberChange(currentMembers, oldList, true);
        HandleMemeberChange(oldList, currentMembers, false);

        // Propositions are refreshed before cooldowns are recreated, and the result is that every
        // member of the new term starts with no cooldown.
        RefreshPropositions();
        CreateCooldowns();

        if (OnUnitedNationNewCadence != null)
        {
            OnUnitedNationNewCadence();
        }
    }

    /// <summary>
    /// Reports each player of currentList who is missing from newList, using the join texts when
    /// checkForAdd is true and the leave texts otherwise.
    /// </summary>
    private void HandleMemeberChange(List<GlobalPlayer> currentList, List<GlobalPlayer> newList, bool checkForAdd)
    {
        if (currentList == null || newList == null)
        {
            return;
        }

        if (countryJoinMessageText == null)
        {
            countryJoinMessageText = LanguageManager.Instance.GetValue(countryJoinMessageKey);
            countryLeaveMessageText = LanguageManager.Instance.GetValue(countryLeaveMessageKey);
            humanJoinMessageText = LanguageManager.Instance.GetValue(humanJoinMessageKey);
            humanLeaveMessageText = LanguageManager.Instance.GetValue(humanLeaveMessageKey);
        }

        for (int i = 0; i < currentList.Count; i++)
        {
            if (newList.FindIndex(gp => gp == currentList[i]) < 0)
            {
                GlobalPlayer player = currentList[i];

                if (checkForAdd)
                {
                    ShowJoinLeaveMessage(player, countryJoinMessageText, humanJoinMessageText);
                }
                else
                {
                    ShowJoinLeaveMessage(player, countryLeaveMessageText, humanLeaveMessageText);
                }
            }
        }
    }

    /// <summary>
    /// Every joining or leaving player gets a hint notification with the country name. When the
    /// player is human, an OK popup with the human-specific text is shown as well. The hint is
    /// marked as not needing localization because the text was already looked up.
    /// </summary>
    private void ShowJoinLeaveMessage(GlobalPlayer currPlayer, string hintText, string humanText)
    {
        HintNotification hintNotification = new HintNotification(hintText, currPlayer.Country.interialName, null);
        hintNotification.DontNeedLocalization = true;
        GlobalManager.Instance.notificationCenter.PushNotification(hintNotification);

        string title = LanguageManager.Instance.GetValue("UNITED_NATIONS");

        if (currPlayer.IsHumanPlayer)
        {
            UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, title, humanText, UiPopupSetupManager.PopupType.empty);
        }
    }

    /// <summary>
    /// Iterates over a copy because entries are removed from the dictionary in the loop. An open
    /// vote whose initiator kept a seat restarts with only the initiator supporting it and a full
    /// normal voting time. A vote whose initiator lost their seat is dropped without a popup or
    /// cooldown.
    /// </summary>
    private void RefreshPropositions()
    {
        List<ResolutionProposition> propositionsList = new List<ResolutionProposition>(CurrentPropositions.Values);

        foreach (ResolutionProposition proposition in propositionsList)
        {
            GlobalPlayer proposer = proposition.VoteForCancel ? proposition.CancelProposer : proposition.Proposer;

            if (currentMembers.Contains(proposer))
            {
                proposition.SupportersList.Clear();
                proposition.AddSupporter(proposer);
                proposition.VotingTime = VotingTime;
            }
            else
            {
                CurrentPropositions.Remove(proposer);
            }
        }
    }

    /// <summary>
    /// Non-human members are tried in seat order. An eligible member first tries a cancellation,
    /// then a new proposition, and the loop stops at the first member whose attempt returns true.
    /// That can happen even when no proposition was submitted; see the overload below.
    /// </summary>
    private void TryToProposeByAi()
    {
        for (int i = 0; i < currentMembers.Count; i++)
        {
            GlobalPlayer member = currentMembers[i];

            if (member.IsHumanPlayer)
            {
                continue;
            }

            if (CheckIfCanPropose(member))
            {
                // Try to cancel or try to add new resolution
                if (TryToCancelByAi(member) || TryToProposeByAi(member))
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Skips definitions that already have an open or approved proposition, and rolls each
    /// remaining one with the definition's probability. A positive roll builds a proposition, which
    /// is submitted only if the support check also passes. The return value is the last roll made,
    /// so true does not guarantee that a proposition was submitted.
    /// </summary>
    private bool TryToProposeByAi(GlobalPlayer member)
    {
        bool shouldProposeSomething = false;
        List<ResolutionDefinition> definitions = GetAvailableResolutions();

        foreach (ResolutionDefinition definition in definitions)
        {
            if (CheckIfResolutionProposed(definition))
            {
                continue;
            }

            shouldProposeSomething = definition.ProposeProbability.CheckIfShouldPropose(member, this, false);

            if (shouldProposeSomething)
            {
                ResolutionProposition proposition = definition.GetResolutionProposition();
                proposition.Proposer = member;

                if (CheckIfShouldProposeBySupportersPercentage(proposition))
                {
                    AddResolutionProposition(proposition);
                    break;
                }
            }
        }

        return shouldProposeSomething;
    }

    /// <summary>
    /// Counts the AI members who would accept, but divides by all members, human seats included.
    /// For example, 3 accepting out of 5 seats gives 0.6, which the curve maps to a probability
    /// compared against a uniform roll between 0 and 1.
    /// </summary>
    private bool CheckIfShouldProposeBySupportersPercentage(ResolutionProposition proposition)
    {
        float supportersCount = 0;

        for (int i = 0; i < CurrentMembers.Count; i++)
        {
            GlobalPlayer tmpPlayer = CurrentMembers[i];

            if (!tmpPlayer.IsHumanPlayer && proposition.MemberShouldAccept(tmpPlayer))
            {
                supportersCount++;
            }
        }

        float supportersPercentage = supportersCount / CurrentMembers.Count;
        float propability = AiProposeProbabilityBySupport.Evaluate(supportersPercentage);
        float randomPropability = UnityEngine.Random.Range(0f, 1f);
        return randomPropability <= propability;
    }

    /// <summary>
    /// True while a proposition with the same ResolutionId is either open or approved, which keeps
    /// AI members from proposing it again.
    /// </summary>
    public bool CheckIfResolutionProposed(ResolutionDefinition definition)
    {
        foreach (ResolutionProposition tmpProposition in CurrentPropositions.Values)
        {
            if (tmpProposition.ResolutionId == definition.ResolutionId)
            {
                return true;
            }
        }

        ResolutionProposition approvedProposition = 
            ApprovedResolutions.Find(tmpResolution => tmpResolution.ResolutionId == definition.ResolutionId);

        if (approvedProposition != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Considers approved resolutions that may be cancelled and that the member did not propose,
    /// and rolls each with the cancel flag set. On the first positive roll, the member becomes
    /// CancelProposer and the same object is submitted as a cancel vote.
    /// </summary>
    private bool TryToCancelByAi(GlobalPlayer member)
    {
        bool shouldProposeSomething = false;

        foreach (ResolutionProposition proposition in ApprovedResolutions)
        {
            if (!CheckIfCancelCanBeProposed(proposition) || proposition.Proposer == member)
            {
                continue;
            }

            shouldProposeSomething = proposition.ProposeProbability.CheckIfShouldPropose(member, this, true);

            if (shouldProposeSomething)
            {
                proposition.CancelProposer = member;
                AddResolutionProposition(proposition, true);
                break;
            }
        }

        return shouldProposeSomething;
    }

    /// <summary>
    /// Finished votes are collected and removed after the loop, because removing from a dictionary
    /// while enumerating it throws. Each open vote is re-polled first, so AI support reflects the
    /// current state before the vote is settled.
    /// </summary>
    private void HandleCurrentPropositions()
    {
        List<GlobalPlayer> propositionsToRemove = new List<GlobalPlayer>();

        foreach (GlobalPlayer proposer in CurrentPropositions.Keys)
        {
            ResolutionProposition curentProposition = CurrentPropositions[proposer];
            HandleVotes(curentProposition);

            if (!curentProposition.VotingInProgress)
            {
                TryToActivateResolution(curentProposition);
                // The cooldown goes to the dictionary key, which is the initiator of the vote.
                AddCooldownAfterProposition(proposer);
                propositionsToRemove.Add(proposer);
            }
            else
            {
                // Voting time is lowered only while voting is still in progress, after this tick's
                // poll.
                curentProposition.VotingTime--;
            }
        }

        //The loop is finished, now time to remove any finished propositions
        ClearPropositions(propositionsToRemove);
    }

    /// <summary>
    /// Each non-human member's support is re-evaluated on every call, so AI votes can change during
    /// voting. The human player's vote is left as it was.
    /// </summary>
    private void HandleVotes(ResolutionProposition currentProposition)
    {
        foreach (GlobalPlayer member in currentMembers)
        {
            if (member == HumanPlayer)
            {
                continue;
            }

            if (currentProposition.MemberShouldAccept(member))
            {
                currentProposition.AddSupporter(member);
            }
            else
            {
                currentProposition.RemoveSupporter(member, currentProposition.VoteForCancel);
            }
        }
    }

    private void HandleApprovedResolutions()
    {
        //We are using reverse for loop to be able to add and remove resolutions to the main list
        for (int i = ApprovedResolutions.Count - 1; i >= 0; i--)
        {
            ResolutionProposition resolution = ApprovedResolutions[i];
            TryToDeactivateResolution(resolution);
        }
    }

    /// <summary>
    /// For a normal vote, a positive result activates the resolution and adds it to the approved
    /// list. For a cancel vote, a positive result deactivates it and removes it. The popup's human
    /// check uses the original Proposer in both cases. A failed cancel vote has its flag cleared so
    /// the resolution stays in force as a normal resolution. Events fire whatever the result.
    /// </summary>
    private void TryToActivateResolution(ResolutionProposition proposition)
    {
        if (proposition.IsVotingIsPositive())
        {
            if (!proposition.VoteForCancel)
            {
                proposition.ActivateResolution();
                ApprovedResolutions.Add(proposition);
            }
            else
            {
                proposition.DeactivateResolution();
                ApprovedResolutions.Remove(proposition);
            }

            ResolutionSuccessPopup(proposition, proposition.VoteForCancel, proposition.Proposer.IsHumanPlayer);
        }
        else
        {
            ResolutionFailPopup(proposition, proposition.VoteForCancel, proposition.Proposer.IsHumanPlayer);

            if (proposition.VoteForCancel)
            {
                proposition.VoteForCancel = false;
            }
        }

        HandleEvents(proposition);
    }

    /// <summary>
    /// Splits every member except the initiator into supporters and non-supporters, then fires the
    /// configured event on each group with the initiator as owner.
    /// </summary>
    private void HandleEvents(ResolutionProposition proposition)
    {
        List<EffectTarget> supporters = new List<EffectTarget>();
        List<EffectTarget> enemies = new List<EffectTarget>();
        List<GlobalPlayer> splayers = proposition.SupportersList;
        GlobalPlayer proposer = proposition.VoteForCancel ? proposition.CancelProposer : proposition.Proposer;

        foreach (GlobalPlayer gPlayer in CurrentMembers)
        {
            if (gPlayer == proposer)
            {
                continue;
            }

            if (splayers.Contains(gPlayer))
            {
                supporters.Add(new EffectTarget(gPlayer));
            }
            else
            {
                enemies.Add(new EffectTarget(gPlayer));
            }
        }

        StartEvent(proposer, EventToStartOnSupporters, supporters);
        StartEvent(proposer, EventToStartOnHaters, enemies);
    }

    /// <summary>
    /// Does nothing for an empty group, an unknown event ID, or an event without options. Otherwise
    /// it works on a copy so that the stored event's targets are not overwritten, and applies the
    /// copy's first option.
    /// </summary>
    private void StartEvent(GlobalPlayer owner, string eventId, List<EffectTarget> targetsList)
    {
        if (targetsList.Count == 0)
        {
            return;
        }

        EventManager eventManager = GlobalManager.Instance.events;
        WorldEvent worldEvent = eventManager.GetEventById(eventId);

        if (worldEvent == null || worldEvent.options.Count == 0)
        {
            return;
        }
         
        WorldEvent worldEventCopy = worldEvent.GetCopy();
        worldEventCopy.SelectedTargets = targetsList;
        eventManager.SelectEventOption(worldEventCopy, worldEventCopy.options[0], owner, true);
    }

    /// <summary>
    /// The title is shared. The text is the success or cancel-success text, with the resolution
    /// name filling {0}. A human proposer sees an immediate popup with the success sound; otherwise
    /// a popup notification is queued whose button opens the council window.
    /// </summary>
    private void ResolutionSuccessPopup(ResolutionDefinition resolution, bool cancelResolution, bool proposedByHumman)
    {
        if (resolution == null)
        {
            return;
        }

        LanguageManager languageManager = LanguageManager.Instance;

        string title = languageManager.GetValue(ResolutionPopupTitleKey);
        string text = string.Empty;

        if (!cancelResolution)
        {
            text = languageManager.GetValue(ResolutionPopupTextKey);
        }
        else
        {
            text = languageManager.GetValue(resolutionCancelPopupTextKey);
        }

        string resolutionName = resolution.ResolutionName;
        text = String.Format(text, resolutionName);

        if (proposedByHumman)
        {
            UnityUiRoot.Instance.PopupWindow.SetupOpenSound(GlobalManager.Instance.SoundManager.VotingSuccessSound);
            UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, title, text, UiPopupSetupManager.PopupType.resolutionVote);
        }
        else
        {
            UiUnitedNationWindow unWindow = UnityUiRoot.Instance.UnityNationsWindow;
            string buttonText = LanguageManager.Instance.GetValue(showWIndowPopupButtonKey);
            UiWindowsManager.PopupDescription description = new UiWindowsManager.PopupDescription(title, text, null, () => unWindow.Show(), false, true, null, UiPopupSetupManager.PopupType.resolutionVote, null, buttonText);
            GlobalManager.Instance.notificationCenter.PushNotification(new PopupNotification(description, GameNotificationCategory.POPUPS));
        }
    }

    /// <summary>
    /// The text is chosen by whether CancelProposer is set, not by VoteForCancel. Nothing is shown
    /// for a human initiator. The message gets the initiator's country name as {0} and the
    /// resolution name as {1}.
    /// </summary>
    private void AiProposedPopup(ResolutionProposition proposition)
    {
        if (proposition == null || proposition.Proposer == null)
        {
            return;
        }

        GlobalPlayer proposer;
        string text;

        if (proposition.CancelProposer == null)
        {
            proposer = proposition.Proposer;
            text = AiProposedText;
        }
        else
        {
            proposer = proposition.CancelProposer;
            text = AiProposedCancelText;
        }

        if (proposer.IsHumanPlayer)
        {
            return;
        }

        LanguageManager languageManager = LanguageManager.Instance;

        string title = languageManager.GetValue(AiProposedTitle);
        string message = languageManager.GetValue(text);
        string resolutionName = proposition.ResolutionName;
        message = String.Format(message, proposer.Country.interialName, resolutionName);

        UiUnitedNationWindow unWindow = UnityUiRoot.Instance.UnityNationsWindow;
        string buttonText = LanguageManager.Instance.GetValue(showWIndowPopupButtonKey);
        UiWindowsManager.PopupDescription description = new UiWindowsManager.PopupDescription(title, message, null, () => unWindow.Show(), false, true, null, UiPopupSetupManager.PopupType.resolutionAdd, null, buttonText);
        GlobalManager.Instance.notificationCenter.PushNotification(new PopupNotification(description, GameNotificationCategory.POPUPS));
    }

    /// <summary>
    /// Mirrors ResolutionSuccessPopup with the fail texts, fail sound and no-vote popup type.
    /// </summary>
    private void ResolutionFailPopup(ResolutionDefinition resolution, bool cancelResolution, bool proposedByHumman)
    {
        if (resolution == null)
        {
            return;
        }

        LanguageManager languageManager = LanguageManager.Instance;

        string title = languageManager.GetValue(ResolutionPopupFailTitleKey);
        string text = string.Empty;

        if (!cancelResolution)
        {
            text = languageManager.GetValue(ResolutionPopupFailTextKey);
        }
        else
        {
            text = languageManager.GetValue(resolutionCancelPopupFailTextKey);
        }

        string resolutionName = resolution.ResolutionName;
        text = String.Format(text, resolutionName);

        if (proposedByHumman)
        {
            UnityUiRoot.Instance.PopupWindow.SetupOpenSound(GlobalManager.Instance.SoundManager.VotingFailSound);
            UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, title, text, UiPopupSetupManager.PopupType.resolutionNoneVote);
        }
        else
        {
            UiUnitedNationWindow unWindow = UnityUiRoot.Instance.UnityNationsWindow;
            string buttonText = LanguageManager.Instance.GetValue(showWIndowPopupButtonKey);
            UiWindowsManager.PopupDescription description = new UiWindowsManager.PopupDescription(title, text, null, () => unWindow.Show(), false, true, null, UiPopupSetupManager.PopupType.resolutionNoneVote, null, buttonText);
            GlobalManager.Instance.notificationCenter.PushNotification(new PopupNotification(description, GameNotificationCategory.POPUPS));
        }
    }

	/// <summary>
	/// An expired resolution is deactivated and removed. Otherwise, only resolutions with a
	/// duration count down, one per tick.
	/// </summary>
	private void TryToDeactivateResolution (ResolutionProposition resolution)
	{
		if (resolution.ResolutionExpired) 
		{
			resolution.DeactivateResolution ();
			ApprovedResolutions.Remove (resolution);
		} 
		else if (resolution.HasDuration) 
		{
			resolution.TimeDuration -= 1;
		}
	}

    private void ClearPropositions(List<GlobalPlayer> proposersList)
    {
        foreach (GlobalPlayer proposer in proposersList)
        {
            currentPropositions.Remove(proposer);
        }
    }

    /// <summary>
    /// Sorts by GDP in descending order. For example, GDP 500 against 300 compares as 1, and
    /// negated gives -1, so 500 comes first.
    /// </summary>
    private int GDPComparer(GlobalPlayer currentPlayer, GlobalPlayer nextPlayer)
    {
        int currentGDP = currentPlayer.Economy.GDP.ParameterValue;
        int nextGDP = nextPlayer.Economy.GDP.ParameterValue;
        return currentGDP.CompareTo(nextGDP) * -1;
    }

    /// <summary>
    /// Discards every existing cooldown and gives each current member a fresh one at zero.
    /// </summary>
    private void CreateCooldowns()
    {
        PlayersOnCooldown.Clear();

        foreach (GlobalPlayer gPlayer in currentMembers)
        {
            PlayersOnCooldown.Add(new PlayerCooldown(gPlayer));
        }
    }

    /// <summary>
    /// Restores the timers and recomputes the absolute election time from the current time. It then
    /// replaces members and clears both proposition collections before refilling them. Approved
    /// propositions are loaded with their effects restored; open votes go into the dictionary under
    /// their initiator.
    /// </summary>
    public void LoadValues(ResolutionsManagerSaveState source)
    {
        NextAiPropositionTime = source.NextAiPropositionTime;
        NextElectionTime = source.NextElectionTime;
        DayWhenBeNextElection = NextElectionTime + GlobalManager.Instance.timer.GetCurentTime();

        ApprovedResolutions.Clear();
        CurrentPropositions.Clear();
        CurrentMembers = new List<GlobalPlayer>();

        LoadPlayersListById(source.MembersIdList, CurrentMembers);
        LoadPropositions(source.ApprovedResolutions, ApprovedResolutions, null, true);
        LoadPropositions(source.CurrentPropositions, null, CurrentPropositions);
        LoadCooldowns(source);
    }

    /// <summary>
    /// Members are stored as save IDs, so temporary players carry the offset. Open votes are
    /// flattened into a list, and LoadPropositions rebuilds their keys.
    /// </summary>
    public ResolutionsManagerSaveState GetManagerSaveState()
    {
        ResolutionsManagerSaveState state = new ResolutionsManagerSaveState();
        state.NextAiPropositionTime = NextAiPropositionTime;
        state.NextElectionTime = NextElectionTime;
        state.ApprovedResolutions = ApprovedResolutions;
        state.CurrentPropositions = new List<ResolutionProposition>(CurrentPropositions.Values);
        state.CooldownList = PlayersOnCooldown;
        state.CurrentLobbyCooldown = CurrentLobbyCooldown;

        // Save members
        List<int> members = new List<int>();

        for (int i = 0; i < currentMembers.Count; i++)
        {
            GlobalPlayer tmpPlayer = currentMembers[i];
            members.Add(GetPlayerSaveID(tmpPlayer));
        }

        state.MembersIdList = members;

        return state;
    }

    /// <summary>
    /// Reuses the saved cooldown objects, re-linking each to its player through PlayerId. Entries
    /// whose player cannot be resolved are dropped.
    /// </summary>
    private void LoadCooldowns(ResolutionsManagerSaveState source)
    {
        PlayersOnCooldown.Clear();
        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;

        foreach (PlayerCooldown cooldown in source.CooldownList)
        {
            GlobalPlayer gPlayer = GetPlayerFromID(cooldown.PlayerId);

            if (gPlayer != null)
            {
                cooldown.Player = gPlayer;
                PlayersOnCooldown.Add(cooldown);
            }
        }

        CurrentLobbyCooldown = source.CurrentLobbyCooldown;
    }

    /// <summary>
    /// Each saved record is rebuilt as a fresh proposition from its definition, and records with
    /// unknown definitions are skipped. Player references are resolved through GetPlayerFromID, so
    /// IDs stored with the temporary offset resolve correctly.
    /// </summary>
    private void LoadPropositions(List<ResolutionProposition> sourceList, List<ResolutionProposition> destinationList, 
        Dictionary<GlobalPlayer, ResolutionProposition> destinationDictionary, bool loadEffects = false)
    {
        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;

        foreach (ResolutionProposition currentProposition in sourceList)
        {
            ResolutionDefinition definition = GetResolutionDefinition(currentProposition.ResolutionId);

            if (definition != null)
            {
                ResolutionProposition proposition = definition.GetResolutionProposition();
                proposition.Proposer = GetPlayerFromID(currentProposition.ProposerID);

                if (currentProposition.IsCancelProposer)
                {
                    proposition.CancelProposer = GetPlayerFromID(currentProposition.CancelProposerID);
                }

                proposition.VoteForCancel = currentProposition.VoteForCancel;
                proposition.VotingTime = currentProposition.VotingTime;
                proposition.TimeDuration = currentProposition.TimeDuration;

                LoadPlayersListById(currentProposition.SupportersIdsList, proposition.SupportersList);
                LoadPlayersListById(currentProposition.DefinedTargetPlayersIdList, proposition.DefinedTargetPlayers);
                LoadPlayersListById(currentProposition.TargetPlayersIdList, proposition.TargetPlayers);
                LoadLobbyById(currentProposition.LobbyIdsAndValues, proposition.Rating.LobbyPoints);

                // Uses the same initiator key as AddResolutionProposition. A record without a
                // resolvable initiator is left out of the dictionary.
                GlobalPlayer dictionaryKey = proposition.VoteForCancel ? proposition.CancelProposer : proposition.Proposer;

                if (destinationDictionary != null && dictionaryKey != null)
                {
                    destinationDictionary.Add(dictionaryKey, proposition);
                }

                if (destinationList != null)
                {
                    destinationList.Add(proposition);
                }

                if (loadEffects)
                {
                    LoadPropositionEffects(proposition);
                }
            }
        }
    }

    /// <summary>
    /// Links each effect to the proposer and marks it as already active. If any effect is
    /// ATTACK_TARGET, notifications are re-added for the actual targets.
    /// </summary>
    private void LoadPropositionEffects(ResolutionProposition proposition)
    {
        List<ResolutionEffect> propositionEffects = proposition.Effects;
        GlobalPlayer proposable = proposition.Proposer;
        bool addNotificiations = false;

        foreach (ResolutionEffect effect in propositionEffects)
        {
            if (effect != null)
            {
                effect.Proposer = proposable;
                effect.AlreadyActive = true;
                
                if (effect.CurrentEffectType == ResolutionEffect.EffectType.ATTACK_TARGET)
                {
                    addNotificiations = true;
                }
            }
        }

        if (addNotificiations)
        {
            proposition.AddNotifications(proposition.TargetPlayers);
        }
    }

    /// <summary>
    /// Replaces the lobby support table with the saved points, skipping players that no longer
    /// resolve. A null table leaves nothing to fill.
    /// </summary>
    private void LoadLobbyById(List<Pair<int, float>> idList, Dictionary<GlobalPlayer, ResolutionRating.LobbySupport> dictionaryToUse)
    {
        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;

        if (dictionaryToUse == null)
        {
            return;
        }

        dictionaryToUse.Clear();

        foreach (Pair<int, float> idAndPoints in idList)
        {
            GlobalPlayer gPlayer = GetPlayerFromID(idAndPoints.Key);

            if (gPlayer != null)
            {
                dictionaryToUse.Add(gPlayer, new ResolutionRating.LobbySupport(idAndPoints.Value));
            }
        }
    }

    /// <summary>
    /// Appends resolved players in saved order and skips IDs that no longer resolve.
    /// </summary>
    private void LoadPlayersListById(List<int> idList, List<GlobalPlayer> destinationList)
    {
        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;

        foreach (int playerId in idList)
        {
            GlobalPlayer gPlayer = GetPlayerFromID(playerId);

            if (gPlayer != null)
            {
                destinationList.Add(gPlayer);
            }
        }
    }

    /// <summary>
    /// A null player is saved as -1. A temporary player's ID is shifted by
    /// SAVE_TEMP_PLAYER_ID_OFFSET; for example, 7 becomes 10007.
    /// </summary>
    public static int GetPlayerSaveID(GlobalPlayer player)
    {
        if (player == null)
        {
            return -1;
        }

        if (player.IsTemporaryPlayer)
        {
            return player.ID + SAVE_TEMP_PLAYER_ID_OFFSET;
        }
        else
        {
            return player.ID;
        }
    }

    /// <summary>
    /// IDs above the offset go to the temporary-player lookup with the offset ID passed on
    /// unchanged. All others, including -1, go to the regular lookup. Null is returned while no
    /// countries provider exists.
    /// </summary>
    public static GlobalPlayer GetPlayerFromID(int id)
    {
        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;

        if (countriesProvider == null)
        {
            return null;
        }

        if (id > SAVE_TEMP_PLAYER_ID_OFFSET)
        {
            return countriesProvider.GetTemoraryPlayerFromId(id);
        }
        else
        {
            return countriesProvider.GetPlayerFromId(id);
        }
    }

    /// <summary>
    /// Class that represents player cooldown info.
    /// </summary>
    public class PlayerCooldown
    {
        public PlayerCooldown() { }

        /// <summary>
        /// A new entry starts at zero, which GetProposerCooldown treats as free to propose.
        /// </summary>
        public PlayerCooldown(GlobalPlayer player)
        {
            Player = player;
            Duration = 0;
        }

        public int Duration
        {
            get;
            set;
        }

        /// <summary>
        /// Player ID carried in save data; LoadCooldowns uses it to set Player again.
        /// </summary>
        public int PlayerId
        {
            get;
            set;
        }

        public GlobalPlayer Player
        {
            get;
            set;
        }

        /// <summary>
        /// Stops at zero, so HandleCooldowns can call this on every tick without the duration going
        /// negative.
        /// </summary>
        public void Decrease()
        {
            if (Duration > 0)
            {
                Duration--;
            }
        }
    }
}
