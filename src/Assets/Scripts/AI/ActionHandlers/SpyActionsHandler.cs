/*
 * Lets an AI player launch spy operations against other countries, but only while it ranks among
 * the first few entries of the world economy list. HandleAction sets up shared game references on
 * its first call and groups the configured operations by the political system that may start them.
 * It then runs on a cooldown. Each time it runs, it walks the operations for the player's current
 * system in list order, scores every eligible target and rolls against the best score. It stops at
 * the first operation that actually starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpyActionsHandler : ActionHandler
{
    [SerializeField]
    private bool showDebugMode;

    [SerializeField]
    private bool clearDebugLogOnNextCalculation;

    /// <summary>
    /// How many leading entries of PlayersByEconomy count as top economies. The handler does
    /// nothing if there are fewer players than this.
    /// </summary>
    public int topEconomyLimit = 5;

    /// <summary>
    /// Number of HandleAction calls skipped after each handled call, so one call in every
    /// handlerInterval + 1 is handled.
    /// </summary>
    public int handlerInterval = 10;

    [SerializeField]
    public List<AISpySettings> spyOperationsList = new List<AISpySettings>();

    /// <summary>
    /// Built once from spyOperationsList by MapSystemSettings. Keeps each system's operations in
    /// their original list order, and that order sets their priority.
    /// </summary>
    private Dictionary<PoliticSystem.Type, List<AISpySettings>> operationsBySystem = new Dictionary<PoliticSystem.Type, List<AISpySettings>>();

    /// <summary>
    /// True until the first HandleAction call has pulled references from GlobalManager.Instance and
    /// built operationsBySystem.
    /// </summary>
    private bool SetReferences = true;

    [SerializeField]
    private List<string> debugInfo = new List<string>();

    [SerializeField]
    private List<string> topScoreDebug = new List<string>();

    public SpyActionsHandler()
    {
        this.handlerName = "Spy actions handler";
        HandlerType = Type.SpyActionsHandler;
    }

    public int TopEconomyLimit
    {
        get
        {
            return topEconomyLimit;
        }

        set
        {
            topEconomyLimit = value;
        }
    }

    public int HandlerInterval
    {
        get
        {
            return handlerInterval;
        }

        set
        {
            handlerInterval = value;
        }
    }

    public List<AISpySettings> SpyOperationsList
    {
        get
        {
            return spyOperationsList;
        }

        set
        {
            spyOperationsList = value;
        }
    }

    protected GlobalManager CurrentGlobalManager { get; set; }

    protected WorldEconomy CurrentWorldEconomy { get; set; }

    protected Timer GameTimer { get; set; }

    protected CountriesProvider CountryProvider { get; set; }

    protected ProgramManager CurrentProgramManager { get; set; }

    public int HandleCooldown { get; private set; }

    /// <summary>
    /// Read on every call, so a change of political system switches to another operation list with
    /// no rebuild.
    /// </summary>
    protected PoliticSystem.Type CurrentSystemType
    {
        get
        {
            return CurrentPlayer.PoliticSystem.type;
        }
    }

    /// <summary>
    /// A non-positive cooldown counts as ready, so the negative values left by repeated decrements
    /// do no harm.
    /// </summary>
    protected bool ShouldHandle
    {
        get
        {
            if (HandleCooldown > 0 || CurrentWorldEconomy.PlayersByEconomy.Count < topEconomyLimit)
            {
                return false;
            }

            // GetRange cannot overflow here, because the count check above guarantees at least
            // topEconomyLimit entries.
            List<GlobalPlayer> topEconomiesList = CurrentWorldEconomy.PlayersByEconomy.GetRange(0, topEconomyLimit);
            bool isCurrentPlayerWealthy = topEconomiesList.Contains(CurrentPlayer);
            return isCurrentPlayerWealthy;
        }
    }

    public override void Initialize(AIPlayer aiPlayer)
    {
        SetAIPlayer(aiPlayer);
    }

    public override void HandleAction()
    {
        if (SetReferences)
        {
            CurrentGlobalManager = GlobalManager.Instance;
            CurrentWorldEconomy = GlobalManager.Instance.economy;
            GameTimer = GlobalManager.Instance.timer;
            CountryProvider = GlobalManager.Instance.Countries;
            CurrentProgramManager = GlobalManager.Instance.programs;
            // Random first delay so that AI players copied from one template do not all act on the
            // same call.
            HandleCooldown = GetRandomStartDay();
            MapSystemSettings();
            SetReferences = false;
        }

        // When this is false the cooldown still drops by one per call and keeps going below zero.
        if (ShouldHandle)
        {
            int currentDay = GameTimer.GetCurentTime();
            List<AISpySettings> currentOperationsList = null;
            operationsBySystem.TryGetValue(CurrentSystemType, out currentOperationsList);

            if (currentOperationsList == null)
            {
                // This return skips the cooldown reset and the decrement, so the check repeats on
                // the next call.
                return;
            }

            List<GlobalPlayer> playersList = CountryProvider.Gplayers;
            foreach (AISpySettings currentOperation in currentOperationsList)
            {
                bool hasStarted = HandleCurrentSpyOperation(currentOperation, playersList, currentDay);
                if (hasStarted)
                {
                    // At most one operation starts per handled call. Earlier entries in the list
                    // take precedence.
                    break;
                }
            }

            // Set one above the interval because the decrement below runs straight after. With an
            // interval of 10, the cooldown lands at 10, then ten calls are skipped and the
            // eleventh is handled.
            HandleCooldown = HandlerInterval + 1;
        }

        HandleCooldown--;
    }

    public override ActionHandler GetCopyFor(AIPlayer aiPlayer)
    {
        GameObject newObject = new GameObject();
        SpyActionsHandler newHandler = newObject.AddComponent<SpyActionsHandler>();
        // Assigns the same list reference, so every copy reads the same AISpySettings entries.
        newHandler.SpyOperationsList = SpyOperationsList;
        newHandler.HandlerInterval = HandlerInterval;
        newHandler.TopEconomyLimit = TopEconomyLimit;
        newHandler.showDebugMode = showDebugMode;
        newHandler.Initialize(aiPlayer);
        return newHandler;
    }

    private bool HandleCurrentSpyOperation(AISpySettings currentOperation, List<GlobalPlayer> playersList, int currentDay)
    {
        bool isOperationAvailable = currentDay >= currentOperation.DayWhenActive;
        if (!isOperationAvailable)
        {
            return false;
        }

        GlobalPlayer currentTarget = null;
        float targetScore = -1;
        // currentTarget stays null if no player passes CheckOperationRequirements, and
        // TryToStartOperation then returns false.
        HandlePlayers(playersList, currentOperation, out currentTarget, out targetScore);

        bool hasOperationStarted = TryToStartOperation(currentOperation, currentTarget, targetScore, currentDay);
        return hasOperationStarted;
    }

    /// <summary>
    /// Keeps the highest score among eligible players. The null check makes the first eligible
    /// player win even when its score is below -1. Score = (base points + random bonus) ×
    /// multiplier. For example, 30 points plus a bonus of 5 with a multiplier of 2 gives 70.
    /// </summary>
    private void HandlePlayers(List<GlobalPlayer> playersList, AISpySettings currentOperation, out GlobalPlayer selectedTarget, out float targetScore)
    {
        selectedTarget = null;
        targetScore = -1;

        foreach (GlobalPlayer currentTarget in playersList)
        {
            bool canUseOperation = CheckOperationRequirements(currentTarget, currentOperation);
            if (!canUseOperation)
            {
                continue;
            }

            float currentPoints = currentOperation.GetPointsForPlayer(CurrentPlayer, currentTarget);
            float additionalRandomPoints = Random.Range(0, currentOperation.AdditionalRandomRange);
            currentPoints += additionalRandomPoints;
            currentPoints *= currentOperation.ProbabilityMultiplier;

            if (currentPoints > targetScore || selectedTarget == null)
            {
                targetScore = currentPoints;
                selectedTarget = currentTarget;
            }
        }
    }

    private bool CheckOperationRequirements(GlobalPlayer currentTarget, AISpySettings currentOperation)
    {
        if (currentTarget == CurrentPlayer)
        {
            return false;
        }

        if (currentOperation.OnlyForAdjacentCountries && !CurrentPlayer.HasAdjacentProvinces(currentTarget))
        {
            return false;
        }

        if (currentOperation.RequiresBlock && currentTarget.MemberOfBlock == null)
        {
            return false;
        }

        if (currentOperation.RequiresNuclearWarheads && currentTarget.NuclearPotential.WarheadsNumber == 0)
        {
            return false;
        }

        if (currentOperation.RequiresStockExchange && !currentTarget.Economy.StockExchange.IsStockExchangeOpen)
        {
            return false;
        }

        // This operation may only target countries outside any block, or the leader of their own
        // block.
        if (currentOperation.OperationType == Program.ProgramType.spyLoseArmyMorale)
        {
            Block memeberBlock = currentTarget.MemberOfBlock;
            return memeberBlock == null || memeberBlock.Leader == currentTarget;
        }

        return true;
    }

    private bool TryToStartOperation(AISpySettings currentOperation, GlobalPlayer targetPlayer, float probability, int currentDay)
    {
        // The winning score also serves as the percentage chance of starting.
        if (targetPlayer != null && CheckProbability(probability))
        {
            return StartOperation(currentOperation, targetPlayer, currentDay);
        }

        return false;
    }

    private bool StartOperation(AISpySettings currentOperation, GlobalPlayer targetPlayer, int currentDay)
    {
        Program spyOperation = CurrentProgramManager.GetSpyOperation(currentOperation.OperationType);
        if (spyOperation != null)
        {
            PlayerProvince selectedProvince = null;
            List<PlayerProvince> adjacentProvinces = CurrentPlayer.GetProvincesAdjacentTo(targetPlayer);

            // This operation needs an adjacent province that is not yet in the player's country
            // core. If none is left, it fails instead of falling back to any target province.
            if (currentOperation.OperationType == Program.ProgramType.spyMakeCoreProvince)
            {
                if (adjacentProvinces.Count == 0)
                {
                    return false;
                }

                // The loop runs backwards so that RemoveAt does not shift the indices still to be
                // checked.
                for (int index = adjacentProvinces.Count - 1; index >= 0; index--)
                {
                    if (CurrentPlayer.Country.ProvinceInCountryCore(adjacentProvinces[index].Prov.id))
                    {
                        adjacentProvinces.RemoveAt(index);
                    }
                }

                if (adjacentProvinces.Count == 0)
                {
                    return false;
                }
            }

            // Other operations prefer a province next to the player's own land and otherwise pick
            // any province of the target. The result is null if the target has no provinces.
            if (adjacentProvinces.Count > 0)
            {
                selectedProvince = GetRandomProvince(adjacentProvinces);
            }
            else
            {
                selectedProvince = GetRandomProvince(targetPlayer.Provinces);
            }

            CurrentPlayer.Programs.ImplementProgram(spyOperation, targetPlayer, selectedProvince);
            // Recorded only after ImplementProgram, so operations that fail to start leave the
            // last-used day unchanged.
            currentOperation.LastTimeUsed = currentDay;
            return true;
        }

        return false;
    }

    private PlayerProvince GetRandomProvince(List<PlayerProvince> provincesList)
    {
        if (provincesList == null || provincesList.Count == 0)
        {
            return null;
        }

        int index = Random.Range(0, provincesList.Count);
        PlayerProvince selectedProvince = provincesList[index];
        return selectedProvince;
    }

    private bool CheckProbability(float probability)
    {
        // Scores are clamped to 0–100, so 100 or more always passes. A score of 70 passes when the
        // roll from 0 to 100 is at most 70, about 70% of the time.
        float totalProbability = Mathf.Clamp(probability, 0, 100f);
        float randomProbability = Random.Range(0, 100f);
        bool isSuccessful = randomProbability <= totalProbability;
        return isSuccessful;
    }

    /// <summary>
    /// Adds without clearing first. It runs only once, behind the SetReferences flag, so no
    /// duplicates appear.
    /// </summary>
    private void MapSystemSettings()
    {
        foreach (AISpySettings currentSetting in SpyOperationsList)
        {
            List<AISpySettings> systemOperationList = null;
            PoliticSystem.Type currentSystemType = currentSetting.InitiatorSystem;
            operationsBySystem.TryGetValue(currentSystemType, out systemOperationList);

            if (systemOperationList == null)
            {
                systemOperationList = new List<AISpySettings>();
                operationsBySystem.Add(currentSystemType, systemOperationList);
            }

            systemOperationList.Add(currentSetting);
        }
    }

    private int GetRandomStartDay()
    {
        // The integer overload excludes the upper bound, so the first delay is between 0 and
        // LatestDayToStartSpyByAI − 1 calls.
        int randomStartDay = Random.Range(0, CurrentProgramManager.LatestDayToStartSpyByAI);
        return randomStartDay;
    }
}
