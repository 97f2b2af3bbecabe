using UnityEngine;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

[Serializable]
public class Fight : ISerializable
{
    ///<summary>
    /// Key used to save simulation pass.
    ///</summary>
    private const string SIMULATION_PASS = "SIMULATION_PASS";
    ///<summary>
    /// Key used to save fight progress.
    ///</summary>
    private const string FIGHT_PROGRESS = "FIGHT_PROGRESS";
    ///<summary>
    /// Key used to save fight progress change.
    ///</summary>
    private const string FIGHT_PROGRESS_CHANGE = "FIGHT_PROGRESS_CHANGE";

    ///<summary>
    /// Value of maximum percent. Reused values.
    ///</summary>
    private const int MAX_PERCENT = 100 + 1;
    /// <summary>
    /// The datafield of the number of passes in attack simulation.
    /// </summary>
    private int simulationPass = 0;
    /// <summary>
    /// The datafield of the fight progress.
    /// </summary>
    private float fightProgress;
    /// <summary>
    /// The datafield of the fight progress change.
    /// </summary>
    private float fightProgressChange;

    /// <summary>
    /// The datafield of the operation pointer.
    /// </summary>
    private OperationOfWar currentOperation;
    /// <summary>
    /// Amount of units the enemy loses per one attack. 
    /// </summary>
    private int amountToKillPerAttack = 1;

    /// <summary>
    /// Units that are attacking.
    /// </summary>
    private List<OperationUnits> attackerSide;
    /// <summary>
    /// Units that are defending.
    /// </summary>
    private List<OperationUnits> defenderSide;

    /// <summary>
    /// Initializes a new instance of the <see cref="Fight"/> class.
    /// </summary>
    public Fight(OperationOfWar warOperation)
    {
        CurrentOperation = warOperation;
        LoadUnits();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Fight"/> class.
    /// </summary>
    public Fight()
    {
    }
    public Fight(SerializationInfo info, StreamingContext context)
    {
        SimulationPass = info.GetInt32(SIMULATION_PASS);
        FightProgress = info.GetSingle(FIGHT_PROGRESS);
        FightProgressChange = info.GetSingle(FIGHT_PROGRESS_CHANGE);
    }

    /// <summary>
    /// Gets the fight progress - positive means attacker is winning, negative means defender is winning.
    /// </summary>
    public float FightProgress
    {
        get
        {
            return fightProgress;
        }
        set
        {
            fightProgress = value;
        }
    }

    /// <summary>
    /// Gets the simulated number of passes in attack simulation.
    /// </summary>
    /// <value>The number of passes.</value>
    public int SimulationPass
    {
        get
        {
            return simulationPass;
        }
        set
        {
            simulationPass = value;
        }
    }
    /// <summary>
    /// Gets the fight progress change in last turn.
    /// </summary>
    public float FightProgressChange
    {
        get
        {
            return fightProgressChange;
        }
        set
        {
            fightProgressChange = value;
        }
    }

    /// <summary>
    /// Gets the operation which is held right now.
    /// </summary>
    public OperationOfWar CurrentOperation
    {
        get
        {
            return currentOperation;
        }
        set
        {
            currentOperation = value;
        }
    }

    /// <summary>
    /// Gets the theatre to which belongs the holded operation
    /// </summary>
    public TheatreOfWar CurrentTheatre
    {
        get
        {
            return CurrentOperation.CurrentTheatre;
        }
    } 

    /// <summary>
    /// Loads the units that are fighting.
    /// </summary>
    public void LoadUnits()
    {
        attackerSide = CurrentOperation.OperationInitiator.CurrentArmy.GetOperationUnits(CurrentOperation);
        defenderSide = CurrentOperation.OperationInitiator.Opponent.CurrentArmy.GetOperationUnits(CurrentOperation);
    }

    /// <summary>
    /// Get object data for serialization.
    /// </summary>
    /// <param name="info">Serialization info.</param>
    /// <param name="context">Streaming context</param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(SIMULATION_PASS, SimulationPass);
        info.AddValue(FIGHT_PROGRESS, FightProgress);
        info.AddValue(FIGHT_PROGRESS_CHANGE, FightProgressChange);
    }
    /// <summary>
    /// Called for duel between attacker and defender armies.
    /// </summary>
    public void FightUpdate()
    {
        simulationPass = 0;
        float attackSoft = SimulateAttack(true, attackerSide, defenderSide);
        simulationPass = 0;
        float attackHard = SimulateAttack(false, defenderSide, attackerSide);

        float calculatedprogressChange = (attackSoft - attackHard) * CurrentOperation.OperationDefinition.stateChangeModifier;
        UpdateFightProgress(calculatedprogressChange);
    }

    /// <summary>
    /// Simulates the attack.
    /// </summary>
    /// <param name="asAttacker">Whether is attacking.</param>
    /// <param name="attackerSide">The attacker units.</param>
    /// <param name="defenderSide">The defended units.</param>
    private float SimulateAttack(bool asAttacker, List<OperationUnits> attackerSide, List<OperationUnits> defenderSide)
    {
        float fullUnitsAttack = 0;
        foreach (OperationUnits attackerUnit in attackerSide)
        {
            if (attackerUnit.UnitsAmount > 0)
            {
                SortUnitsByPriority(defenderSide, attackerUnit);
                fullUnitsAttack += HandleDuel(attackerUnit, defenderSide, asAttacker);
            }
        }

        return fullUnitsAttack;
    }
    /// <summary>
    /// Handles the duel between two parties.
    /// </summary>
    /// <param name="attackerUnit">The attacker unit.</param>
    /// <param name="asAttacker">If attacker is attacking.</param>
    /// <param name="defenderSide">The defender group of units.</param>
    private float HandleDuel(OperationUnits attackerUnit, List<OperationUnits> defenderSide, bool asAttacker)
    {
        OperationUnits defenderUnitInDuel = null;
        List<MilitaryUnit.AttackPriorities> attackPriorities = attackerUnit.TheatreUnits.UnitDefinition.attackPriorities;

        for (int i = 0; i < defenderSide.Count; i++)
        {
            defenderUnitInDuel = HandleDualPass(defenderSide, attackPriorities);
            if(defenderUnitInDuel != null)
            {
                break;
            }
        }
        return ResloveOperationDuel(asAttacker, attackerUnit, defenderUnitInDuel);
    }

    /// <summary>
    /// Handles the dual pass.
    /// </summary>
    /// <param name="side">The side units to attack.</param>
    /// <param name="attackPriorities">The attak priorities of unit.</param>
    /// <returns>Defended unit to attack.</returns>
    private OperationUnits HandleDualPass(List<OperationUnits> side, List<MilitaryUnit.AttackPriorities> attackPriorities)
    {
        OperationUnits defendedUnit = null;
        foreach (OperationUnits operationUnit in side)
        {
            if (simulationPass == 0)
            {
                operationUnit.WasBeenAttackedTimes = 0;
            }
            MilitaryUnit.AttackPriorities unitPriority = attackPriorities.Find((MilitaryUnit.AttackPriorities currentPriority)=> {
                return currentPriority.unitID == operationUnit.TheatreUnits.UnitDefinition.id;
            });
            if(unitPriority != null)
            {
                int unitToAttackProbability = unitPriority.priority;
                int randomlySelectedNumber = UnityEngine.Random.Range(0, MAX_PERCENT);
                if (randomlySelectedNumber > unitToAttackProbability)
                {
                    continue;
                }
            }
            if (operationUnit.UnitsAmount > 0 && operationUnit.WasBeenAttackedTimes <= simulationPass)
            {
                defendedUnit = operationUnit;
                defendedUnit.WasBeenAttackedTimes++;
                break;
            }
        }
        simulationPass++;
        return defendedUnit;
    }
        

    /// <summary>
    /// Resolves the duel between two units.
    /// </summary>
    /// <param name="asAttacker">Whether is attacking.</param>
    /// <param name="attackerUnits">The attacker units.</param>
    /// <param name="defenderUnits">The defender units.</param>
    private float ResloveOperationDuel(bool asAttacker, OperationUnits attackerUnits, OperationUnits defenderUnits)
    {
        if (attackerUnits == null || defenderUnits == null || attackerUnits.TheatreUnits == null || defenderUnits.TheatreUnits == null)
        {
            return 0;
        }
        WarManager warManager = GlobalManager.Instance.war;
        MilitaryUnit attackerUnit = attackerUnits.TheatreUnits.UnitDefinition;
        MilitaryUnit defenderUnit = defenderUnits.TheatreUnits.UnitDefinition;
        Army attackersArmy = attackerUnits.TheatreUnits.PlayerArmy;
        TheatreArmy attackersTheatreArmy = attackerUnits.TheatreUnits.Army;

        if (attackersArmy == null)
        {
            return 0;
        }
        int calculatedAttack = 0;
        calculatedAttack = attackerUnit.GetBasicVsAttack(defenderUnit);
        calculatedAttack += attackersArmy.GetUnitEffectAttack(attackerUnit); //All units attack modifier
        calculatedAttack += attackersArmy.GetUnitEffectVsOtherAttack(attackerUnit, defenderUnit); //Countered unit attack bonus

        calculatedAttack += CurrentOperation.GetUnitAttackFromTerrain(attackerUnit, asAttacker); //Atack terrain modifier
        calculatedAttack += CurrentOperation.GetUnitAttackFromWeather(attackerUnit, asAttacker); //Atack weather modifier
        calculatedAttack += attackersTheatreArmy.GetUnitAttackFromLackOfTransport(); //When units have no required transport
        calculatedAttack += CurrentOperation.GetUnitAttackFromOperation(attackerUnit, asAttacker); //Operation modifier
        calculatedAttack += attackerUnits.TheatreUnits.AttackFromDeffensiveOperation; //Bonus from units being attacked in other operation

        calculatedAttack = Mathf.Max(0, calculatedAttack); //Minimum attack is 0;
        bool attackerWins = RandomPercentageResult(calculatedAttack); 
        if (attackerWins)
        {
            defenderUnits.KillUnits(amountToKillPerAttack);
        }
        return calculatedAttack * attackerUnits.UnitsAmount;
    }

    /// <summary>
    /// Sorts units by priority.
    /// </summary>
    /// <param name="unitsToSort">The units to sort.</param>
    /// <param name="attackingUnit">The attacking unit.</param>
    private void SortUnitsByPriority(List<OperationUnits> unitsToSort, OperationUnits attackingUnit)
    {
        List<MilitaryUnit.AttackPriorities> unitPriorities = attackingUnit.TheatreUnits.UnitDefinition.attackPriorities;
        unitsToSort.Sort((OperationUnits currentUnit, OperationUnits nextUnit) => {
            MilitaryUnit.AttackPriorities currentPriority = unitPriorities.Find((MilitaryUnit.AttackPriorities unit) => {
                return unit.unitID == currentUnit.TheatreUnits.UnitDefinition.id;
            });
            MilitaryUnit.AttackPriorities nextPriority = unitPriorities.Find((MilitaryUnit.AttackPriorities unit) => {
                return unit.unitID == nextUnit.TheatreUnits.UnitDefinition.id;
            });
            if(currentPriority != null && nextPriority != null)
            {
                return nextPriority.priority.CompareTo(currentPriority.priority);
            }
            if(currentPriority != null)
            {
                return -1;
            }
            if(nextPriority != null)
            {
                return 1;
            }
            return 0;
        });
    }

    /// <summary>
    /// Returns percenatge result (whether the value is correct).
    /// </summary>
    /// <param name="forValue">The value to test with.</param>
    private bool RandomPercentageResult(int forValue)
    {
        WarManager warManager = GlobalManager.Instance.war;
        float maximumRandom = warManager.unitFightKillMaxRandomValue * 1f;
        float annihilationModifier = CurrentOperation.OperationDefinition.unitAnnihilationModifier;
        float limit = forValue * annihilationModifier;
        float randomlySelectedValue = UnityEngine.Random.Range(0f, maximumRandom);
        return randomlySelectedValue <= limit;
    }
    /// <summary>
    /// Updates the fight progress.
    /// </summary>
    /// <param name="value">The value.</param>
    private void UpdateFightProgress(float value)
    {
        FightProgressChange = value;
        FightProgress += value;
    }
}
