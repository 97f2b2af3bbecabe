/*
 * Defines a serializable war operation: the unit types and counts each side must commit, per-type
 * modifiers, outcome settings and display data. The force methods match a participant's theatre
 * units by unit ID against neededAttackForces or neededDefenceForces. CalculateForcesRatio sums
 * weighted unit counts per side, and GetAdvantagePercentage turns that pair into an attacker share
 * between 0 and 1. GetAdvantage gives a similar share from computed damage outputs instead. When
 * the defender's current operation is static (and, for damage, already started), that operation's
 * attack-force modifiers become defensive bonuses. GetRandomGraphic draws from the list that
 * SetupImages passes to an OperationImageSettings object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Non monobehaviour class which contains definition of Opeation. It also provides all neccessary methods which works only on properties of this class.
/// </summary>
[System.Serializable]
public class Operation
{
    /// <summary>
    /// One requirement entry: a unit type by ID, the number that counts (damage calculations clamp
    /// available units to it), and a modifier used as a per-unit weight or as added damage.
    /// </summary>
    [System.Serializable]
    public class NeededForce
    {
        public string unitID;
        public int number;
        public int modifier;
		[HideInInspector]
		public int idx = 0;
    }

    public string name;
    public string interialName;
    public string localzationKey;
    public Sprite icon;
    public int timeToRun;

    public int scoreToAddWhenWin;

    public int warEuxhautionOnAttackerLose;
    public int warEuxhautionOnDefenderLose;

    public bool isStaticOperation;
    public bool disableTerrainModifiers;
    public bool isFinalOffensiveOperation;
    public bool isFinalDefensiveOperation;
    public bool isTransportdestructionOperation;
    public bool disableAiSurrender;

    public float deadlyLevel;
    public float stateChangeModifier = 15f;
    public float unitAnnihilationModifier = 1f;

    public bool isUnitDestructionOperation = false;
    public string unitIdToDestroy;

    public List<Operation.NeededForce> neededAttackForces = new List<Operation.NeededForce>();
    public List<Operation.NeededForce> neededDefenceForces = new List<Operation.NeededForce>();
    private List<Sprite> graphics = new List<Sprite>();
    /// <summary>
    /// -1 means no graphic has been picked yet, so the first pick never rerolls.
    /// </summary>
    private int lastIndex = -1;
    [SerializeField]
    private float probabilityModifierForAI = 1f;

    [HideInInspector]
    public bool editorVis = false;

    public float ProbabilityModifierForAI
    {
        get
        {
            return this.probabilityModifierForAI;
        }
        set
        {
            this.probabilityModifierForAI = value;
        }
    }

    public List<Sprite> Graphics
    {
        get
        {
            return this.graphics;
        }
    }

    /// <summary>
    /// Returns null while the list is empty. A pick equal to the previous one is rerolled once
    /// only, so a repeat becomes less likely but stays possible. With a single graphic, index 0 is
    /// returned every time.
    /// </summary>
    public Sprite GetRandomGraphic()
    {
        if (this.graphics.Count > 0)
        {
            int random = UnityEngine.Random.Range(0, this.graphics.Count);
            if (random == this.lastIndex)
            {
                random = UnityEngine.Random.Range(0, this.graphics.Count);
            }
            this.lastIndex = random;
            return graphics[random];
        }
        return null;
    }

    /// <summary>
    /// Passes this operation and its graphics list to the settings object; GetRandomGraphic later
    /// draws from that same list.
    /// </summary>
    public void SetupImages(OperationImageSettings settings)
    {
        settings.GetImageList(this, this.graphics);
    }

    /// <summary>
    /// Stores the looked-up text for localzationKey in interialName; an empty lookup leaves
    /// interialName empty.
    /// </summary>
    public void LoadLocalization()
    {
        var lm = LanguageManager.Instance;
        string value = lm.GetValue(this.localzationKey);
        if (value != string.Empty)
        {
            this.interialName = value;
        }
        else
        {
            this.interialName = string.Empty;
        }
    }

    /// <summary>
    /// Returns Pair(Key = attacker power, Value = defender power) as weighted unit counts. Only the
    /// defender can receive bonus modifiers; the attacker is always passed null.
    /// </summary>
    public Pair<int, int> CalculateForcesRatio(TheatreParticipator attacker, TheatreParticipator defender, bool withModifiers = false)
    {
        Pair<int, int> result = new Pair<int, int>();
        List<TheatreUnits> attackerUnits = attacker.CurrentArmy.GetTheatreUnits();
        List<TheatreUnits> defenderUnits = defender.CurrentArmy.GetTheatreUnits();
        Operation operation = null;
        OperationOfWar defenderOperation = defender.CurrentOperation;
        Dictionary<string, int> bonusModifiers = new Dictionary<string, int>();
        int attackerBalance = 0;
        int defenderBalance = 0;
        // Bonuses apply only while the defender runs a static operation; that operation's
        // neededAttackForces supply per-unit-ID bonus modifiers for the defending units.
        if (defenderOperation != null && defenderOperation.OperationDefinition.isStaticOperation)
        {
            operation = defender.CurrentOperation.OperationDefinition;
        }
        if (operation != null)
        {
            foreach (Operation.NeededForce neededForce in operation.neededAttackForces)
            {
                // If a unit ID appears twice, only its first modifier is kept.
                if (!bonusModifiers.ContainsKey(neededForce.unitID))
                {
                    bonusModifiers.Add(neededForce.unitID, neededForce.modifier);
                }
            }
        }
        // The plain path weights unit counts by modifiers alone. The modified path also adds army
        // attack mods and versus-opponent bonuses, so it needs the opposing side's requirement
        // list.
        if (!withModifiers)
        {
            attackerBalance = GetUnitPower(null, attackerUnits, this.neededAttackForces);
            defenderBalance = GetUnitPower(bonusModifiers, defenderUnits, this.neededDefenceForces);
        }
        else
        {
            attackerBalance = GetUnitPowerWithModifiers(null, attackerUnits, this.neededAttackForces, this.neededDefenceForces);
            defenderBalance = GetUnitPowerWithModifiers(bonusModifiers, defenderUnits, this.neededDefenceForces, this.neededAttackForces);
        }
        result.Key = attackerBalance;
        result.Value = defenderBalance;
        return result;
    }

    /// <summary>
    /// Returns the attacker's share of combined damage, a/(a+d). For example, attacker 30 and
    /// defender 10 give 0.75. Zero attacker damage gives 0 before defender damage is computed; zero
    /// defender damage gives 1.
    /// </summary>
    public float GetAdvantage(TheatreParticipator attacker, TheatreParticipator opponent)
    {
        float result = 0f;
        float attackerOutput = GetDamageInOperationAsAttacker(attacker, opponent);
        if (attackerOutput == 0f)
        {
            return 0f;
        }
        // The roles are swapped here: the opponent is scored as the defender, against the
        // attacker.
        float defenceOutput = GetDamageInOperationAsDefender(opponent, attacker);
        if (defenceOutput == 0f)
        {
            return 1f;
        }
        float sum = attackerOutput + defenceOutput;
        result = attackerOutput / sum;

        return result;
    }

    /// <summary>
    /// Returns true as soon as any required unit type has available units in the participant's
    /// theatre army. A null participant gives false.
    /// </summary>
    public bool IsAnyTheatreUnitPresent(TheatreParticipator participator, bool asAttacker)
    {
        if (participator == null)
        {
            return false;
        }
        TheatreArmy army = participator.CurrentArmy;
        List<TheatreUnits> theatreUnits = army.GetTheatreUnits();
        List<Operation.NeededForce> neededForces = asAttacker ? neededAttackForces : neededDefenceForces;
        bool neededForcesEmpty = false;

        foreach (Operation.NeededForce unit in neededForces)
        {
            TheatreUnits temporaryUnit = theatreUnits.Find((TheatreUnits tempUnit) => { return tempUnit.UnitDefinition.id == unit.unitID; });

            if (temporaryUnit != null && temporaryUnit.AvailableUnits > 0)
            {
                return true;
            }
            // The flag turns true once any entry asks for a positive number. If nothing was found,
            // the result is therefore true only for an empty list, or when every entry asks for
            // zero or fewer units.
            if (!neededForcesEmpty && unit.number > 0)
            {
                neededForcesEmpty = true;
            }
        }

        return !neededForcesEmpty;
    }

    /// <summary>
    /// Example: (30, 10) gives 30 / 40 = 0.75. A non-positive attacker count gives 0, and a zero
    /// defender count gives 1.
    /// </summary>
    public float GetAdvantagePercentage(Pair<int, int> forcesRatio)
    {
        float numberOfAttackers = forcesRatio.Key;
        float numberOfDefenders = forcesRatio.Value;

        if (numberOfAttackers <= 0f)
        {
            return 0f;
        }
        float sum = numberOfAttackers + numberOfDefenders;
        float advantagePercentage = numberOfAttackers / sum;
        return advantagePercentage;
    }

    /// <summary>
    /// Gets needed troops for operation
    /// </summary>
    /// <param name="theatreParticipator">
    /// Theatre participator.
    /// </param>
    /// <param name="asInitiator">
    /// Initiator.
    /// </param>
    /// <returns>
    /// Dictionary if troops which are not present in operation group.
    /// </returns>
    public Dictionary<string, int> GetNeededForces(TheatreParticipator theatreParticipator, bool asInitiator)
    {
        Dictionary<string, int> neededForcesResult = new Dictionary<string, int>();

        TheatreArmy army = theatreParticipator.CurrentArmy;
        TheatreOfWar.ConflictSide side = theatreParticipator.ConflictSide;
        
        List<Operation.NeededForce> neededForces = null;
        if (asInitiator)
        {
            neededForces = this.neededAttackForces;
        }
        else
        {
            neededForces = this.neededDefenceForces;
        }
        foreach(Operation.NeededForce neededFroce in neededForces)
        {
            // Dictionary.Add throws if the requirement list repeats a unit ID.
            neededForcesResult.Add(neededFroce.unitID, neededFroce.number);
        }
        int neededTypes = neededForcesResult.Count;
        List<TheatreUnits> theatreUnits = army.GetTheatreUnits();
        foreach(TheatreUnits unit in theatreUnits)
        {
            MilitaryUnit unitDef = unit.UnitDefinition;
            if (neededForcesResult.ContainsKey(unitDef.id))
            {
                // A result of 10 needed against 4 available leaves 6 missing; 12 available leaves
                // -2, so negative values mean a surplus.
                neededForcesResult[unitDef.id] -= unit.AvailableUnits;
                neededTypes--;
                // neededTypes counts down on each match, so the scan stops once as many matches as
                // required types have been seen.
                if (neededTypes <= 0)
                {
                    break;
                }
            }
        }
        return neededForcesResult;
    }

    /// <summary>
    /// Sums unit amounts per required type, each multiplied by its weight. The bonus branch differs
    /// only in how the bonus combines with the entry's own modifier.
    /// </summary>
    private int GetUnitPower(Dictionary<string, int> bonusModifiers, List<TheatreUnits> availableUnits, List<Operation.NeededForce> neededForcesList)
    {
        int count = 0;
        if (bonusModifiers != null && bonusModifiers.Count > 0)
        {
            foreach (Operation.NeededForce neededForce in neededForcesList)
            {
                int bonusModifier = 0;
                if (bonusModifiers.ContainsKey(neededForce.unitID))
                {
                    bonusModifier = bonusModifiers[neededForce.unitID];
                }
                // Example with 10 units: modifier 2 and bonus 3 gives 10 × 5 = 50. Modifier 0 and
                // bonus 3 gives 30. Both 0 gives 10. Modifiers of zero or below count the units
                // unweighted.
                if (neededForce.modifier > 0)
                {
                    count += GetUnitAmount(availableUnits, neededForce) * (neededForce.modifier + bonusModifier);
                }
                else if(bonusModifier > 0)
                {
                    count += GetUnitAmount(availableUnits, neededForce) * bonusModifier;
                }
                else
                {
                    count += GetUnitAmount(availableUnits, neededForce);
                }
            }
        }
        else
        {
            foreach (Operation.NeededForce neededForce in neededForcesList)
            {
                if (neededForce.modifier > 0)
                {
                    count += GetUnitAmount(availableUnits, neededForce) * neededForce.modifier;
                }
                else
                {
                    count += GetUnitAmount(availableUnits, neededForce);
                }
            }
        }
        return count;
    }

    /// <summary>
    /// For each required type the participant has, the weight starts from the entry modifier. It
    /// then adds the army unit's TotalAttackMod, plus a versus modifier and a bonus attack mod for
    /// every opponent requirement. Example: 5 units, modifier 2, TotalAttackMod 1, one opponent
    /// type with offensive 3 and bonus 0 gives a weight of 6 and a contribution of 30.
    /// </summary>
    private int GetUnitPowerWithModifiers(Dictionary<string, int> bonusModifiers, List<TheatreUnits> availableUnits, List<Operation.NeededForce> neededForcesList, List<Operation.NeededForce> neededOpponentForces)
    {
        int count = 0;
        bool hasBonusModifiers = (bonusModifiers != null && bonusModifiers.Count > 0);
        WorldDataProvider provider = GlobalManager.Instance.WorldData;
        foreach (var neededForce in neededForcesList)
        {
            int unitModifier = neededForce.modifier;
            TheatreUnits temporaryUnit = availableUnits.Find((TheatreUnits tempUnit) => { return tempUnit.UnitDefinition.id == neededForce.unitID; });
            if (temporaryUnit == null)
            {
                continue;
            }
            int unitsAmount = temporaryUnit.AvailableUnits;

            // A bonus replaces the entry's own modifier instead of adding to it, unlike
            // GetUnitPower.
            if (hasBonusModifiers && bonusModifiers.ContainsKey(neededForce.unitID))
            {
                unitModifier = bonusModifiers[neededForce.unitID];
            }

            // A unit without a player ends the whole calculation with 0, discarding power already
            // summed for earlier types.
            if (temporaryUnit == null || temporaryUnit.Player == null)
            {
                return 0;
            }

            ArmyUnit unit = temporaryUnit.PlayerArmy.GetUnit(temporaryUnit.UnitDefinition);

            unitModifier += unit.TotalAttackMod;

            foreach (var opponentForce in neededOpponentForces)
            {
                MilitaryUnit.UnitVersusBattleModifier battleModifier = temporaryUnit.UnitDefinition.battleModyfier.Find((MilitaryUnit.UnitVersusBattleModifier vsMod) => { return vsMod.unitID == opponentForce.unitID; });
                if (battleModifier != null)
                {
                    unitModifier += battleModifier.offensive;
                }

                MilitaryUnit opponentUnit = provider.GetUnit(opponentForce.unitID);
                if (opponentUnit != null)
                {
                    unitModifier += unit.GetBonusAttackMod(opponentUnit);
                }
            }
            // A net weight of exactly zero counts units unweighted rather than as zero; negative
            // weights still multiply.
            if (unitModifier != 0f)
            {
                count += unitsAmount * unitModifier;
            }
            else
            {
                count += unitsAmount;
            }
        }
        return count;
    }

    /// <summary>
    /// Sums damage for each required defence type, clamped to its required number, against each
    /// required attack type. Every opponent type adds a separate term, so more opponent types raise
    /// the total.
    /// </summary>
    private float GetDamageInOperationAsDefender(TheatreParticipator defender, TheatreParticipator opponent)
    {
        float result = 0f;
        float mitigationValue = GlobalManager.Instance.war.defaultUnitDamage;
        TheatreArmy theatreArmy = defender.CurrentArmy;
        Army army = defender.Player.Army;
        List<Operation.NeededForce> bonuses = null;
        OperationOfWar defenderOperation = defender.CurrentOperation;
        // Static-operation bonuses apply only once the defender's operation has started, a
        // stricter rule than in CalculateForcesRatio.
        if (defenderOperation != null && defenderOperation.WasStarted)
        {
            Operation operation = defenderOperation.OperationDefinition;
            if (operation.isStaticOperation)
            {
                bonuses = operation.neededAttackForces;
            }
        }

        foreach (Operation.NeededForce requiredUnit in neededDefenceForces)
        {
            TheatreUnits unit = defender.CurrentArmy.GetUnits(requiredUnit.unitID);
            // Available units are clamped to the required number; for example, 8 available with 5
            // required count as 5.
            int numberOfUnits = Mathf.Clamp(unit.AvailableUnits, 0, requiredUnit.number);
            if (numberOfUnits == 0)
            {
                continue;
            }
            
            float mitigation = mitigationValue;
            // pull out the army unit now, we need modifiers from it, and fetching this number happens once per required unit now.
            ArmyUnit armyUnit = army.GetUnit(unit.UnitDefinition);

            // check to see if there are any operational bonusses we need to add to this unit.
            float operationalBonus = 0f;
            if (bonuses != null)
            {
                // finds the first item in the bonus list with the required unit's ID
                // and converts the modifier for that bonus (null if not found) to a float for consumption.
                Operation.NeededForce bonusForce = bonuses.Find((Operation.NeededForce bonus) => { return bonus.unitID == requiredUnit.unitID; });
                if (bonusForce != null)
                {
                    operationalBonus = bonusForce.modifier;
                }
            }
            
            // Example: default damage 1, 3 units, no versus modifier, bonus 2, modifier 1, other
            // mods 0 gives (1 + 2 + 1) × 3 = 12 for each attack type.
            foreach (Operation.NeededForce requiredOpponentUnit in neededAttackForces)
            {
                MilitaryUnit.UnitVersusBattleModifier battleModifier = unit.UnitDefinition.battleModyfier.Find((MilitaryUnit.UnitVersusBattleModifier bm) => { return bm.unitID == requiredOpponentUnit.unitID; });
                // The value is reset for each opponent type; otherwise the additions below would
                // pile up across iterations.
                if (battleModifier != null)
                {
                    mitigation = battleModifier.offensive;
                }
                else
                {
                    mitigation = mitigationValue;
                }
                TheatreUnits opponentUnit = opponent.CurrentArmy.GetUnits(requiredOpponentUnit.unitID);
                int numberOfOpponentUnits = Mathf.Clamp(opponentUnit.AvailableUnits, 0, requiredOpponentUnit.number);

                // add any bonus damage we have to mitigation.
                mitigation += operationalBonus;
                mitigation += requiredUnit.modifier;
                mitigation += armyUnit.TotalAttackMod;

                // add any bonus damage we have in general to our unit
                mitigation += armyUnit.GetBonusAttackMod(opponentUnit.UnitDefinition);
                // damage output, whatever it would be, gets multiplied by the number of units available to claim damage for.
                result += mitigation * numberOfUnits;
            }
        }
        return result;
    }

    /// <summary>
    /// Mirrors the defender calculation with the roles swapped, but without static-operation
    /// bonuses and with a transport penalty. The penalty term is added once per opponent type.
    /// </summary>
    private float GetDamageInOperationAsAttacker(TheatreParticipator attacker, TheatreParticipator opponent)
    {
        // none of the players are participating in wars at the start when our attacker player is blank;
        // so this should stop quite a bit of unnecessary compute cost.
        if ((attacker.Player == null) || (attacker.Player.Army == null)) return 0f;

        float result = 0f;
		float defaultMitigationValue = GlobalManager.Instance.war.defaultUnitDamage;
        TheatreArmy theatreArmy = attacker.CurrentArmy;
        Army army = attacker.Player.Army;
        float multiplyModifierIfNotNeeded = GlobalManager.Instance.war.lackOfTransportUnitsModifier;
        foreach (Operation.NeededForce requiredUnit in neededAttackForces)
        {
            TheatreUnits unit = attacker.CurrentArmy.GetUnits(requiredUnit.unitID);
            if (unit == null)
            {
                continue;
            }
            int numberOfUnits = Mathf.Clamp(unit.AvailableUnits, 0, requiredUnit.number);
            if (numberOfUnits == 0)
            {
                continue;
            }
            float mitigationValue = defaultMitigationValue;
            // pull out the needed army unit now, without needing to do it on every pass later on.
            ArmyUnit armyUnit = army.GetUnit(unit.UnitDefinition);
            
            foreach (Operation.NeededForce requiredOpponentUnit in neededDefenceForces)
            {
                MilitaryUnit.UnitVersusBattleModifier modifier = unit.UnitDefinition.battleModyfier.Find((MilitaryUnit.UnitVersusBattleModifier bm) => { return bm.unitID == requiredOpponentUnit.unitID; });
                // it is important to know whether this unit type has a modifier on the target
                if (modifier != null)
                {
                    mitigationValue = modifier.offensive;
                }
                else
                {
                    mitigationValue = defaultMitigationValue;
                }
                TheatreUnits opponentUnit = opponent.CurrentArmy.GetUnits(requiredOpponentUnit.unitID);
                int numberOfOpponentUnits = Mathf.Clamp(opponentUnit.AvailableUnits, 0, requiredOpponentUnit.number);

                // add the modifiers we need to add to this attack number.
                mitigationValue += requiredUnit.modifier;
                mitigationValue += armyUnit.TotalAttackMod;
                mitigationValue += armyUnit.GetBonusAttackMod(opponentUnit.UnitDefinition);

                // When the army still needs transport but has no transport units,
                // lackOfTransportUnitsModifier is added to the per-unit damage, not multiplied.
                if (attacker.CurrentArmy.IsFurtherTransportRequired &&
                    !attacker.CurrentArmy.TransportUnitsAvailable())
                {
                    mitigationValue += multiplyModifierIfNotNeeded;
                }
                // add damage output as the final damage value modded.
                result += mitigationValue * numberOfUnits;
            }

        }
        return result;
    }

    /// <summary>
    /// Returns UnitsAmount of the first matching entry, not capped by the required number, or 0 if
    /// the type is absent.
    /// </summary>
    private int GetUnitAmount(List<TheatreUnits> unitList, Operation.NeededForce neededForce)
    {
        int count = 0;
        foreach (TheatreUnits temporaryUnit in unitList)
        {
            if (temporaryUnit.UnitDefinition.id == neededForce.unitID)
            {
                count += temporaryUnit.UnitsAmount;
                break;
            }
        }
        return count;
    }
}
