/*
 * Drives an AI player's army during wars. Each HandleAction call first decides whether part of the
 * army is held back as a reserve against rebels, then sets the army limit, has the base class
 * rebuild the priority-sorted shortfall list, and buys units within action points and money plus
 * debt headroom. Unless the player is in a block it does not lead, it then sorts the player's
 * running theatres into dangerous and normal lists. It splits each unit type's total count evenly
 * across the active theatres, trims that split by the reserve, and adds or recalls units in each
 * theatre. Initialize must run before HandleAction, because it caches the player used for shopping
 * and the army limit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UnitHandlerWarDefault : UnitHandlerBase
{
    /// <summary>
    /// A theatre where the player defends counts as dangerous once Progress reaches this magnitude
    /// toward the player's side. For example, with 0.5 a left-side defender is in danger at
    /// Progress -0.5 or lower, and any other defender at 0.5 or higher.
    /// </summary>
    public float dangerousTheatreProgress = 0.5f;

    /// <summary>
    /// The reserve is considered when HighestUnhappyLevel is at or above this value, or whenever a
    /// riot player exists.
    /// </summary>
    public float toUseReservePercentageHighestUnhappyMustBeHigherOrEqualTo = 0.02f;
    /// <summary>
    /// Upper bound applied to reservePercentage after it is calculated.
    /// </summary>
    public float maxReservePercentage = 0.5f;
    /// <summary>
    /// Share of GDP that may be borrowed on top of cash when buying units. With GDP 1000 the debt
    /// limit is 200, so an existing debt of 50 leaves 150 extra to spend.
    /// </summary>
    public float maximumDebtGDPPercentage = 0.2f;

    /// <summary>
    /// Set in Initialize; null until then.
    /// </summary>
    private GlobalPlayer player;
    /// <summary>
    /// Both lists persist across calls. SwapBetweenLists keeps each theatre in at most one of them,
    /// and ClearTheatres removes ended or finished ones.
    /// </summary>
    private List<TheatreOfWar> normalTheatres = new List<TheatreOfWar>();
    private List<TheatreOfWar> dangerousTheatres = new List<TheatreOfWar>();
    /// <summary>
    /// -1 marks "not yet computed". It is filled lazily the first time the reserve applies and is
    /// not recalculated afterwards.
    /// </summary>
    private int minimalReserveUnitsNumber = -1;
    /// <summary>
    /// Fraction of total army power kept out of theatres. It is 0 when the reserve is off.
    /// </summary>
    private float reservePercentage;
    /// <summary>
    /// Number of running wars whose theatre has a participator for this player, recounted each call
    /// and used as the divisor when splitting forces.
    /// </summary>
    private int activeTheatres;
    /// <summary>
    /// Reused list with one pair per non-transport unit type, built once by InitRequiredUnitsList.
    /// Its values are overwritten on each call that has active theatres.
    /// </summary>
    private List<Pair<MilitaryUnit, int>> unitsPerTheatreList = new List<Pair<MilitaryUnit, int>>();

    public UnitHandlerWarDefault()
    {
        handlerName = "Unit Handler War Default";
        HandlerType = Type.UnitHandlerWarDefault;
    }

    /// <summary>
    /// Set at the start of each HandleAction. CalculateReservePercentage may switch it off again
    /// when the estimated rebel force is no larger than the minimal reserve.
    /// </summary>
    private bool ShouldUsePercentage
    {
        get;
        set;
    }

    public override void HandleAction()
    {
        // Example: with the default threshold 0.02, a highest unhappy level of 0.05 enables the
        // reserve even when no riot player exists.
        ShouldUsePercentage = (CurrentPlayer.TotalUnhappy.HighestUnhappyLevel >= toUseReservePercentageHighestUnhappyMustBeHigherOrEqualTo || CurrentPlayer.RiotPlayer != null);
        if (ShouldUsePercentage)
        {
            if (minimalReserveUnitsNumber < 0)
            {
                minimalReserveUnitsNumber = CalculateMinimalReserveUnitsNumber();
            }

            // When the rebel estimate is too small, the returned value is 0, so the reserve stays
            // at zero for this call.
            reservePercentage = CalculateReservePercentage();
            reservePercentage = Mathf.Clamp(reservePercentage, 0.0f, maxReservePercentage);
        }
        else
        {
            reservePercentage = 0.0f;
        }

        // The base class reads calculatedArmyLimit in AddNeededUnitsAmount, so it must be set
        // before CalculateDesiredUnitsAmount. For example, a power limit of 150 with maxArmyLimit
        // 100 gives 100, and a unit set to 0.3 then targets 30.
        calculatedArmyLimit = Mathf.Clamp(player.Army.ArmyPower.TotalPowerLimit, 0, maxArmyLimit);
        // The result is sorted by ascending priority value, so HandleUnitShopping spends action
        // points and money on the lowest-numbered priorities first.
        neededUnits = CalculateDesiredUnitsAmount(neededUnits);

        // Shopping happens for every AI player, including block members that stop at the next
        // check.
        HandleUnitShopping();

        // Let leader count all forces in block.
        if (CurrentPlayer.MemberOfBlock != null && CurrentPlayer.MemberOfBlock.Leader != CurrentPlayer) return;

        // Counted afresh each call, since wars may have started or ended.
        activeTheatres = 0;
        List<War> playerWars = AiPlayer.Player.RunningWars;
        for (int i = 0; i < playerWars.Count; i++)
        {
            War war = playerWars[i];
            TheatreOfWar theatre = war.Theatre;
            if (theatre != null)
            {
                TheatreParticipator participator = theatre.GetParticipator(AiPlayer.Player);
                if (participator != null)
                {
                    // theatre must be added to the dangerousTheatre or normalTheatre list
                    CheckTheatreType(participator);
                    // CheckTheatreType runs every call, so a theatre can move between the
                    // dangerous and normal lists as its progress changes.
                    ++activeTheatres;
                }
            }
        }

        // Must be calculated only once each frame!
        List<Pair<MilitaryUnit, int>> neededForces = GetUnitsPerTheatre();
        // Both lists receive the same per-theatre targets, and dangerous theatres have their
        // orders issued before normal ones.
        HandleRunningTheatres(dangerousTheatres, neededForces);
        HandleRunningTheatres(normalTheatres, neededForces);

        // Cleanup runs after handling, so a theatre that ended this call is skipped by
        // HandleRunningTheatres and then dropped here.
        ClearTheatres(dangerousTheatres);
        ClearTheatres(normalTheatres);
    } // HandleAction()

    public override void Initialize(AIPlayer aiPlayer)
    {
        SetAIPlayer(aiPlayer);
        // Cached for shopping and the army-limit calculation. It must be set before HandleAction
        // runs.
        player = AiPlayer.Player;
    }

    /// <summary>
    /// Gets a copy of itself.
    /// </summary>
    /// <returns>The copy for.</returns>
    /// <param name="aiPlayer">Ai player.</param>
    public override ActionHandler GetCopyFor(AIPlayer aiPlayer)
    {
        // A fresh GameObject hosts the copy, which is initialized for the new AI player before the
        // settings are copied over.
        GameObject go = new GameObject();
        UnitHandlerWarDefault result = go.AddComponent<UnitHandlerWarDefault>();
        result.Initialize(aiPlayer);

        result.maximumDebtGDPPercentage = maximumDebtGDPPercentage;
        // The three settings lists are assigned by reference, so the copy and the source share and
        // see each other's edits.
        result.unitSettings = unitSettings;
        result.unitsPriority = unitsPriority;
        result.basicUnitsNumber = basicUnitsNumber;
        result.dangerousTheatreProgress = dangerousTheatreProgress;
        result.maxReservePercentage = maxReservePercentage;
        result.toUseReservePercentageHighestUnhappyMustBeHigherOrEqualTo = toUseReservePercentageHighestUnhappyMustBeHigherOrEqualTo;
        result.maxArmyLimit = maxArmyLimit;

        return result;
    }

    /// <summary>
    /// Sums the base numbers of all unit types. A null or empty list gives 0.
    /// </summary>
    private int CalculateMinimalReserveUnitsNumber()
    {
        int result = 0;
        if (basicUnitsNumber != null)
        {  
            for (int i = 0; i < basicUnitsNumber.Count; i++)
            {
                result += basicUnitsNumber[i].value;
            }
        }

        return result;
    }

    /// <summary>
    /// Estimates how many rebels could appear and expresses that as a fraction of the army power
    /// limit. The limit comes from the block when the player is in one, and is clamped to [0,
    /// maxArmyLimit]. A limit of 0 returns 0 and leaves ShouldUsePercentage as it was.
    /// </summary>
    private float CalculateReservePercentage()
    {
        float result = 0.0f;
		int armyPowerLimit;
		Block playerBlock = CurrentPlayer.MemberOfBlock;
		if (playerBlock == null)
		{
			armyPowerLimit = CurrentPlayer.Army.ArmyPower.TotalPowerLimit;
		}
		else
		{
			armyPowerLimit = playerBlock.GetArmyPowerLimit();
		}

        armyPowerLimit = Mathf.Clamp(armyPowerLimit, 0, maxArmyLimit);
        if (armyPowerLimit > 0)
        {
            RiotManager riotManager = GlobalManager.Instance.riot;
            List<IntValue> unitAvailableForRebels = riotManager.UnitsAvailableForRebels;
            int availableRebelsAmount = 0;
            List<PlayerProvince> playerProvinces = CurrentPlayer.Provinces;
            // UpdateUnhappy is called before HighestUnhappyLevel is read for the rioter curve.
            CurrentPlayer.TotalUnhappy.UpdateUnhappy();
            float unhappyLevel = CurrentPlayer.TotalUnhappy.HighestUnhappyLevel;
            float riotersNumberNormalized = riotManager.unhappyToRiotersRatio.Evaluate(unhappyLevel);
            for (int i = 0; i < unitAvailableForRebels.Count; i++)
            {
                IntValue unit = unitAvailableForRebels[i];
                // Each rebel-eligible unit's count is scaled by the normalized rioter value and
                // rounded up. For example, 25 at 0.3 gives 8.
                int soldierAmount = Mathf.CeilToInt(unit.value * riotersNumberNormalized);
                availableRebelsAmount += soldierAmount;
            }

            if (availableRebelsAmount > minimalReserveUnitsNumber)
            {
                // Example: 30 estimated rebels against a limit of 100 give 0.3, which HandleAction
                // then clamps to maxReservePercentage.
                result = (float)availableRebelsAmount / (float)armyPowerLimit;
            }
            else
            {
                ShouldUsePercentage = false;
            }
        }

        return result;
    }

    private void CheckTheatreType(TheatreParticipator theatreParticipator)
    {
        // Classification is by the participator's current theatre, not by the war the loop came
        // from.
        TheatreOfWar theatre = theatreParticipator.CurrentTheatre;
        if (IsTheatreDangerous(theatre))
        {
            SwapBetweenLists(theatre, dangerousTheatres, normalTheatres);
        }
        else
        {
            SwapBetweenLists(theatre, normalTheatres, dangerousTheatres);
        }
    }

    private void HandleRunningTheatres(List<TheatreOfWar> theatresList, List<Pair<MilitaryUnit, int>> neededForces)
    {
        TheatreParticipator lastParticipator = null;
        // Walks the list from the end. Theatres in the WasEnded state, and theatres where the
        // player has no participator, get no orders.
        for (int i = theatresList.Count - 1; i >= 0; --i)
        {
            TheatreOfWar theatre = theatresList[i];
            TheatreParticipator participator = theatre.GetParticipator(AiPlayer.Player);
            bool equals = (participator == lastParticipator);

            if (theatre.TheatreState != TheatreOfWar.State.WasEnded && participator != null)
            {
                HandleTheatreParticipator(participator, neededForces);
            }

            lastParticipator = participator;
        }
    }

    private void ClearTheatres(List<TheatreOfWar> listToClear)
    {
        // Remove ended wars from normal and dangerous theatres lists.
        for (int i = listToClear.Count - 1; i >= 0; --i)
        {
            TheatreOfWar theatre = listToClear[i];
            if (theatre == null || theatre.TheatreState == TheatreOfWar.State.WasEnded || theatre.TheatreState == TheatreOfWar.State.WasFinished)
            {
                listToClear.RemoveAt(i);
            }
        }
    }

    private bool IsTheatreDangerous(TheatreOfWar theatre)
    {
        TheatreParticipator participator = theatre.GetParticipator(AiPlayer.Player);
        // Only defenders can be in danger; attacking theatres always count as normal.
        if (participator != null &&
            participator.ConflictSide == TheatreOfWar.ConflictSide.Defender)
        {
            bool isLeftSidePlayer = (theatre.LeftSidePlayer == participator);
            if (isLeftSidePlayer)
            {
                // The left side loses ground as Progress goes negative. Example: with threshold
                // 0.5, Progress -0.6 is dangerous and -0.4 is not.
                return theatre.Progress <= -dangerousTheatreProgress;
            }

            return theatre.Progress >= dangerousTheatreProgress;
        }

        return false;
    }

    private void HandleUnitShopping()
    {
        // Entries with a negative amount are excess units; the final positive-amount check means
        // they order nothing.
        for (int i = 0; i < neededUnits.Count; ++i)
        {
            if (player.ActionPoints.ParameterValue <= 0)
            {
                break; // no upgrades/units production/instant building will be ordered in the given day
            }
            
            NeededUnit neededUnit = neededUnits[i];
            MilitaryUnit unitDeffinition = GlobalManager.Instance.WorldData.GetUnit(neededUnit.unitId);
            int ordredUnitsAmount = neededUnit.amount;

            // Example: 10 action points at a price of 3 allow 3 units, so a shortfall of 5 is cut
            // to 3.
            int actionPointsLimit = Mathf.FloorToInt(player.ActionPoints.ParameterValue / unitDeffinition.recruitmentAPPrice);
            // Units that are not unlocked, or that the remaining action points cannot afford even
            // once, are skipped and the loop moves to the next unit.
            if (actionPointsLimit > 0 && CurrentPlayer.Militarism.IsUnitUnlocked(unitDeffinition))
            {
                if (ordredUnitsAmount >= actionPointsLimit)
                {
                    // If there is less Action Points than units needed, they should be upgraded in less quantities.
                    ordredUnitsAmount = actionPointsLimit;
                }

                int totalMoney = player.Economy.Money.ParameterValue;
                int debtLimit = Mathf.RoundToInt(player.Economy.GDP.ParameterValue * maximumDebtGDPPercentage);
                int remainingDebt = debtLimit - player.Economy.Debt.ParameterValue;
                if (remainingDebt > 0)
                {
                    // Unused debt headroom is added to cash. A player already over the limit gets
                    // nothing extra, and cash is not reduced.
                    totalMoney += remainingDebt;
                }

                int unitCost = unitDeffinition.GetRecruitmentCost(CurrentPlayer);
                // A zero cost leaves the order limited only by action points.
                int maximumUnits = Int32.MaxValue;
                if (unitCost != 0)
                {
                    //need to check for a unitCost of zero
                    maximumUnits = Mathf.FloorToInt(totalMoney / unitCost);
                }
                if (ordredUnitsAmount >= maximumUnits)
                {
                    // If there is not enough money to buy desired amount, the maximum amount of possible units
                    // should be bought.
                    ordredUnitsAmount = maximumUnits;
                }

                if (ordredUnitsAmount > 0)
                    player.Army.BuildUnit(unitDeffinition, ordredUnitsAmount);
            }
        }
    } // HandleUnitShopping()

    /// <summary>
    /// Moves the theatre from one list to the other.
    /// </summary>
    /// <param name="theatre">Theatre to add/remove from list.</param>
    /// <param name="addToList">Add theatre to this list</param>
    /// <param name="firstToClear">If this list contains theatre, it will be removed.</param>
    private void SwapBetweenLists(TheatreOfWar theatre, List<TheatreOfWar> addToList, List<TheatreOfWar> firstToClear)
    {
        // Afterwards the theatre appears once in addToList and not at all in firstToClear.
        if (firstToClear.Contains(theatre))
        {
            firstToClear.Remove(theatre);
        }

        if (!addToList.Contains(theatre))
        {
            addToList.Add(theatre);
        }
    }

    /// <summary>
    /// Sends the needed forces to the participator's theatre, depending on whether the theatre is dangerous.
    /// </summary>
    /// <param name="theatreParticipator">Participator</param>
    /// <param name="neededForces">List of military units that should be in theatre.</param>
    private void HandleTheatreParticipator(TheatreParticipator theatreParticipator, List<Pair<MilitaryUnit, int>> neededForces)
    {
        // Danger is read from list membership set earlier by CheckTheatreType, which decides
        // whether surplus units may be recalled.
        bool isDangerous = dangerousTheatres.Contains(theatreParticipator.CurrentTheatre);
        TryToAddUnits(theatreParticipator, neededForces, isDangerous);
    }

    /// <summary>
    /// Splits each unit type's total count, taken from the block when the player is in one, evenly
    /// across the active theatres, rounding up. With no active theatres the shared list is returned
    /// without new values.
    /// </summary>
    private List<Pair<MilitaryUnit, int>> GetUnitsPerTheatre()
    {
        InitRequiredUnitsList();
        if (activeTheatres <= 0)
        {
            return unitsPerTheatreList;
        }

        List<MilitaryUnit> gameUnits = GlobalManager.Instance.Data.units; // all possible units in game
        Block block = CurrentPlayer.MemberOfBlock;
        Army army = CurrentPlayer.Army;
        float floatActiveTheatres = (float)activeTheatres;
        for (int i = 0; i < unitsPerTheatreList.Count; ++i)
        {
            Pair<MilitaryUnit, int> pair = unitsPerTheatreList[i];
            float unitAmount;
            if (block != null)
            {
                unitAmount = block.GetUnitAmountInBlock(pair.Key);
            } else
            {
                unitAmount = army.GetUnitNumber(pair.Key);
            }

            // Example: 7 units over 2 theatres give ceil(3.5) = 4 per theatre.
            int result = Mathf.CeilToInt(unitAmount / floatActiveTheatres);
            pair.Value = result;
        }

        HandleReservePercentage(unitsPerTheatreList);

        return unitsPerTheatreList;
    }
    
    private void InitRequiredUnitsList()
    {
        // Built only once; transport units are left out.
        if (unitsPerTheatreList.Count > 0)
        {
            return;
        }

        List<MilitaryUnit> gameUnits = GlobalManager.Instance.Data.units;
        for (int i = 0; i < gameUnits.Count; ++i)
        {
            MilitaryUnit unit = gameUnits[i];
            if (!unit.isTransportUnit)
            {
                unitsPerTheatreList.Add(new Pair<MilitaryUnit, int>(unit, 0));
            }
        }
    }

    /// <summary>
    /// Lowers the per-theatre targets in round-robin passes. Each pass takes one unit from every
    /// type still above zero, and each unit removed counts as activeTheatres power regardless of
    /// unit type. It stops once the power budget is used up or every target is zero.
    /// </summary>
    private void HandleReservePercentage(List<Pair<MilitaryUnit, int>> unitsPerTheatre)
    {
        // Part of the total power is kept back as reserve.
        if (!ShouldUsePercentage) return;

        float totalPower;
        if (CurrentPlayer.MemberOfBlock == null)
        {
            totalPower = (float)CurrentPlayer.Army.ArmyPower.ParameterValue;
        }
        else
        {
            totalPower = CurrentPlayer.MemberOfBlock.GetArmyPower();
        }
        
        // Example: power 40 with reserve 0.25 gives 10. With 2 active theatres, five single-unit
        // reductions cover it.
        int powerToRemove = Mathf.FloorToInt(totalPower * reservePercentage);
        while (powerToRemove > 0)
        {
            bool removedAny = false;
            for (int i = 0; i < unitsPerTheatre.Count; i++)
            {
                Pair<MilitaryUnit, int> pair = unitsPerTheatre[i];
                int unitAmount = pair.Value;
                if (unitAmount > 0)
                {
                    unitAmount -= 1;
                    powerToRemove -= activeTheatres;
                    pair.Value = unitAmount;
                    removedAny = true;
                }

                if (powerToRemove <= 0)
                {
                    break;
                }
            }

            if (!removedAny)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first index holding the largest positive value, or -1 when every value is zero
    /// or the list is empty.
    /// </summary>
    private int GetIndexWithHighestUnitAmount(List<Pair<MilitaryUnit, int>> unitsList)
    {
        int maxValue = -1;
        int indexOfMaxValue = -1;
        for (int i = 0; i < unitsList.Count; ++i)
        {
            Pair<MilitaryUnit, int> pair = unitsList[i];
            if (pair.Value > 0 && pair.Value > maxValue)
            {
                maxValue = pair.Value;
                indexOfMaxValue = i;
            }
        }

        return indexOfMaxValue;
    }

    /// <summary>
    /// Maps each unit id in unitSettings to its share of army power, rounded up. A block leader
    /// uses block power, and outside riot theatres the power is reduced by the reserve. Example:
    /// power 80 with reserve 0.25 gives 60, and a 0.3 share gives 18. Dictionary.Add throws if
    /// unitSettings repeats an id.
    /// </summary>
    private Dictionary<string, int> GetTotalForces(bool isRiotTheatre)
    {
        Dictionary<string, int> result = new Dictionary<string, int>();
        int armyPower;
        GlobalPlayer player = AiPlayer.Player;
        Block block = player.MemberOfBlock;
        float normalArmyMultiplier = 1.0f;
        if (ShouldUsePercentage && !isRiotTheatre)
        {
            normalArmyMultiplier = 1.0f - reservePercentage;
        }

        if (block == null || block.Leader != player)
        {
            // If no block or not block leader, normal army power could be used
            armyPower = Mathf.RoundToInt(Mathf.Clamp(AiPlayer.Player.Army.ArmyPower.ParameterValue, 0, maxArmyLimit) * normalArmyMultiplier);
        } else
        {
            // if block leader, block army power should be used for block war calculation
            armyPower = Mathf.RoundToInt(Mathf.Clamp(block.GetArmyPower(), 0, maxArmyLimit) * normalArmyMultiplier);
        }

        foreach (var unitPercentage  in unitSettings)
        {
            string unitId = unitPercentage.name;
            float percentageValue = unitPercentage.value;
            int result2 = Mathf.CeilToInt(armyPower * percentageValue);
            result.Add(unitId, result2);
        }

        return result;
    }

    /// <summary>
    /// Compares each target with the units already in the theatre and orders the difference.
    /// Internal wars get no sea units. Units in transfer are subtracted only while a shortfall
    /// remains. Example: target 10, 6 present and 3 travelling leave 1 to add.
    /// </summary>
    private void TryToAddUnits(TheatreParticipator theatreParticipator, List<Pair<MilitaryUnit, int>> neededForces, bool isDangerous)
    {
        if (neededForces == null)
        {
            return;
        }

        TheatreArmy currentArmy = theatreParticipator.CurrentArmy;
        bool isInternalTheatre = theatreParticipator.CurrentTheatre.War.IsInternalWar;
        for (int i = 0; i < neededForces.Count; i++)
        {
            // set current pair and its variables to temp variables
            Pair<MilitaryUnit, int> pair = neededForces[i];
            MilitaryUnit unitName = pair.Key;
            int unitNumberNeeded = pair.Value;
            if (isInternalTheatre && unitName.unitType == MilitaryUnit.UnityType.Sea)
            {
                unitNumberNeeded = 0;
            }

            // take amount of current army
            TheatreUnits unitsInTheatre = currentArmy.GetUnits(unitName);
            if (unitsInTheatre != null)
            {
                if (unitsInTheatre.UnitDefinition.isTransportUnit)
                {
                    continue; // transport units are not counted
                }

                int amount = unitsInTheatre.UnitsAmount;
                int unitInTransfer = unitsInTheatre.UnitInTransfer;

                unitNumberNeeded -= amount;

                if (unitNumberNeeded > 0)
                {
                    unitNumberNeeded -= unitInTransfer; // Already travelling units count
                }
            }

            if (unitNumberNeeded > 0)
            {
                currentArmy.AddUnits(unitName, unitNumberNeeded);
            }
            else if (unitNumberNeeded < 0 && !isDangerous)
            {
                // Recall units in safe theatres.
                currentArmy.RecallUnits(unitName, unitNumberNeeded);
            }
        }
    }

    private int GetUnitAmount(string unitName, int unitNumberNeeded, TheatreOfWar.ConflictSide conflictSide, bool isDangerous)
    {
        int result = 0;

        // conflictSide and isDangerous do not affect the result; the call only delegates.
        result = GetUnitAmountAfterReserve(unitName, unitNumberNeeded, reservePercentage);

        return result;
    }

    /// <summary>
    /// Gets the unit amount after reserve.
    /// </summary>
    /// <returns>The unit amount after reserve.</returns>
    /// <param name="unitName">Unit name.</param>
    /// <param name="unitNumberNeeded">Unit number needed.</param>
    /// <param name="reservePercentage">Reserve percentage.</param>
    private int GetUnitAmountAfterReserve(string unitName, int unitNumberNeeded, float reservePercentage)
    {
        // Returns 0 when unitName has no entry in unitSettings. Otherwise it takes the unit's
        // count in the block or army and subtracts an amount kept back. With the reserve on, that
        // amount is ceil(limit × share × reservePercentage); for example, limit 100, share 0.2 and
        // reserve 0.3 keep 6, so 15 units leave 9. Without the reserve, the unit's base number is
        // kept instead. Transport units always give 0.
        int result = 0;

        // for each unitSettings
        for (int i = 0; i < unitSettings.Count; ++i)
        {
            FloatValue unitSetting = unitSettings[i];
            if (unitSetting.name == unitName)
            {
                MilitaryUnit unitDeffinition = GlobalManager.Instance.WorldData.GetUnit(unitName);
                int unitPowerInArmy;
                Block block = player.MemberOfBlock;
                if (block != null)
                {
                    unitPowerInArmy = block.GetUnitAmountInBlock(unitDeffinition, false);
                }
                else
                {
                    unitPowerInArmy = player.Army.GetUnitNumber(unitDeffinition);
                }

                int valueNeeded = Mathf.CeilToInt(Mathf.Clamp(player.Army.ArmyPower.TotalPowerLimit, 0, maxArmyLimit) * unitSetting.value);

                int unitAmountLeftAfterReserve;
                if (ShouldUsePercentage)
                {
                    unitAmountLeftAfterReserve = Mathf.CeilToInt(valueNeeded * reservePercentage);
                }
                else
                {
                    unitAmountLeftAfterReserve = GetUnitAmountNeededWhenReserveShouldBeIgnored(unitName);
                }

                // the result is the unit amount in army reduced by the reserved amount, never below zero
                unitPowerInArmy -= unitAmountLeftAfterReserve;
                if(unitPowerInArmy < 0)
                {
                    unitPowerInArmy = 0;
                }

                result = unitPowerInArmy;
                if(unitDeffinition.isTransportUnit)
                {
                    // remove transport units from gathering
                    result = 0;
                }
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Gets the unit amount needed when reserve should be ignored completely.
    /// </summary>
    /// <returns>The unit amount needed when reserve should be ignored.</returns>
    /// <param name="unitName">Unit name.</param>
    private int GetUnitAmountNeededWhenReserveShouldBeIgnored(string unitName)
    {
        // A unit missing from basicUnitsNumber keeps back nothing.
        IntValue basicUnitNumberForTheUnit = basicUnitsNumber.Find(delegate (IntValue currentValue)
        {
            return currentValue.name == unitName;
        });

        int unitNumberNeeded = basicUnitNumberForTheUnit != null ? basicUnitNumberForTheUnit.value : 0;
        return unitNumberNeeded;
    }
}
