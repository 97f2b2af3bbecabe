/*
 * Manages player blocks: it builds them from the scenario's starting blocks, adds and removes
 * members, destroys them, and keeps block relation modifiers and shared war lists in step with
 * membership. A request is first classified by GetBlockOperationFromPlayers. ShowBlockWindow then
 * fills a shared BlockOperationData for the join window, and DoBlockOperation charges costs and
 * dispatches to CerateNewBlock, JoinPlayerToBlock or LeavePlayerFromBlock, whose successful paths
 * end in NotifyBlockChange. The timer calls Tick, which moves the local player's block integrators
 * from implementing to active and from cooldown to ended, and recalculates that player's
 * block-derived stats. State persists either through the BinaryWriter pair SaveState/LoadState or
 * through the ISerializable BlockManagerData consumed by LoadValues.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Registered with the global timer in Start, so ITick.Tick runs on the timerLoopType cadence for
/// as long as the timer keeps this object.
/// </summary>
public class BlockManager : MonoBehaviour, iSaver, ITick
{
    // Mozemy zmienic zeby nie co dzien, a co n dni dostawac wiekszy bonus
    public static TimerLoop.Type timerLoopType = TimerLoop.Type.DailyUpdate;

    /// <summary>
    /// Ikona bloku używana w popupie
    /// </summary>
    public Sprite blockIcon;
    /// <summary>
    /// Fallback relation threshold, used by IsPlayerWantToJoinToBlock and ShowBlockWindow only when
    /// neither player has a block whose MinimumNeededRelation could apply.
    /// </summary>
    public float jointToNeededRelation;
    /// <summary>
    /// Tick takes the current time modulo this value, so 31 gives a true flag on times 0, 31, 62
    /// and so on; a value of 0 would make the int modulo throw DivideByZeroException.
    /// </summary>
    public int recalculateIntegratorBonusInterval = 31;

    [SerializeField]
    private string joinBlockPopupKey = "JOIN_TO_BLOCK_POPUP";

    [SerializeField]
    private string blockDestroyedKEY = "DESTROYED";

    [SerializeField]
    private string leaveBlockKEY = "LEAVE_A_BLOCK";


    [SerializeField]
    private string blockOfKEY = "BLOCK_OF";

    [SerializeField]
    private string whatToDoWithWarsTitle = "WHAT_DO_WITH_WARS_TITLE";

    [SerializeField]
    private string whatToDoWithWarsText = "WHAT_DO_WITH_WARS_TEXT";


    /// <summary>
    /// Kept out of serialization here; block data is written through SaveState or the
    /// BlockManagerData snapshot instead.
    /// </summary>
    [NonSerialized]
    public List<Block> blocks = new List<Block>();


    /// <summary>
    /// Returns the live list itself, so callers that add to it, as CerateNewBlock does, change the
    /// manager's state directly.
    /// </summary>
    public List<Block> Blocks
    {
        get { return blocks; }
    }
    /// <summary>
    /// Full set of integrator definitions. Tick recalculates bonuses once per entry each tick, and
    /// LoadValues matches saved integrators to these by id.
    /// </summary>
    [HideInInspector]
    public List<BlockIntergrator> integrators = new List<BlockIntergrator>();
    public List<BlockIntergrator> Integrators
    {
        get
        {
            return integrators;
        }

    }
    /// <summary>
    /// ChanceToLeaveBlock evaluates this at (relation minus the block's minimum) divided by 100,
    /// and clamps the result to 0..1.
    /// </summary>
    public AnimationCurve chanceToLeaveBlock;

    [SerializeField]
    private float actionPointsToGDPPerMemberCost = 0.0001f;// koszt 0.01pt / 100 pkt PKB

    public float scorePointsMultiplierForBlockProvinces =0.5f;
    
    public float bonusResourcesForBlockLeader = 0.01f;

    /// <summary>
    /// Multiplier on the future member's TotalPowerLimit in GetArmySizeNeededToJoin; the join
    /// window also shows it as the required military supremacy.
    /// </summary>
    public float leaderMilitaryComparsion;

    /// <summary>
    /// Multiplier applied to the TotalPowerLimit of each existing non-leader member when
    /// GetArmySizeNeededToJoin sums the army a leader must have.
    /// </summary>
    public float militaryRequirementModifier;

    /// <summary>
    /// Charged together with creationAPtCost in DoBlockOperation for CreateNew, JoinTo and
    /// InviteTo; PlayerHaveResourceExpandBlock checks only the action-point cost before both are
    /// subtracted.
    /// </summary>
    public int creationMonyCost;
    public int creationAPtCost;

    /// <summary>
    /// Fraction of the member's GDP shown as maintenance money, truncated to int; for example, 0.02
    /// × 50000 gives 1000.
    /// </summary>
    public float maintenceMoneyPercentGPD;
    public int maintenceAPtCost;

    public int itegratorInplementationDuration;// w dniach
    /// <summary>
    /// ManageIntegratorsList adds this many days to the current time to get the reactivation day of
    /// integrators it puts into cooldown.
    /// </summary>
    public int cooldownAfterIntegratorEnd;// w dniach
    public int cooldownAfterBlockJoiningNewCountry;  // w dniach
    [SerializeField]
    private int cooldownAfterInvitationFailure;  // w dniach


    #region ZMIENNE ODPOWIADAJACE ZA OBLICZANIE SZANSY NA UDANE DOŁĄCZANIE DO MOJEGO BLOKU
    [Header("Pkt za stosunek gdp nowego członka do lidera")]
    public AnimationCurve addToBlockSuccessProbability;

    [Header("Pkt za odległość od nowego członka do lidera")]
    public AnimationCurve addToBlockDistanceProbability;

    [Header("Pkt ilość członków w bloku")]
    public AnimationCurve addToBlockMembersCountProbability;

    [Header("Pkt za taką samą cywilizcje")]
    public float sameCivilizaitonAdditionalProbability;

    [Header("Pkt postęp wojny jąką toczy nowy członek")]
    public AnimationCurve addToMemberWarStateProbability;
    #endregion


    // Lista aktywnych integratorów
    private List<BlockIntergrator> activeIntegrators = new List<BlockIntergrator>();
    public List<BlockIntergrator> ActiveIntegrators { get { return activeIntegrators; } }


    public float ActionPointsToGDPPerMemberCost { get { return actionPointsToGDPPerMemberCost; } }


    public int CooldownAfterInvitationFailure { get { return cooldownAfterInvitationFailure; } }

    public string WhatToDoWithWarsTitle { get { return whatToDoWithWarsTitle; } }
    public string WhatToDoWithWarsText { get { return whatToDoWithWarsText; } }

    public string BlockOfKEY
    {
        get
        {
            return blockOfKEY;
        }
    }

    /// <summary>
    /// Set when the leader starts an integrator or when a load restores an implementing one, and
    /// cleared when SwitchBlockIntegrator toggles an active integrator off.
    /// </summary>
    public BlockIntergrator CurrentBlockIntegrator
    {
        get;
        private set;
    }

    #region Events
    /// <summary>
    /// Raised by NotifyBlockChange with the affected player and block after a block is created,
    /// joined or left.
    /// </summary>
    public event Action<GlobalPlayer, Block> OnBlockChanged;
    #endregion


    #region MonoBehaviour
    /// <summary>
    /// Needs GlobalManager.Instance and its timer to exist before this component starts.
    /// </summary>
    void Start()
    {
        GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);
    }
    #endregion

    #region Inplementation
    /// <summary>
    /// Funkcja tworząca nowy blok na podstawie danych ze scenariusza.
    /// </summary>
    public void StartNew()
    {
        // Builds the scenario blocks without clearing first; ClearScenario is the variant that
        // empties the list before rebuilding.
        SetupBlocks();
    }

    public void Clear()
    {
        // Only empties the list. ClearManager is the path that also detaches members and resets
        // integrators.
        blocks.Clear();
    }

    public void ClearScenario()
    {
        Clear();
        SetupBlocks();
    }

    /// <summary>
    /// For each starting block in the scenario, creates a Block, attaches the members whose country
    /// id resolves to a player, seeds intra-block relations, and stores the block. Ids with no
    /// player are skipped, so a block can end up with fewer players than its list, or with no
    /// leader if the leader's id does not resolve.
    /// </summary>
    public void SetupBlocks()
    {
        GlobalManager globalManager = GlobalManager.Instance;
        RelationManager relationManager = globalManager.relations;
        // Tworzemy bloki ze scenariusza
        for (int i = 0; i < globalManager.Scenario.startingBlocks.Count; i++)
        {
            StartingBlock startingBlock = globalManager.Scenario.startingBlocks[i];
            Block block = new Block(startingBlock);
            // Do kazdego bloku dodajemy wszystkich członków
            for (int j = 0; j < block.CountriesInBlock.Count; j++)
            {
                string memberID = block.CountriesInBlock[j];
                GlobalPlayer player = globalManager.Countries.GetPlayerFromCountryId(memberID);

                // Na razie nie dozwalamy problemów
                if (player != null)
                {
                    // The scenario's leader id goes through JoinLeader, and every other resolved
                    // member goes through JoinMember.
                    if (memberID == block.LeaderCountryId)
                    {
                        block.JoinLeader(player);
                    }
                    else
                    {
                        block.JoinMember(player, true);
                    }
                }
            }
            // Dynamic relation 0 is passed for scenario blocks, so only the leader or member base
            // relation is applied to each pair.
            RecalculateRelationInWholeBlock(block, 0);
            RecalculateRelationInWholeBlockSpy(block, 0);
            blocks.Add(block);
        }

        // Localization is reloaded for every integrator on each setup, including after
        // ClearScenario.
        foreach (var integrator in integrators)
        {
            integrator.LoadLocalization();
        }

        // Flags land borders for recalculation because block membership has changed.
        GlobalManager.Instance.relations.UpdateLandBorders = true;
    }

    /// <summary>
    /// Visits each unordered pair of players once, including every player paired with itself
    /// because k starts at j; three players give six pairs. Pairs with no RelationMod are skipped.
    /// Each visited pair first gets the leader base relation when either side leads the block, or
    /// the member base otherwise. It then gets dynamicBlockRelation: always when forNewMember is
    /// false, otherwise only for pairs whose RelationBlockDynamic is still 0, so pairs that already
    /// have a dynamic value keep it.
    /// </summary>
    public void RecalculateRelationInWholeBlock(Block block, float dynamicBlockRelation, bool forNewMember = false)
    {
        GlobalManager globalManager = GlobalManager.Instance;
        RelationManager relationManager = globalManager.relations;
        // Najpierw liczymy stosunek bloku dla członków
        // Dla każdego gracza w bloku liczymy stosunek sojuczy
        for (int j = 0; j < block.PlayersInBlock.Count; j++)
        {
            for (int k = j; k < block.PlayersInBlock.Count; k++)
            {
                GlobalPlayer playerOne = block.PlayersInBlock[k];
                GlobalPlayer playerTwo = block.PlayersInBlock[j];

                RelationMod mod = relationManager.GetRelationClass(playerOne.ID, playerTwo.ID);
                if (mod != null)
                {
                    // Najpierw obliczamy relacje properly
                    if (playerOne.MemberOfBlock.Leader == playerOne || playerOne.MemberOfBlock.Leader == playerTwo)
                    {
                        // jeden z graczy to lider bloku
                        relationManager.AddPlayerBlockRelation(playerOne, playerTwo, relationManager.joinLeaveBlockRelationsLeader);
                    }
                    else
                    {
                        relationManager.AddPlayerBlockRelation(playerOne, playerTwo, relationManager.joinLeaveBlockRelationsMember);
                    }

                    if (!forNewMember)
                    {
                        relationManager.AddPlayerBlockRelation(playerOne, playerTwo, dynamicBlockRelation, true);
                    }
                    else if (mod.RelationBlockDynamic == 0)
                    {
                        relationManager.AddPlayerBlockRelation(playerOne, playerTwo, dynamicBlockRelation, true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Uses the same pair walk as RecalculateRelationInWholeBlock but adds the spy block relation.
    /// With forNewMember set, only pairs whose BlockSpyOperation is still 0 receive it.
    /// </summary>
    public void RecalculateRelationInWholeBlockSpy(Block block, float dynamicBlockSpyRelation, bool forNewMember = false)
    {
        GlobalManager globalManager = GlobalManager.Instance;
        RelationManager relationManager = globalManager.relations;
        // Najpierw liczymy stosunek bloku dla członków
        // Dla każdego gracza w bloku liczymy stosunek sojuczy
        for (int j = 0; j < block.PlayersInBlock.Count; j++)
        {
            for (int k = j; k < block.PlayersInBlock.Count; k++)
            {
                GlobalPlayer playerOne = block.PlayersInBlock[k];
                GlobalPlayer playerTwo = block.PlayersInBlock[j];

                RelationMod mod = relationManager.GetRelationClass(playerOne.ID, playerTwo.ID);
                if (mod != null)
                {

                    if (!forNewMember)
                    {
                        relationManager.AddPlayerSpyBlockRelation(playerOne, playerTwo, dynamicBlockSpyRelation);
                    }
                    else if (mod.BlockSpyOperation == 0)
                    {
                        relationManager.AddPlayerSpyBlockRelation(playerOne, playerTwo, dynamicBlockSpyRelation);
                    }

                }
            }
        }
    }

    #endregion

    #region ITick
    /// <summary>
    /// Advances the integrators in activeIntegrators. An implementing one whose DayWhenInplemneted
    /// has arrived is created and activated, and the local player's stats are recalculated around
    /// the activation. A cooling-down one whose DayWhenBeReactivte has arrived is ended and removed
    /// from the list. Afterwards the block bonuses are recalculated once for each defined
    /// integrator.
    /// </summary>
    public void Tick()
    {
        int currentTime = GlobalManager.Instance.timer.GetCurentTime();

        // For example, with an interval of 31, time 62 gives true and time 63 gives false.
        bool reciaclulateIntegratorBonus = currentTime % recalculateIntegratorBonusInterval == 0;
        for (int i = 0; i < activeIntegrators.Count; i++)
        {
            BlockIntergrator integrator = activeIntegrators[i];
            if (integrator.CurrState == BlockIntergrator.State.inplementing)
            {
                if (currentTime >= integrator.DayWhenInplemneted)
                {
                    // Sprawdzamy czy procent jest gotowy, a jeśli tak to implementujemy
                    integrator.OnCreate();
                    // Stats are recalculated after OnCreate and again after OnActivation, so the
                    // changes made by each step are reflected in the player's values.
                    CalculateBonusIntegrator(integrator);
                    integrator.OnActivation(true);
                    CalculateBonusIntegrator(integrator);
                }
            }
            else if (integrator.CurrState == BlockIntergrator.State.cooldown)
            {
                if (currentTime >= integrator.DayWhenBeReactivte)
                {
                    integrator.OnEnd();
                    // Decrementing i after RemoveAt keeps the loop on the element that shifted
                    // into the freed index.
                    activeIntegrators.RemoveAt(i);
                    i--;
                }
            }
        }
        // CalculateBonusIntegrator does not read its argument, so each pass repeats the same
        // recalculation for the local player.
        for (int i = 0; i < integrators.Count; i++)
        {
            CalculateBonusIntegrator(integrators[i]);
        }
    }

    /// <summary>
    /// Toggles an integrator for the local player. The call returns early only when the player is
    /// in a block and is not its leader. An integrator that is not listed in activeIntegrators
    /// starts only if it is ready and no other integrator is implementing, so at most one
    /// integrator is implementing at a time. A listed integrator is stopped if active, or ended and
    /// removed if still implementing, and in both cases CurrentBlockIntegrator is cleared.
    /// </summary>
    public void SwitchBlockIntegrator(BlockIntergrator integrator)
    {
        // Tylko kiedy bierzący gracz jest liderem
        GlobalPlayer currentPlayer = GlobalManager.Instance.Player;
        if (currentPlayer.MemberOfBlock != null && currentPlayer.MemberOfBlock.Leader != currentPlayer)
        {
            return;
        }

        if (!activeIntegrators.Contains(integrator))
        {
            // Integrator nie jest aktywny

            if (integrator.CurrState == BlockIntergrator.State.ready)
            {
                bool canNotBeDone = false;
                foreach (var item in Integrators)
                {
                    if (item != integrator)
                    {
                        if (item.CurrState == BlockIntergrator.State.inplementing)
                        {
                            canNotBeDone = true;
                            break;
                        }
                    }
                }
                if (!canNotBeDone)
                {
                    // OnStart receives the local player's current block, which is null when the
                    // player belongs to no block.
                    integrator.OnStart(currentPlayer.MemberOfBlock);
                    activeIntegrators.Add(integrator);
                    CurrentBlockIntegrator = integrator;
                }
            }

        }
        else
        {
            // Integrator jest aktywny
            if (integrator.CurrState == BlockIntergrator.State.active)
            {
                integrator.OnStop();
            }
            else if (integrator.CurrState == BlockIntergrator.State.inplementing)
            {
                integrator.OnEnd();
                activeIntegrators.Remove(integrator);
            }

            CurrentBlockIntegrator = null;
        }
    }

    /// <summary>
    /// Ignores currentIntegrator and recalculates eight block-derived stats of the local player:
    /// HDI, GDP, population, natural resources, score, money, action points and army limit.
    /// </summary>
    public void CalculateBonusIntegrator(BlockIntergrator currentIntegrator)
    {
        GlobalPlayer player = GlobalManager.Instance.Player;
        player.Economy.HDI.RecalculateHdiFromBlock();
        player.Economy.GDP.RecalculateGdpFromBlock();
        player.Population.RecalculatePopulationFromBlock();
        player.Economy.NaturalResources.RecalculateResourcesFromBlock();
        player.ScorePoints.RecalculateScoreFromBlock();
        player.Economy.Money.RecalculateGdpFromBlock();
        player.ActionPoints.RecalculateGdpFromBlock();
        player.Army.ArmyPower.RecalculateArmyLimitFromBlock();
    }

    /// <summary>
    /// Classifies what the first player may do with the second. Either player null gives Empty. A
    /// requester with no block gets CreateNew when the target also has none, otherwise JoinTo. A
    /// leader gets InviteTo for a target with no block and DetachFrom for a target in the same
    /// block, which includes passing the leader as both arguments. A non-leader gets LeaveFrom for
    /// a target in the same block. Every other case gives NoneAllowed.
    /// </summary>
    public BlockOperation GetBlockOperationFromPlayers(GlobalPlayer playerWhoWantBlockDoBlockOperation, GlobalPlayer playerMemberOfBlock)
    {
        if (playerWhoWantBlockDoBlockOperation == null || playerMemberOfBlock == null)
        {
            return BlockOperation.Empty;
        }

        if (playerWhoWantBlockDoBlockOperation.MemberOfBlock == null)
        {
            if (playerMemberOfBlock.MemberOfBlock == null)
            {
                return BlockOperation.CreateNew;
            }
            else
            {
                return BlockOperation.JoinTo;
            }
        }

        if (playerWhoWantBlockDoBlockOperation.MemberOfBlock.Leader == playerWhoWantBlockDoBlockOperation)
        {
            if (playerMemberOfBlock.MemberOfBlock == null)
            {
                return BlockOperation.InviteTo;
            }
            if (playerMemberOfBlock.MemberOfBlock == playerWhoWantBlockDoBlockOperation.MemberOfBlock)
            {
                return BlockOperation.DetachFrom;
            }

            return BlockOperation.NoneAllowed;
        }
        if (playerMemberOfBlock.MemberOfBlock == playerWhoWantBlockDoBlockOperation.MemberOfBlock)
        {
            return BlockOperation.LeaveFrom;
        }

        return BlockOperation.NoneAllowed;
    }

    /// <summary>
    /// For every integrator other than the given one that is not active, sets IsEnabled. When
    /// addCooldown is true it also moves the integrator to cooldown and appends it to
    /// ActiveIntegrators, so Tick will end it later. For example, time 100 with
    /// cooldownAfterIntegratorEnd 30 gives reactivation day 130; without cooldown the day is 0 and
    /// no state changes.
    /// </summary>
    public void ManageIntegratorsList(BlockIntergrator currentActiveIntegrator, bool setEnabled, bool addCooldown)
    {
        int time = GlobalManager.Instance.timer.GetCurentTime() + cooldownAfterIntegratorEnd;
        int dayWhenBeReactivte = (addCooldown ? time : 0);
        foreach (var item in Integrators)
        {
            if (item != currentActiveIntegrator)
            {
                if (item.CurrState != BlockIntergrator.State.active)
                {
                    item.IsEnabled = setEnabled;
                    if (addCooldown)
                    {
                        item.CurrState = BlockIntergrator.State.cooldown;
                        item.DayWhenBeReactivte = dayWhenBeReactivte;
                        ActiveIntegrators.Add(item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// For example, a minimum of 40 and a relation of 90 evaluate the curve at 0.5. A relation
    /// below the minimum gives a negative input, and the curve result is clamped to 0..1 in all
    /// cases.
    /// </summary>
    public float ChanceToLeaveBlock(Block block, float relation)
    {
        float minimum = block.MinimumNeededRelation;
        float val = relation - minimum;
        float pos = val/100;
        float prob = Mathf.Clamp01(chanceToLeaveBlock.Evaluate(pos));
        return prob;
    }
    /// <summary>
    /// Does nothing while the leader's joining cooldown is running. An AI member is added directly.
    /// For the local player, the call checks that the leader leads its block or has none and that
    /// the player has no block, then asks through a yes/no popup: yes adds the member, no puts the
    /// leader on invitation cooldown.
    /// </summary>
    public void AddPlayerToBlock(GlobalPlayer blockLeader, GlobalPlayer newMember)
    {
        if (!blockLeader.IsJoiningToBlockAvailable())
        {
            return;
        }
        if (newMember == GlobalManager.Instance.Player)
        {
            Block block = blockLeader.MemberOfBlock;
            if ((block != null && block.Leader != blockLeader) || newMember.MemberOfBlock != null)
            {
                return;
            }
            LanguageManager lang = LanguageManager.Instance;
            // The popup title is the block's name, or the leader's country name when the leader
            // has no block yet, passed through the localization lookup.
            string blockName = (block == null) ? blockLeader.Country.interialName : block.BlockName;

            UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(
          () =>
          {
              AddMemberToBlock(blockLeader, newMember);
          },
          () =>
          {
              AddFailureCooldown(blockLeader);
          },
            lang.GetValue(blockName), lang.GetValue(joinBlockPopupKey), UiPopupSetupManager.PopupType.blockAdd, true, null);
        }
        else
        {
            AddMemberToBlock(blockLeader, newMember);
        }
        // Called for both human and AI members, outside the popup callbacks, so it does not depend
        // on which answer is chosen.
        GlobalManager.Instance.war.CountryJointToBlock(newMember);
    }
    /// <summary>
    /// Marks land borders for recalculation before raising OnBlockChanged; the null check avoids
    /// invoking an event with no subscribers.
    /// </summary>
    private void NotifyBlockChange(GlobalPlayer player, Block block)
    {
        GlobalManager.Instance.relations.UpdateLandBorders = true;
        if (OnBlockChanged != null)
        {
            OnBlockChanged(player, block);
        }
    }
    /// <summary>
    /// For example, day 200 with a 10-day cooldown makes joining available again from day 210.
    /// </summary>
    private void AddFailureCooldown(GlobalPlayer leader)
    {
        leader.DayWhenJoiningToBlockWillBeAvailable = GlobalManager.Instance.timer.GetCurentDay() + CooldownAfterInvitationFailure;
    }
    /// <summary>
    /// Repeats AddPlayerToBlock's eligibility check because it also runs as the popup's yes
    /// callback. Uses CreateNew when the leader has no block and InviteTo otherwise, and calls
    /// DoBlockOperation with the roll skipped, so the leader is charged and the join cannot fail on
    /// probability. The new member's wars are then copied into the leader's war list.
    /// </summary>
    private void AddMemberToBlock(GlobalPlayer blockLeader, GlobalPlayer newMember)
    {
        Block block = blockLeader.MemberOfBlock;
        if ((block != null && block.Leader != blockLeader) || newMember.MemberOfBlock != null)
        {
            return;
        }
        BlockOperation blockOperation = BlockOperation.InviteTo;
        if (block == null)
        {
            blockOperation = BlockOperation.CreateNew;
        }
        DoBlockOperation(blockLeader, newMember, blockOperation, true);
        AddRunningWars(newMember, blockLeader);
        // Reads the leader's block after the operation, so for CreateNew this is the block just
        // created.
        NotifyBlockChange(newMember, blockLeader.MemberOfBlock);
    }
    /// <summary>
    /// Appends to targetPlayer.RunningWars each of sourcePlayer's wars that the target does not
    /// already list; the argument order decides whose list grows.
    /// </summary>
    private void AddRunningWars(GlobalPlayer sourcePlayer, GlobalPlayer targetPlayer)
    {
        List<War> connectedWars = targetPlayer.RunningWars;
        foreach (War w in sourcePlayer.RunningWars)
        {
            if (!connectedWars.Contains(w))
            {
                connectedWars.Add(w);
            }
        }
    }

    /// <summary>
    /// For the three joining operations, returns silently when the requester lacks the action-point
    /// cost. Otherwise it deducts money and action points before dispatching, so a failed
    /// probability roll inside the dispatched call still costs resources. Empty and NoneAllowed
    /// fall through every branch and only redraw the map context.
    /// </summary>
    public void DoBlockOperation(GlobalPlayer playerWhoWantBlockOperation,
        GlobalPlayer playerMemberOfBlock, BlockOperation operationType, bool ignoreProbability = true)
    {
        if (playerWhoWantBlockOperation == null || playerMemberOfBlock == null)
        {
            return;
        }
        if (OperationSuccesDependentToOtherPlayer(operationType))
        {
            if (!PlayerHaveResourceExpandBlock(playerWhoWantBlockOperation))
            {
                return;
            }

            playerWhoWantBlockOperation.Economy.Money.ParameterValue -= creationMonyCost;
            playerWhoWantBlockOperation.ActionPoints.ParameterValue -= creationAPtCost;
        }



        if (operationType == BlockOperation.CreateNew)
        {
            CerateNewBlock(playerWhoWantBlockOperation, playerMemberOfBlock, ignoreProbability);
        }
        else if (operationType == BlockOperation.JoinTo)
        {
            // JoinTo: the requester joins the target's block.
            JoinPlayerToBlock(playerWhoWantBlockOperation, playerMemberOfBlock.MemberOfBlock, ignoreProbability);
        }
        else if (operationType == BlockOperation.LeaveFrom)
        {
            // LeaveFrom: the requester leaves the block it shares with the target.
            LeavePlayerFromBlock(playerWhoWantBlockOperation, playerMemberOfBlock.MemberOfBlock);
        }
        else if (operationType == BlockOperation.InviteTo)
        {
            // InviteTo: the target joins the requester's block.
            JoinPlayerToBlock(playerMemberOfBlock, playerWhoWantBlockOperation.MemberOfBlock, ignoreProbability);
        }
        else if (operationType == BlockOperation.DetachFrom)
        {
            // DetachFrom: the requester, as leader, removes the target from its block.
            LeavePlayerFromBlock(playerMemberOfBlock, playerWhoWantBlockOperation.MemberOfBlock);
        }

        GlobalManager.Instance.WorldData.MapContextView.DrawContext();
    }

    /// <summary>
    /// Ratio of current ArmyPower values; for example, 300 / 600 gives 0.5. The division is
    /// floating-point, so a leader with power 0 yields Infinity or NaN instead of an exception.
    /// </summary>
    public float GetMilitaryCompension(GlobalPlayer askingPlayer, GlobalPlayer blockLider)
    {
        float militaryCompension = (float)askingPlayer.Army.ArmyPower.ParameterValue/ (float)blockLider.Army.ArmyPower.ParameterValue;
            
        return militaryCompension;
    }

    /// <summary>
    /// Returns the army the leader must have before a new member may join. It sums
    /// round(TotalPowerLimit × militaryRequirementModifier) over the leader's non-leader members,
    /// then adds round(future member's limit × leaderMilitaryComparsion). For example, members with
    /// limits 1000 and 2000 and a modifier of 0.1 add 100 + 200; a future member with 1500 × 0.5
    /// adds 750, for a total of 1050. A leader with no block counts only the future member's part.
    /// </summary>
    public int GetArmySizeNeededToJoin(GlobalPlayer futureMember, GlobalPlayer blockLeader)
    {
        if (futureMember == null || blockLeader == null)
        {
            return 0;
        }

        int armyNeeded = 0;

        Block block = blockLeader.MemberOfBlock;
        if (block != null)
        {
            foreach (var item in blockLeader.PlayersInBlock)
            {
                if (item != blockLeader)
                {
                    armyNeeded += Mathf.RoundToInt(item.Army.ArmyPower.TotalPowerLimit * militaryRequirementModifier);
                }
            }
        }

        armyNeeded += Mathf.RoundToInt(futureMember.Army.ArmyPower.TotalPowerLimit * leaderMilitaryComparsion);

        return armyNeeded;
    }


    /// <summary>
    /// True when the leader's current ArmyPower is at least GetArmySizeNeededToJoin, the relation
    /// meets the required value, and joining is available. The required relation is the other
    /// player's block minimum when that player is in a block, otherwise the leader's block minimum,
    /// otherwise jointToNeededRelation.
    /// </summary>
    public bool IsPlayerWantToJoinToBlock(GlobalPlayer blockLeader, GlobalPlayer otherPlayer)
    {
        float relation = GlobalManager.Instance.relations.GetPlayerRelation(blockLeader, otherPlayer);
        int pleaderArmy = blockLeader.Army.ArmyPower.ParameterValue;
        int memberArmyNeeded = GetArmySizeNeededToJoin(otherPlayer, blockLeader);

        float relationRequired = jointToNeededRelation;
        bool militaryComparasion = pleaderArmy >= memberArmyNeeded;

        bool isJoiningToBlockAvailable = true;
        Block otherPlayerBlock = otherPlayer.MemberOfBlock;
        if (otherPlayerBlock == null)
        {
            isJoiningToBlockAvailable = otherPlayer.IsJoiningToBlockAvailable();
            otherPlayerBlock = blockLeader.MemberOfBlock;
        }

        if (otherPlayerBlock!= null )
        {
            relationRequired = otherPlayerBlock.MinimumNeededRelation;          
        }

        // The availability used in the result is the leader's joining cooldown.
        isJoiningToBlockAvailable = blockLeader.IsJoiningToBlockAvailable();

        bool militaryRelational = relation >= relationRequired;

        bool result = (militaryComparasion && militaryRelational && isJoiningToBlockAvailable);

        return result;
    }

    #endregion
    /// <summary>
    /// Snapshot of one requested block operation, filled by ShowBlockWindow and handed to
    /// UiBlockJoinWindow for display and for deciding whether the operation may be applied.
    /// </summary>
    public class BlockOperationData
    {
        public GlobalPlayer playerWhoWantBlockOpertion;
        public GlobalPlayer playerMemberOfBlock;
        public BlockOperation operationType;
        public Block block;
        public float relation;
        public float requireRelation;

        public float militarySupremancy;
        public float requireMilitarySupremancy;
        public int ownedArmy;
        public int neededArmy;

        public int joinMoneyCost;
        public int joinApCost;

        public int maintanceMoneyCost;
        public int maintanceApCost;

        public int dayWhenJoiningBeAviable;

        private bool allowToApplyOperation = false;
        public bool AllowToApplyOperation
        {
            get
            {
                return allowToApplyOperation;
            }
            set
            {
                allowToApplyOperation = value;
            }
        }
    }

    /// <summary>
    /// One instance is reused by every ShowBlockWindow call rather than allocated per window.
    /// </summary>
    private BlockOperationData blockData = new BlockOperationData();

    /// <summary>
    /// Gathers relation, military, cost and cooldown figures for a requested operation into
    /// blockData and opens the join window. The block shown is the target's block, or the
    /// requester's when the target has none. Leave operations are allowed by default; joining
    /// operations use IsPlayerWantToJoinToBlock with the requester as leader. All joining
    /// operations are also refused when the requester lacks the action-point cost.
    /// </summary>
    public void ShowBlockWindow(GlobalPlayer playerWhoWantBlockOpertion,
        GlobalPlayer playerMemberOfBlock, BlockOperation operationType)
    {
        UiBlockJoinWindow window = UnityUiRoot.Instance.BlockJoiWindow;
        blockData.playerWhoWantBlockOpertion = playerWhoWantBlockOpertion;
        blockData.playerMemberOfBlock = playerMemberOfBlock;
        blockData.operationType = operationType;

        // Dla zapraszania mamy punkt widzenia playerWantBlockOperation
        Block block = playerMemberOfBlock.MemberOfBlock;
        if (block == null)
        {
            // Dla tworzenia nowego
            block = playerWhoWantBlockOpertion.MemberOfBlock;
        }

        float relation = 0;
        // CreateNew and InviteTo measure relation to the target directly; every other operation
        // measures it to the leader of the target's block, so the target must be in a block for
        // those.
        if (operationType == BlockOperation.CreateNew || operationType == BlockOperation.InviteTo)
        {
            relation = GlobalManager.Instance.relations.GetPlayerRelation(playerWhoWantBlockOpertion, playerMemberOfBlock);
        }
        else
        {
            relation = GlobalManager.Instance.relations.GetPlayerRelation(playerWhoWantBlockOpertion,
                       playerMemberOfBlock.MemberOfBlock.Leader);
        }

        bool allowToApplyOperation = true;

        float militarySupremancy = GetMilitaryCompension( playerWhoWantBlockOpertion, playerMemberOfBlock);
        

        if (operationType != BlockOperation.LeaveFrom && operationType != BlockOperation.DetachFrom)
        {
            allowToApplyOperation = IsPlayerWantToJoinToBlock(playerWhoWantBlockOpertion, playerMemberOfBlock);
        }


        float requireRelation = jointToNeededRelation;
        if (block != null)
        {
            requireRelation = block.MinimumNeededRelation;
        }

        // The target is passed as the future member and the requester as the leader, matching the
        // invite direction.
        int neededArmy = GetArmySizeNeededToJoin(playerMemberOfBlock, playerWhoWantBlockOpertion);

        blockData.ownedArmy = playerWhoWantBlockOpertion.Army.ArmyPower.ParameterValue;
        blockData.neededArmy = neededArmy;

        blockData.block = block;
        blockData.relation = relation;
        blockData.requireRelation = requireRelation;

        blockData.militarySupremancy = militarySupremancy;
        blockData.requireMilitarySupremancy = leaderMilitaryComparsion;


        blockData.joinApCost = creationAPtCost;
        blockData.joinMoneyCost = creationMonyCost;

        float apToGDPscale = GlobalManager.Instance.blocks.ActionPointsToGDPPerMemberCost;

        // Maintenance figures scale with the target's GDP, not the requester's.
        blockData.maintanceApCost = Mathf.RoundToInt(playerMemberOfBlock.Economy.GDP.ParameterValue * apToGDPscale);
        blockData.maintanceMoneyCost = (int) (maintenceMoneyPercentGPD * playerMemberOfBlock.Economy.GDP.ParameterValue );

        if (block != null)
        {
            // Only set when a block exists.
            blockData.dayWhenJoiningBeAviable = playerWhoWantBlockOpertion.DayWhenJoiningToBlockWillBeAvailable;
        }
        

        if (OperationSuccesDependentToOtherPlayer(operationType))
        {
            if (!PlayerHaveResourceExpandBlock(playerWhoWantBlockOpertion))
            {
                allowToApplyOperation = false;
            }
        }

        blockData.AllowToApplyOperation = allowToApplyOperation;
        window.ShowBlockWindow(blockData);
    }

    /// <summary>
    /// Adds the curve points for GDP ratio, distance, member count, shared civilization and war
    /// progress, then clamps the total to 0..100 so it can be compared with CheckForSuccess's roll.
    /// For example, scores of 40 + 20 + 10 + 15 + 5 give 90; a total of 130 is clamped to 100.
    /// </summary>
    public float GetSuccessProbability(GlobalPlayer initiator, GlobalPlayer newBlockMember)
    {
        float probability = 0;
        float thisPlayerGdp = initiator.Economy.GDP.ParameterValue;
        float newBlockMemberGdp = newBlockMember.Economy.GDP.ParameterValue;

        float gdpDifference = (newBlockMemberGdp != 0) ? thisPlayerGdp / newBlockMemberGdp : thisPlayerGdp;

        float distance = initiator.GetDistanceToCapital(newBlockMember);

        float sameCivilization = 0;

        float warProgress = 0;
        foreach (War war in newBlockMember.RunningWars)
        {
            if (war.Theatre != null && war.Theatre.TheatreState == TheatreOfWar.State.WasStarted)
            {
                TheatreParticipator participator = war.Theatre.GetParticipator(newBlockMember);
                warProgress += addToMemberWarStateProbability.Evaluate(war.Theatre.GetProgressForParticipator(participator));
            }

        }
        foreach (Culture culture in initiator.Country.CurrentCultures)
        {
            if (newBlockMember.Country.CivilizationInCountry(culture.CurrentCivilization))
            {
                sameCivilization = sameCivilizaitonAdditionalProbability;
            }
        }

        probability = addToBlockSuccessProbability.Evaluate(gdpDifference);
        probability += addToBlockDistanceProbability.Evaluate(distance);
        probability += addToBlockMembersCountProbability.Evaluate(initiator.PlayersInBlock.Count);
        probability += sameCivilization;
        probability += warProgress;
        probability = Mathf.Clamp(probability, 0, 100);
        return probability;
    }

    /// <summary>
    /// True for CreateNew, InviteTo and JoinTo, the operations that add a member and therefore
    /// charge the creation costs.
    /// </summary>
    public bool OperationSuccesDependentToOtherPlayer(BlockOperation operation)
    {
        return (operation == BlockOperation.CreateNew || operation == BlockOperation.InviteTo ||
                    operation == BlockOperation.JoinTo);
    }
    /// <summary>
    /// Only action points are compared; the money cost is not checked here.
    /// </summary>
    public bool PlayerHaveResourceExpandBlock(GlobalPlayer player)
    {
        return player.ActionPoints.ParameterValue >= creationAPtCost;
    }

    #region iSaver
    /// <summary>
    /// Binary layout: block count, then for each block its name, the leader's ID, the member count
    /// and each member ID. LoadState reads the IDs back as Int32, and every block needs a non-null
    /// Leader for this to run.
    /// </summary>
    public void SaveState(BinaryWriter bw)
    {
        bw.Write(blocks.Count);
        foreach (Block block in blocks)
        {
            bw.Write(block.BlockName);
            bw.Write(block.Leader.ID);
            bw.Write(block.PlayersInBlock.Count);
            foreach (GlobalPlayer player in block.PlayersInBlock)
            {
                bw.Write(player.ID);
            }
        }
    }
    /// <summary>
    /// Reads the SaveState layout in the same order and appends the blocks to the existing list
    /// without clearing it, setting each listed player's MemberOfBlock to the new block.
    /// </summary>
    public void LoadState(BinaryReader br)
    {
        int countB = br.ReadInt32();
        for (int block = 0; block < countB; block++)
        {
            Block newBlock = new Block();
            string blockName = br.ReadString();
            newBlock.BlockName = blockName;
            int leaderID = br.ReadInt32();
            newBlock.Leader = GlobalManager.Instance.Countries.GetPlayerFromId(leaderID);
            int countP = br.ReadInt32();
            for (int player = 0; player < countP; player++)
            {
                int playerID = br.ReadInt32();
                GlobalPlayer memberPlayer = GlobalManager.Instance.Countries.GetPlayerFromId(playerID);
                memberPlayer.MemberOfBlock = newBlock;

                if (memberPlayer.ID == leaderID)
                {
                    newBlock.Leader = memberPlayer;
                }
            }
            blocks.Add(newBlock);
        }
    }
    #endregion

    #region Block manipulation

    /// <summary>
    /// Returns false only when both players already belong to blocks. When the roll is not skipped,
    /// a failure puts the leader on cooldown, shows the refusal, and returns false. Otherwise it
    /// creates and registers the block, joins the leader, names the block, settles wars, joins the
    /// member, seeds relations and spy relations, shares both players' wars, and notifies the war
    /// manager and subscribers.
    /// </summary>
    public bool CerateNewBlock(GlobalPlayer leader, GlobalPlayer member, bool ignoreProbability = true)
    {
        // Sprawdzamy czy są to członokowie
        if (leader.MemberOfBlock != null && member.MemberOfBlock != null)
        {
            // W bloku jest juz lider i nowy czlonek, nie mozliwe
            return false;
        }
        if (!ignoreProbability)
        {
            // SPRAWDZANIE CZY SIĘ UDAŁO
            bool success = CheckForSuccess(leader, member);
            if (!success)
            {
                leader.DayWhenJoiningToBlockWillBeAvailable = GlobalManager.Instance.timer.GetCurentTime() + CooldownAfterInvitationFailure;
                RefuseToJoinPopup(leader, member, true, null);
                return false;
            }
        }
        if (leader == GlobalManager.Instance.Player)
        {
            SoundsManager soundsManager = GlobalManager.Instance.SoundManager;
            if (soundsManager != null)
            {
                soundsManager.PlaySound(soundsManager.OfferSuccessSound);
            }
        }

        // W przeciwnym wypadku dodajemy we wlasciwy sposob
        Block block = new Block();
        // The block is registered before any player joins it.
        Blocks.Add(block);
        block.JoinLeader(leader);


        block.GenerateName();
        // Wars between the two are cleared, and the member's other wars are handled before the
        // member joins, so EndAllWars sees a block holding only the leader and spreads wars to the
        // leader alone.
        GlobalManager.Instance.war.ClearWarsWithSamePlayer(leader, member);
        HandleNewMemberWars(leader, member);
        block.JoinMember(member, false);

        // Iterujemy po wszystkich graczach w bloku jak mamy wspolny kontruuy to dodajemy do nich relacje sojuszu
        RecalculateRelationInWholeBlock(block, 0);
        RecalculateRelationInWholeBlockSpy(block, 0);
        AddRunningWars(leader, member);
        AddRunningWars(member, leader);
        GlobalManager.Instance.war.CountryJointToBlock(member);
        GlobalManager.Instance.war.CountryJointToBlock(leader);
        NotifyBlockChange(member, block);
        return true;
    }

    /// <summary>
    /// Skips self-joins and null players; a leader without a block yields a null block, on which
    /// EndAllWars returns at once.
    /// </summary>
    private void HandleNewMemberWars(GlobalPlayer blockLeader, GlobalPlayer newMember)
    {
        if (blockLeader == newMember || blockLeader == null || newMember == null)
        {
            return;
        }

        EndAllWars(newMember, blockLeader.MemberOfBlock);
    }
    /// <summary>
    /// For each of the player's wars that is a player war and neither internal nor terror, resets
    /// the theatre when the player's progress there is zero or negative.
    /// </summary>
    public void ResetTheatresWithHuman(GlobalPlayer player)
    {
        if (player == null)
        {
            return;
        }
        foreach (War war in player.RunningWars)
        {
            if (war.IsInternalWar || war.IsTerrorWar || !war.IsPlayerWar)
            {
                continue;
            }
            TheatreOfWar currentTheatre = war.Theatre;
            TheatreParticipator currentParticipator = currentTheatre.GetParticipator(player);
            int warProgress = currentTheatre.GetProgressForParticipator(currentParticipator);
            if (warProgress <= 0)
            {
                currentTheatre.ResetTheatre();
            }
        }
    }

    /// <summary>
    /// Decides, per war of the new member, whether that war is kept, ended or shared with the
    /// block, based on whether a human leads either side and whether a human leads the block.
    /// Internal wars, terror wars and wars without a theatre are left alone. A human war under an
    /// AI leader where the member is losing opens the join-during-war window. A non-human war under
    /// a human leader resets the theatre if the member is winning and is added to every other
    /// member's list. A non-human war under an AI leader is ended with a hint notification. Other
    /// cases leave the war as it is.
    /// </summary>
    public void EndAllWars(GlobalPlayer newMember, Block block)
    {
        if (newMember == null || block == null)
        {
            return;
        }
        WarManager warManager = GlobalManager.Instance.war;
        List<War> newMemberWars = newMember.RunningWars;
        bool leaderIsHumanPlayer = block.Leader.IsHumanPlayer;
        // Walks backward so entries removed from the list during the loop do not shift the ones
        // not yet visited.
        for (int i = newMemberWars.Count - 1; i >= 0; i--)
        {
            War currentWar = newMemberWars[i];
            bool isPlayerWar = currentWar.AttackersLider.IsHumanPlayer || currentWar.DefendersLider.IsHumanPlayer;
            if (currentWar == null || currentWar.Theatre == null || currentWar.IsInternalWar || currentWar.IsTerrorWar)
            {
                continue;
            }

            NotificationCenter notificationCenter = GlobalManager.Instance.notificationCenter;

            TheatreOfWar currentTheatre = currentWar.Theatre;
            TheatreParticipator currentParticipator = currentTheatre.GetParticipator(newMember);
            int warProgress = currentTheatre.GetProgressForParticipator(currentParticipator);
            // Runs for every war that passes the filter, before the branch is chosen.
            currentTheatre.UpdateTheatreParticlesSides();
            if (isPlayerWar && !leaderIsHumanPlayer && warProgress < 0)
            {
                UnityUiRoot.Instance.JoinToBockDuringWar.ShowWindow(newMember, block);
            }
            else if (!isPlayerWar && leaderIsHumanPlayer)
            {
                if (warProgress > 0)
                {
                    currentTheatre.ResetTheatre();
                }
                foreach (GlobalPlayer memberOfThisBlock in block.Leader.PlayersInBlock)
                {
                    if (memberOfThisBlock != newMember)
                    {
                        memberOfThisBlock.RunningWars.Add(currentWar);
                    }
                }
            }
            else if (!isPlayerWar && !leaderIsHumanPlayer)
            {
                currentWar.WarEnd(false, true);
                warManager.EndWar(currentWar);

                // The enemy is whichever side leader is not the new member.
                GlobalPlayer enemy = (currentWar.AttackersLider == newMember) ? currentWar.DefendersLider : currentWar.AttackersLider;

                string textKEY = LanguageManager.Instance.GetValue("JOIN_TO_BLOCK_WAR_AI_DESCRIPTION");
                HintNotification notification = new HintNotification(textKEY, newMember.Country.interialName, enemy.Country.interialName);
                notification.DontNeedLocalization = true;
                notificationCenter.PushNotification(notification);

            }
        }
    }

    /// <summary>
    /// Acts only on player wars: ends the war and shows an OK popup whose description is formatted
    /// with the member's and the enemy's country names.
    /// </summary>
    public void EndWarByJointToBlockByPlayerDecision(War currentWar, GlobalPlayer newMember)
    {
        if (currentWar.IsPlayerWar)
        {
            WarManager warManager = GlobalManager.Instance.war;
            currentWar.WarEnd(false, true);
            warManager.EndWar(currentWar);

            GlobalPlayer enemy = (currentWar.AttackersLider == newMember) ? currentWar.DefendersLider : currentWar.AttackersLider;

            string titleKEY = LanguageManager.Instance.GetValue("JOIN_TO_BLOCK_END_ALL_WARS");

            string descKEY = LanguageManager.Instance.GetValue("JOIN_TO_BLOCK_WITH_HUMAN_DESCRIPTION");
            descKEY = string.Format(descKEY, newMember.Country.interialName, enemy.Country.interialName);

            UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, titleKEY, descKEY,
                                                        UiPopupSetupManager.PopupType.blockJoinInWar, true, null, null);
        }
    }

    /// <summary>
    /// Always pushes a hint notification, and also shows an OK popup with the fail sound when the
    /// leader is the local player. Create mode formats the CreatingBlockFailed text; join mode
    /// formats AddingToBlockFailed and passes the block's name, so block must not be null in that
    /// mode.
    /// </summary>
    private void RefuseToJoinPopup(GlobalPlayer leader, GlobalPlayer member, bool inBlockCreateMode, Block block)
    {
        NotificationCenter notificationCenter = GlobalManager.Instance.notificationCenter;
        HintsLocalization hintsKEYS = notificationCenter.HintsLocalizationKeys;

        string hintValue = string.Empty;
        string popupTitle = LanguageManager.Instance.GetValue("BLOCK");

        HintNotification notification = null;
        if (inBlockCreateMode)
        {
            hintValue = string.Format(LanguageManager.Instance.GetValue(hintsKEYS.CreatingBlockFailed), member.Country.interialName);
            notification = new HintNotification(hintValue, member.Country.interialName, null);
        }
        else
        {

            hintValue = string.Format(LanguageManager.Instance.GetValue(hintsKEYS.AddingToBlockFailed),
                member.Country.interialName);
            notification = new HintNotification(hintValue, member.Country.interialName, block.BlockName);
        }
        notification.DontNeedLocalization = true;
        notificationCenter.PushNotification(notification);


        if (leader == GlobalManager.Instance.Player)
        {
            UnityUiRoot.Instance.PopupWindow.SetupOpenSound(GlobalManager.Instance.SoundManager.OfferFailSound);
            UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, popupTitle, hintValue,
                                        UiPopupSetupManager.PopupType.empty, true, blockIcon, null);
        }
    }
    /// <summary>
    /// Returns false when the member already has a block. When the roll is not skipped, the block's
    /// leader is the initiator, and a failure puts that leader on cooldown and shows the refusal.
    /// On success the member's wars are settled first; then each existing member's RelationBlock
    /// toward the newcomer is set, not added, to the leader or member base value. Only after that
    /// does the member join, receive the leader's wars, and trigger the notification.
    /// </summary>
    public bool JoinPlayerToBlock(GlobalPlayer member, Block block, bool ignoreProbability = true)
    {
        if (member.MemberOfBlock != null)
        {
            // Nowy czlowiek juz jest w jakims bloku
            return false;
        }

        if (!ignoreProbability)
        {
            // SPRAWDZANIE CZY SIĘ UDAŁO
            bool success = CheckForSuccess(block.Leader, member);
            if (!success)
            {
                block.Leader.DayWhenJoiningToBlockWillBeAvailable = GlobalManager.Instance.timer.GetCurentTime()
                                                                    + CooldownAfterInvitationFailure;
                RefuseToJoinPopup(block.Leader, member, false, block);
                return false;
            }
        }


        if (block.Leader == GlobalManager.Instance.Player)
        {
            SoundsManager soundsManager = GlobalManager.Instance.SoundManager;
            if (soundsManager != null)
            {
                soundsManager.PlaySound(soundsManager.OfferSuccessSound);
            }
        }

        HandleNewMemberWars(block.Leader, member);

        RelationManager relations = GlobalManager.Instance.relations;
        foreach (var player in block.PlayersInBlock)
        {
            RelationMod mod = relations.GetRelationClass(member.ID, player.ID);
            if (mod != null)
            {
                if (player == block.Leader)
                    mod.RelationBlock = relations.joinLeaveBlockRelationsLeader;
                else
                    mod.RelationBlock = relations.joinLeaveBlockRelationsMember;
            }
        }
        block.JoinMember(member, false);
        // Copies the leader's wars into the new member's list, the reverse direction of
        // AddMemberToBlock's copy.
        AddRunningWars(block.Leader, member);
        GlobalManager.Instance.war.CountryJointToBlock(member);
        NotifyBlockChange(member, block);
        return true;
    }

    /// <summary>
    /// Removes every non-leader from the last index down. Once only the leader and one member
    /// remain, removing that member makes LeavePlayerFromBlock destroy the block, which empties the
    /// list; the bounds check then ends the loop. isGameLoad is passed on as the flag that
    /// suppresses notifications.
    /// </summary>
    public void DestroyBlockAndRemoveMembers(Block blockToDestroy, bool isGameLoad = false)
    {
        if (blockToDestroy == null)
        {
            return;
        }

        GlobalPlayer tmpLeader = blockToDestroy.Leader;
        if (tmpLeader == null)
        {
            return;
        }
        List<GlobalPlayer> tmpList = blockToDestroy.PlayersInBlock;


        for (int i = tmpList.Count - 1; i >= 0; i--)
        {
            if (i >= tmpList.Count)
            {
                break;
            }
            GlobalPlayer player = tmpList[i];
            if (player != null && player != tmpLeader)
            {
                LeavePlayerFromBlock(player, blockToDestroy, isGameLoad);
            }
        }
    }

    /// <summary>
    /// Returns false when the player belongs to no block. A leaving leader destroys the whole
    /// block. Another member has its war list cleared, its spy relation with the leader cleared,
    /// its block relations with the remaining members zeroed, and the afterLeaveBlock hidden
    /// program applied with the leader unless silent. A block left with fewer than two players is
    /// destroyed; otherwise the local player is told when an AI country leaves their block.
    /// </summary>
    public bool LeavePlayerFromBlock(GlobalPlayer leavingPlayer, Block block, bool dontShowAnyNotifications = false)
    {
        if (leavingPlayer.MemberOfBlock == null)
        {
            // Nowy czlowiek nie jest czlonkiem bloku nie mozemy go usunac
            return false;
        }

        // The leader is captured on entry, before any destruction, so the final CountryLeaveBlock
        // call gets the leader as it was when the call began.
        GlobalPlayer global = (block == null) ? null : block.Leader;

        if (block.Leader == leavingPlayer)
        {
            DestroyBlock(block, dontShowAnyNotifications);
        }
        else
        {
            leavingPlayer.RunningWars.Clear();

            GlobalManager.Instance.relations.ClearSpyBlockRelation(block.Leader, leavingPlayer);
            GlobalManager.Instance.war.CountryLeaveBlock(leavingPlayer, block.Leader);
            block.LeaveMember(leavingPlayer, !dontShowAnyNotifications);
            foreach (GlobalPlayer player in block.PlayersInBlock)
            {
                RelationMod mod = GlobalManager.Instance.relations.GetRelationClass(leavingPlayer.ID, player.ID);
                if (mod != null)
                {
                    mod.RelationBlock = 0;
                }
                if (player == block.Leader && !dontShowAnyNotifications)
                {
                    GlobalManager.Instance.programs.ImplememntHiddenProgram(leavingPlayer, player, Program.ProgramType.afterLeaveBlock);
                }
            }

            block.Leader.Economy.HDI.RecalculateHdiFromBlock();

            // Zrobione zasady, ze jeden kraj nie moze byc w bloku !
            if(block.PlayersInBlock.Count < 2)
            {
                DestroyBlock(block, dontShowAnyNotifications);
            }
            // Zrobiłem tak że jak AI wychodzi z bloku gracza wyrzuca popupa
            else if (block.IsPlayerInBlock(GlobalManager.Instance.Player)
                    && MainMenu.Instance != null
                    && leavingPlayer != GlobalManager.Instance.Player
                    && !dontShowAnyNotifications)
            {
                if (UnityUiRoot.Instance != null && UnityUiRoot.Instance.PopupWindow != null)
                {
                    string titleValue = LanguageManager.Instance.GetValue("BLOCK");
                    string descValue = string.Format("{0} {1}", leavingPlayer.Country.interialName, LanguageManager.Instance.GetValue(leaveBlockKEY));
                    UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, titleValue, descValue,
                                                                UiPopupSetupManager.PopupType.blockDismist, true, null, null);
                }
            }
        }
        GlobalManager.Instance.war.CountryLeaveBlock(leavingPlayer, global);
        NotifyBlockChange(leavingPlayer, block);
        return true;
    }
    /// <summary>
    /// Succeeds when a uniform roll in 0..100 is at or below the probability, so a probability of
    /// 65 passes for rolls such as 64.2 and fails for rolls such as 70.1.
    /// </summary>
    public bool CheckForSuccess(GlobalPlayer initiator, GlobalPlayer newMember)
    {
        float probability = GetSuccessProbability(initiator, newMember);
        float rand = UnityEngine.Random.Range(0, 100.0f);
        bool success = (rand <= probability);
        return success;
    }

    /// <summary>
    /// When the local player is in the block, first stops and resets every integrator to ready,
    /// enabled and not listed as active. Unless silent it shows the destroyed popup. It then
    /// removes the players from the end until the block is empty, updates relations for the leader
    /// change, and removes the block from the list.
    /// </summary>
    private void DestroyBlock(Block block, bool dontShowAnyNotifications = false)
    {
        if (block == null)
        {
            return;
        }

        if (block.IsPlayerInBlock(GlobalManager.Instance.Player))
        {
            //Wyłącz integratory
            for (int i = ActiveIntegrators.Count - 1; i >= 0; i--)
            {
                BlockIntergrator integrator = ActiveIntegrators[i];
                integrator.OnStop();
                integrator.CurrState = BlockIntergrator.State.ready;
                ActiveIntegrators.RemoveAt(i);
            }
            foreach (BlockIntergrator integrator in Integrators)
            {
                integrator.OnStop();
                integrator.IsEnabled = true;
                integrator.CurrState = BlockIntergrator.State.ready;
            }
        }

        if (!dontShowAnyNotifications)
        {
            if (UnityUiRoot.Instance != null && UnityUiRoot.Instance.PopupWindow != null)
            {
                string titleValue = LanguageManager.Instance.GetValue("BLOCK");
                string descValue = string.Format("{0} {1}", block.BlockName, LanguageManager.Instance.GetValue(blockDestroyedKEY));
                UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, titleValue, descValue,
                                                            UiPopupSetupManager.PopupType.blockDestroyed, true, null, null);
            }
        }
        RelationManager relations = GlobalManager.Instance.relations;
        // Each player removed from the end has its RelationBlock toward the players still in the
        // block zeroed, so every pair is cleared once.
        while (block.PlayersInBlock.Count > 0)
        {
            GlobalPlayer player = block.PlayersInBlock[block.PlayersInBlock.Count - 1];
            block.LeaveMember(player, !dontShowAnyNotifications);
            foreach (GlobalPlayer inBlock in block.PlayersInBlock)
            {
                RelationMod mod = relations.GetRelationClass(inBlock.ID, player.ID);
                if (mod != null)
                {
                    mod.RelationBlock = 0;
                }
                if (player == block.Leader && !dontShowAnyNotifications)
                {
                    GlobalManager.Instance.programs.ImplememntHiddenProgram(inBlock, player, Program.ProgramType.afterLeaveBlock);
                }
            }
        }

        GlobalManager.Instance.relations.UpdateRelationsAfterChangeBlockLeader(block.Leader);
        blocks.Remove(block);
    }

    #endregion


    /// <summary>
    /// Destroys each block silently, iterating backward because destruction removes blocks from the
    /// list. Blocks.Clear then drops anything the loop left in place, such as a block with no
    /// leader. Finally every integrator is stopped and set to ready, and the active list is
    /// emptied.
    /// </summary>
    public void ClearManager()
    {
        for (int i = Blocks.Count - 1; i >= 0; i--)
        {
            Block block = Blocks[i];
            DestroyBlockAndRemoveMembers(block, true);
        }
        Blocks.Clear();

        foreach (var item in Integrators)
        {
            item.OnStop();
            item.CurrState = BlockIntergrator.State.ready;
        }

        ActiveIntegrators.Clear();
    }
    /// <summary>
    /// Clears the manager, then relinks each saved player's MemberOfBlock to its block before
    /// registering the block. Saved integrators are matched to existing definitions by id, and
    /// unmatched ones are ignored. Matched ones get their saved days, enabled flag and state, plus
    /// the local player's block. When that player has a block, active integrators are re-applied
    /// and listed, and implementing ones are listed and made current so Tick can finish them.
    /// </summary>
    public void LoadValues(BlockManagerData blockData)
    {
        ClearManager();
        List<Block> blockList = blockData.BlockList;

        for (int i = 0; i < blockList.Count; i++)
        {
            Block block = blockList[i];
            SetMembersReferences(block);

            Blocks.Add(block);
            block.ReloadPlayersReference();
        }

        List<BlockIntergrator> integratorsList = blockData.IntegratorsList;
        GlobalPlayer player = GlobalManager.Instance.Player;
        Block blockOfThePlayer =  player.MemberOfBlock;
        foreach (var definition in integratorsList)
        {
            BlockIntergrator integrator = Integrators.Find(tmpIntegrator => tmpIntegrator.id == definition.id);
            if (integrator != null)
            {
                integrator.DayWhenBeReactivte = definition.DayWhenBeReactivte;
                integrator.DayWhenInplemneted = definition.DayWhenInplemneted;
                integrator.IsEnabled = definition.IsEnabled;
                integrator.CurrState = definition.CurrState;
                integrator.CurrentBlock = blockOfThePlayer;

                if (blockOfThePlayer == null)
                {
                    continue;
                }
                if (definition.CurrState == BlockIntergrator.State.active)
                {
                    // Integrator jest dla gracze w programie
                    integrator.CurrentBlock = blockOfThePlayer;

                    // Zastosuj integrator
                    integrator.OnCreate();
                    CalculateBonusIntegrator(integrator);
                    // Activation is replayed with false here, where Tick passes true.
                    integrator.OnActivation(false);
                    CalculateBonusIntegrator(integrator);
                    ActiveIntegrators.Add(integrator);
                }
                else if (definition.CurrState == BlockIntergrator.State.inplementing)
                {
                    ActiveIntegrators.Add(integrator);
                    CurrentBlockIntegrator = integrator;
                }
            }
        }

    }


    #region Players challenge blocks
    public void RefreshNames()
    {
        foreach (var item in Blocks)
        {
            item.GenerateName();
        }
    }
    #endregion

    #region Save / Load

    /// <summary>
    /// Serializes blocks and integrators under indexed keys: BLOCKS_COUNT, then BLOCK_NR_0 through
    /// BLOCK_NR_n-1, then INTEGRATORS_COUNT, then INTEGRATOR_0 onwards; the third block, for
    /// example, is stored under BLOCK_NR_2.
    /// </summary>
    [Serializable]
    public class BlockManagerData : ISerializable
    {
        private const string BLOCKS_COUNT = "BLOCKS_COUNT";
        private const string BLOCK_NR = "BLOCK_NR_{0}";

        private const string INTEGRATORS_COUNT = "INTEGRATORS_COUNT";
        private const string INTEGRATOR = "INTEGRATOR_{0}";

        #region Properties
        public List<Block> BlockList
        {
            get;
            set;
        }

        public List<BlockIntergrator> IntegratorsList
        {
            get;
            set;
        }
        #endregion

        // Główny konstruktor używany do inicjalizacji
        public BlockManagerData()
        {

        }

        // Konstruktor używany do zdeserializowania obiektu
        public BlockManagerData(SerializationInfo info, StreamingContext context)
        {
            // Null blocks are dropped, so BlockList may be shorter than the stored count, while
            // integrators are added even when null.
            BlockList = new List<Block>();
            int blockCount = info.GetInt32(BLOCKS_COUNT);
            for (int i = 0; i < blockCount; i++)
            {
                Block block = (Block)info.GetValue(string.Format(BLOCK_NR, i.ToString()), typeof(Block));
                if (block != null)
                {
                    BlockList.Add(block);
                }
            }
            // wczytanie integratorow
            int integratorsCount = info.GetInt32(INTEGRATORS_COUNT);
            IntegratorsList = new List<BlockIntergrator>();
            for (int i = 0; i < integratorsCount; i++)
            {
                BlockIntergrator integrator = (BlockIntergrator)info.GetValue(string.Format(INTEGRATOR, i.ToString()),
                                                                                typeof(BlockIntergrator));
                IntegratorsList.Add(integrator);
            }
        }

        // Implementacja serializacji
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // With a null BlockList nothing is written at all.
            if (BlockList == null)
            {
                return;
            }

            // Only blocks with a leader are written, and the count stored is the filtered count,
            // so the keys stay contiguous from 0. IntegratorsList must be non-null whenever
            // BlockList is.
            List<Block> processedBlockList = BlockList.FindAll( obj => obj != null && obj.Leader != null );
            int blockCount = processedBlockList.Count;
            info.AddValue(BLOCKS_COUNT, blockCount);
            for (int i = 0; i < blockCount; i++)
            {
                info.AddValue(string.Format(BLOCK_NR, i.ToString()), processedBlockList[i]);
            }
            // zapis integratorow
            int integratorsCount = IntegratorsList.Count;
            info.AddValue(INTEGRATORS_COUNT, integratorsCount);
            for (int i = 0; i < integratorsCount; i++)
            {
                info.AddValue(string.Format(INTEGRATOR, i.ToString()), IntegratorsList[i]);
            }
        }
    }

    /// <summary>
    /// Builds new lists holding the same Block and BlockIntergrator objects, so later adds and
    /// removes on the manager's lists do not change the snapshot's lists.
    /// </summary>
    public BlockManagerData GetManagerSaveState()
    {
        BlockManagerData blockData = new BlockManagerData();
        blockData.BlockList = new List<Block>(Blocks);
        blockData.IntegratorsList = new List<BlockIntergrator>(Integrators);
        return blockData;
    }

    /// <summary>
    /// Points every listed player's MemberOfBlock at this block; a null block is ignored.
    /// </summary>
    private void SetMembersReferences(Block block)
    {
        if (block == null)
        {
            return;
        }

        foreach (var player in block.PlayersInBlock)
        {
            player.MemberOfBlock = block;
        }
    }

    #endregion
    /// <summary>
    /// Produced by GetBlockOperationFromPlayers. DoBlockOperation acts on the five concrete
    /// operations, while Empty and NoneAllowed only lead to a map redraw.
    /// </summary>
    public enum BlockOperation
    {
        Empty,          // brak jednego z graczy
        NoneAllowed,    // nie mozna wykonać żadnej operacji
        CreateNew,      // ani playerWhoWantBlockOperation, ani member nie są w bloku
        JoinTo,         // playerWhoWantBlockOperation nie jest w blocku, member tak, operation mozna wyprowadzić na podstawie (czy inne bloki w mojej frakji są w bloku z leaderem) 
        LeaveFrom,      // playerWhoWantBlockOperation jest w blocku, member tez, leader własnie nie
        InviteTo,       // playerWhoWantBlockOperation jest w blocku, playerMemberOfBlock nie, to on jest liderem
        DetachFrom      // playerWhoWantBlockOperation jest liderem, playerMemberOfBlock jest w tym samym bloku
    }
}
