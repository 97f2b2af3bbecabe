/*
 * Drives an AI country's conduct toward alliance blocks. As a member it may leave a block whose
 * leader it likes too little. As a leader it keeps starting a relations program toward its
 * members. As one of the top economies it recruits unaligned AI countries, or courts them with
 * that program. HandleAction runs these three steps in that order on each call; the member and
 * recruiting steps each wait on their own day interval, which gets a new random length each time
 * it fires. Recruiting ranks candidates by relations, province distance, shared civilization and a
 * random bonus. Initialize must run before HandleAction so that both intervals are set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class BlockBehavior : ActionHandler
{
    /// <summary>
    /// Score card for one candidate country. The class is serializable and its fields carry
    /// SerializeField, so each entry of ratingList appears in the Unity inspector; a value of -1
    /// marks distance and points not yet computed.
    /// </summary>
    [Serializable]
    private class PlayerRating
    {
        /// <summary>
        /// Not serialized; playerName keeps the country's name as a visible copy for inspection.
        /// </summary>
        GlobalPlayer player;
        [SerializeField]
        string playerName;
        [SerializeField]
        float relations;
        [SerializeField]
        bool sameCivilization;
        [SerializeField]
        float additionalRandomValue;
        [SerializeField]
        float distance = -1;
        [SerializeField]
        float pointsForDistance = -1;
        [SerializeField]
        float ratingPoints = -1;

        public PlayerRating(GlobalPlayer currentPlayer, float currentRelations = 0)
        {
            Player = currentPlayer;
            Relations = currentRelations;
        }

        public GlobalPlayer Player {
            get { return player; }
            set { 
                player = value;
                // A null player leaves the previous playerName in place.
                if (player != null) {
                    playerName = player.Country.interialName;
                }
            }
        }

        public float Relations {
            get { return relations; }
            set { relations = value; }
        }

        public float Distance {
            get { return distance; }
            set { distance = value; }
        }

        public float PointsForDistance {
            get { return pointsForDistance; }
            set { pointsForDistance = value; }
        }

        public bool SameCivilization {
            get { return sameCivilization; }
            set { sameCivilization = value; }
        }

        public float RatingPoints {
            get { return ratingPoints; }
            set { ratingPoints = value; }
        }

        public float AdditionalRandomValue {
            get { return additionalRandomValue; }
            set { additionalRandomValue = value; }
        }

        public override string ToString()
        {
            return string.Format("{0}, Relations={1}, Distance={2}, SameCivilization={3}]", 
                Player.ToString(), Relations, Distance, SameCivilization);
        }
    }

    /// <summary>
    /// Compared against the leave chance that the block manager returns for a member, not against
    /// raw relations; see HandleBlockPlayer.
    /// </summary>
    public float minimumRelationInBlockToStartProgram;
    /// <summary>
    /// Upper bound of the random bonus added to each candidate's rating points; with 0 the bonus is
    /// always 0.
    /// </summary>
    public float additionalRandomRange;

    /// <summary>
    /// Holds the ranked candidate list from the latest recruiting pass; it is rebuilt each time and
    /// serialized so it can be inspected.
    /// </summary>
    [SerializeField]
    List<PlayerRating> ratingList;
    /// <summary>
    /// Can be used to controll how easy or difficult it will be to leave block.
    /// 0.5f will give 50% to leave given block based on currend relations but can be altered by other params
    /// </summary>
    public float chanceToLeaveBlockMod = 1;
    /// <summary>
    /// Block behaviours are only applicable if AI player is not in top X economies
    /// </summary>
    public int topEconomyListLimit = 3;
    /// <summary>
    /// Block behaviours are only applicable if total expenses of the player
    /// will not exceed given percentage of its income
    /// </summary>
    public float maximumExpensesPercentageToAddPlayers = 0.9f;
    /// <summary>
    /// If relations are less then given value they will be not considered
    /// as potential block members
    /// </summary>
    public float minimumRelationsToConsiderCalculations = 0.7f;
    /// <summary>
    /// Defines how many players with the hight value of relations will be considered.
    /// </summary>
    public int analyzePlayersRelationLimit = 5;
    /// <summary>
    /// AI will handle its actions as block member
    /// after given days.
    /// </summary>
    public int daysBetweenMemberActions = 30;
    /// <summary>
    /// AI will handle its actions as top economy player
    /// after given days.
    /// </summary>
    public int daysBetweenTopEconomyActions = 7;
    /// <summary>
    /// Addition
    /// </summary>
    public int additionalRandomDaysBetweenTopEconomyActions = 30;
    /// <summary>
    /// Additional
    /// </summary>
    public int additionalRandomDaysBetweenMemberActions = 30;
    /// <summary>
    /// Caps how many joins plus started programs one recruiting pass may produce; each success
    /// counts as one.
    /// </summary>
    public int actionsPerTurnLimit = 1;
    /// <summary>
    /// Flat bonus added to a candidate that shares this player's civilization id.
    /// </summary>
    public float pointsForSameCivilization = 10;

    /// <summary>
    /// Maps the shortest province-to-province distance to rating points. A pair with no provinces
    /// yields distance -1, and that value is evaluated on the curve too.
    /// </summary>
    public AnimationCurve pointsForDistanceBetweenCapitals = new AnimationCurve();
    /// <summary>
    /// The program to increase relations wit other countries.
    /// </summary>
    public Program.ProgramType programToIncreaseRelations = Program.ProgramType.diplRelationAdd;

    /// <summary>
    /// The name and type set here are what the provider uses to label and select this handler.
    /// </summary>
    public BlockBehavior ()
    {
        handlerName = "BlockBehavior";
        HandlerType = ActionHandler.Type.BlockBehaviour;
    }

    /// <summary>
    /// Each accessor reads GlobalManager.Instance on every use, so the handler always works with
    /// whichever managers are current at call time.
    /// </summary>
    protected CountriesProvider CurrentCountries {
        get { return GlobalManager.Instance.Countries; } 
    }

    protected BlockManager CurrentBlockManager {
        get { return GlobalManager.Instance.blocks; }
    }

    protected RelationManager CurrentRelations {
        get { return GlobalManager.Instance.relations; }
    }

    protected ProgramManager CurrentPrograms {
        get { return GlobalManager.Instance.programs; }
    }

    protected Timer GameTimer {
        get { return GlobalManager.Instance.timer; }
    }

    protected WorldEconomy CurrentWorldEconomy {
        get { return GlobalManager.Instance.economy; }
    }

    /// <summary>
    /// Wait for the recruiting step: daysBetweenTopEconomyActions plus 0 to
    /// additionalRandomDaysBetweenTopEconomyActions - 1 days, e.g. 7 + 0..29 with the defaults.
    /// </summary>
    private int DaysBetweenActions {
        get;
        set;
    }

    private int DaysBetweenMemberActions {
        get;
        set;
    }

    /// <summary>
    /// Both intervals start at 0 and must be drawn here, before the first HandleAction.
    /// </summary>
    public override void Initialize (AIPlayer aiPlayer)
    {
        SetAIPlayer (aiPlayer);
        CalculateDaysBetweenActions ();
        CalculateDaysBetweenMemberActions ();
    }

    #region implemented abstract members of ActionHandler
    /// <summary>
    /// Builds a new GameObject with its own BlockBehavior, copies every inspector setting and
    /// initializes it for the given AI. AnimationCurve is a reference type, so all copies share one
    /// curve object.
    /// </summary>
    public override ActionHandler GetCopyFor (AIPlayer aiPlayer)
    {
        GameObject result = new GameObject ();
        BlockBehavior behavior = result.AddComponent<BlockBehavior> ();
        behavior.chanceToLeaveBlockMod = chanceToLeaveBlockMod;
        behavior.actionsPerTurnLimit = actionsPerTurnLimit;
        behavior.analyzePlayersRelationLimit = analyzePlayersRelationLimit;
        behavior.daysBetweenTopEconomyActions = daysBetweenTopEconomyActions;
        behavior.daysBetweenMemberActions = daysBetweenMemberActions;
        behavior.maximumExpensesPercentageToAddPlayers = maximumExpensesPercentageToAddPlayers;
        behavior.minimumRelationInBlockToStartProgram = minimumRelationInBlockToStartProgram;
        behavior.minimumRelationsToConsiderCalculations = minimumRelationsToConsiderCalculations;
        behavior.programToIncreaseRelations = programToIncreaseRelations;
        behavior.topEconomyListLimit = topEconomyListLimit;
        behavior.pointsForDistanceBetweenCapitals = pointsForDistanceBetweenCapitals;
        behavior.pointsForSameCivilization = pointsForSameCivilization;
        behavior.additionalRandomRange = additionalRandomRange;
        behavior.additionalRandomDaysBetweenTopEconomyActions = additionalRandomDaysBetweenTopEconomyActions;
        behavior.additionalRandomDaysBetweenMemberActions = additionalRandomDaysBetweenMemberActions;
        behavior.Initialize (aiPlayer);
        return behavior;
    }

    public override void HandleAction ()
    {
        // The block is read once, so the leader and recruiting steps receive this value even if
        // the member step makes the player leave.
        Block block = CurrentPlayer.MemberOfBlock;
        if (GameTimer.IsIntervalueHit (DaysBetweenMemberActions)) {
            // The interval is redrawn only after it fires, so each wait gets a new random length.
            CalculateDaysBetweenMemberActions ();
            HandleBlockAsMember (block);
        }
        // This step runs on every call, not on an interval.
        HandleCurrentBlock (block);
        if (GameTimer.IsIntervalueHit (DaysBetweenActions)) {
            CalculateDaysBetweenActions ();
            HandleBlockAsTopEconomy (block);
        }
    }

    #endregion

    /// <summary>
    /// Runs only when the player is among the first topEconomyListLimit economies and its action
    /// point expenses plus one block maintenance cost stay below
    /// maximumExpensesPercentageToAddPlayers of income. For example, expenses 40 + maintenance 5 =
    /// 45 against income 60 gives 0.75, which passes a 0.9 limit. With income 0 the ratio is
    /// infinite or NaN, and the check fails.
    /// </summary>
    private void HandleBlockAsTopEconomy (Block playerBlock)
    {
        int maintenance = CurrentBlockManager.maintenceAPtCost;
        int forAPt = CurrentPlayer.ActionPoints.GetActionPointsExpenses (null) + maintenance;
        // Multiplying by 1f makes the division below floating point, so 45 / 60 yields 0.75 rather
        // than 0.
        float income = CurrentPlayer.ActionPoints.GetActionPointsIncome (null) * 1f;
        float ratio = forAPt / income;
        int creationCost = CurrentBlockManager.creationAPtCost;
        if (PlayerIsInTopEconomy () && ratio < maximumExpensesPercentageToAddPlayers) {
            ratingList = GetPlayerRatingsList ();
            Program programToStart = CurrentPrograms.GetProgram (programToIncreaseRelations);
            float neededRelation = CurrentBlockManager.jointToNeededRelation;
            int counter = 0;
            // Army power is read once and is not refreshed after joins made in this pass.
            int currentArmyPower = CurrentPlayer.Army.ArmyPower.ParameterValue;
            foreach (PlayerRating currentRating in ratingList) {
                // A candidate with enough relation, while the player holds enough action points
                // for block creation, is tried as a recruit. Every other candidate gets the
                // relations program instead, including a well-liked one when points run short.
                if (currentRating.Relations >= neededRelation && CurrentPlayer.ActionPoints.ParameterValue >= creationCost) {
                    int requiredArmySize = CurrentBlockManager.GetArmySizeNeededToJoin (currentRating.Player, CurrentPlayer);
                    // A join needs the candidate to still be outside any block, the player's army
                    // power to reach the size required for that pair, and the block manager's
                    // success check to pass.
                    if (currentRating.Player.MemberOfBlock == null &&
                    currentArmyPower >= requiredArmySize &&
                    CurrentBlockManager.CheckForSuccess (CurrentPlayer, currentRating.Player)) {
                        CurrentBlockManager.AddPlayerToBlock (CurrentPlayer, currentRating.Player);
                        counter++;
                    }
                } else {
                    bool canImplement = CanImplementProgram (CurrentPlayer, currentRating.Player, programToStart);
                    if (canImplement) { 
                        CurrentPlayer.Programs.ImplementProgram (programToStart, currentRating.Player);
                        counter++;
                    }
                }
                // Checked after every candidate, so with the default limit of 1 the pass stops at
                // the first join or started program.
                if (counter >= actionsPerTurnLimit) {
                    break;
                }
            }
        }
    }

    private void CalculateDaysBetweenActions ()
    {
        DaysBetweenActions = daysBetweenTopEconomyActions + GetAdditionalRandomDays ();

    }

    private void CalculateDaysBetweenMemberActions ()
    {
        DaysBetweenMemberActions = daysBetweenMemberActions + UnityEngine.Random.Range (0, additionalRandomDaysBetweenMemberActions);
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so the result lies in 0 to limit - 1; a
    /// limit of 0 gives 0.
    /// </summary>
    private int GetAdditionalRandomDays ()
    {
        return UnityEngine.Random.Range (0, additionalRandomDaysBetweenTopEconomyActions);
    }

    /// <summary>
    /// Returns true as soon as any running war of the country has TheatreFinish set. Null entries
    /// are skipped, and an empty list gives false.
    /// </summary>
    private bool IsWaitingForPeace (GlobalPlayer currentCountry)
    {
        List<War> wars = currentCountry.RunningWars;
        for (int i = 0; i < wars.Count; i++) {
            War currentWar = wars [i];
            if (currentWar != null) {
                if (currentWar.TheatreFinish == true) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Collects scored candidates, sorts them best first and keeps at most
    /// analyzePlayersRelationLimit of them for HandleBlockAsTopEconomy.
    /// </summary>
    private List<PlayerRating> GetPlayerRatingsList ()
    {
        List<PlayerRating> result = new List<PlayerRating> ();
        Civilization civlization = CurrentPlayer.GetCivilization ();
        List<GlobalPlayer> players = CurrentCountries.Gplayers;
        for (int i = 0; i < players.Count; i++) {
            GlobalPlayer currPlayer = players [i];
            // Only AI countries outside any block, other than this player, are candidates.
            if (currPlayer != null && currPlayer.IsHumanPlayer == false && currPlayer.MemberOfBlock == null && currPlayer != CurrentPlayer) {
                if (IsWaitingForPeace (currPlayer)) {
                    continue;
                }
                float currRelation = CurrentRelations.GetPlayerRelation (CurrentPlayer, currPlayer);
                // Countries below minimumRelationsToConsiderCalculations are dropped before any
                // distance work, which loops over every province pair.
                if (currRelation >= minimumRelationsToConsiderCalculations) {
                    Civilization currCivilization = currPlayer.GetCivilization ();
                    float currDistance = GetShortestDistanceBetween (CurrentPlayer, currPlayer);
                    PlayerRating rating = new PlayerRating (currPlayer, currRelation);
                    rating.Distance = currDistance;
                    rating.AdditionalRandomValue = UnityEngine.Random.Range (0f, additionalRandomRange);
                    // A candidate with no civilization counts as not sharing it.
                    rating.SameCivilization = currCivilization != null && currCivilization.id == civlization.id;

                    CalculateRatingPoints (rating);

                    if (rating.Player != null) {
                        result.Add (rating); 
                    }
                }
            }
        }
        // Sorting comes before trimming, so the cap keeps the highest ratings. For example, with a
        // limit of 5 and 8 candidates, the top 5 remain.
        result.Sort (ComparePlayersRating);
        if (result.Count > analyzePlayersRelationLimit) {
            result = result.GetRange (0, analyzePlayersRelationLimit);
        }
        return result;

    }

    /// <summary>
    /// Sums relations, curve points for distance, the civilization bonus and the random bonus. For
    /// example, 0.8 + 2 + 10 + 0.3 = 13.1 for a same-civilization neighbour whose distance maps to
    /// 2.
    /// </summary>
    private void CalculateRatingPoints (PlayerRating rating)
    {
        float ratingPoints = rating.Relations;
        rating.PointsForDistance = pointsForDistanceBetweenCapitals.Evaluate (rating.Distance);
        ratingPoints += rating.PointsForDistance;
        ratingPoints += rating.SameCivilization ? pointsForSameCivilization : 0;
        ratingPoints += rating.AdditionalRandomValue;
        rating.RatingPoints = ratingPoints;
    }

    /// <summary>
    /// Acts only when this player leads the block; it then visits every listed member.
    /// </summary>
    private void HandleCurrentBlock (Block playerBlock)
    {
        if (playerBlock != null) {
            if (playerBlock.Leader == CurrentPlayer) {
                Program currentProgram = CurrentPrograms.GetProgram (programToIncreaseRelations);
                foreach (GlobalPlayer player in playerBlock.PlayersInBlock) {
                    HandleBlockPlayer (CurrentPlayer, player, playerBlock, currentProgram);
                }
            }
        }
    }

    /// <summary>
    /// Starts the program toward a member when the block manager's leave chance, computed from the
    /// leader-member relation, is at least minimumRelationInBlockToStartProgram and the program can
    /// be implemented. The leader itself is skipped.
    /// </summary>
    private void HandleBlockPlayer (GlobalPlayer blockLeader, GlobalPlayer member, Block playerBlock, Program programToStart)
    {
        float relation = CurrentRelations.GetPlayerRelation (blockLeader, member);
        float chanceToLeaveBlock = CurrentBlockManager.ChanceToLeaveBlock (playerBlock, relation);
        if (chanceToLeaveBlock >= minimumRelationInBlockToStartProgram && member != blockLeader) {
            bool canImplement = CanImplementProgram (blockLeader, member, programToStart);
            if (canImplement) {
                blockLeader.Programs.ImplementProgram (programToStart, member);
            }
        }
    }

    private bool CanImplementProgram (GlobalPlayer player, GlobalPlayer otherPlayer, Program programToStart)
    {
        bool result = player.Programs.CanImplementProgram (otherPlayer, programToStart);
        return result;
    }

    /// <summary>
    /// Scans only the first min(count, topEconomyListLimit) entries of PlayersByEconomy. For
    /// example, with a limit of 3 and the player in fourth place, it returns false.
    /// </summary>
    private bool PlayerIsInTopEconomy ()
    {
        List<GlobalPlayer> players = CurrentWorldEconomy.PlayersByEconomy;
        for (int i = 0, length = Mathf.Min (players.Count, topEconomyListLimit); i < length; i++) {
            if (players [i] == AiPlayer.Player) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Orders by rating points, highest first. On a tie, the larger Distance comes first; on a
    /// further tie, a candidate sharing the civilization comes first.
    /// </summary>
    private int ComparePlayersRating (PlayerRating currentPlayer, PlayerRating nextPlayer)
    {
        float currRatingPoints = currentPlayer.RatingPoints;
        float nextRatingPoints = nextPlayer.RatingPoints;
        int result = nextRatingPoints.CompareTo (currRatingPoints);
        if (result == 0) {
            float currDistance = currentPlayer.Distance;
            result = nextPlayer.Distance.CompareTo (currDistance);
        }
        if (result == 0) {
            bool currSameCivilization = currentPlayer.SameCivilization;
            result = nextPlayer.SameCivilization.CompareTo (currSameCivilization);
        }
        return result;
    }

    /// <summary>
    /// Only a non-leader member whose relation to the leader has dropped below the block's
    /// MinimumNeededRelation risks leaving.
    /// </summary>
    private void HandleBlockAsMember (Block playerBlock)
    {
        if (playerBlock != null && playerBlock.Leader != AiPlayer.Player) {
            float rel = CurrentRelations.GetPlayerRelation (AiPlayer.Player, playerBlock.Leader);
            if (rel < playerBlock.MinimumNeededRelation) {
                ChanceToLeaveBlock (playerBlock, rel);
            }
        }
    }

    /// <summary>
    /// Returns the minimum distance over all pairs of province positions, or -1 when either country
    /// has no provinces.
    /// </summary>
    private float GetShortestDistanceBetween (GlobalPlayer currentPlayer, GlobalPlayer otherPlayer)
    {
        float result = -1;
        foreach (ProvinceOnMap provinceCurrent in currentPlayer.ProvincesOnMap) {
            foreach (ProvinceOnMap provinceOther in otherPlayer.ProvincesOnMap) {
                float currDistance = Vector3.Distance (provinceCurrent.Pos, provinceOther.Pos);
                if (result == -1 || currDistance < result) {
                    result = currDistance;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Scales the block manager's chance by chanceToLeaveBlockMod and rolls once. For example, 0.4
    /// × 0.5 gives 0.2, so Random.value leaves in about 20% of rolls.
    /// </summary>
    private void ChanceToLeaveBlock (Block block, float relation)
    {
        float chanceToLeave = GlobalManager.Instance.blocks.ChanceToLeaveBlock (block, relation);
        chanceToLeave *= chanceToLeaveBlockMod;
        if (UnityEngine.Random.value < chanceToLeave) {
            GlobalManager.Instance.blocks.LeavePlayerFromBlock (AiPlayer.Player, AiPlayer.Player.MemberOfBlock, false);
        }
    }
}
