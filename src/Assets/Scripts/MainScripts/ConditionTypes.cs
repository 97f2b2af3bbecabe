/*
 * Evaluates event conditions against the live state of a player and the world. GetType tells an
 * editor or caller what kind of value each condition type compares and whether it needs a target
 * object id. Check dispatches on condition.type, reads one figure from the player or from
 * GlobalManager, and hands it to a typed comparer. In relative mode, a first call with
 * setRelativeValue stores a baseline and later calls compare against it. Several province checks
 * also write the matching province id into condition.customTargetId, and a non-null otherPlayer
 * redirects some of them to another player.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ConditionTypes
{
    /// <summary>
    /// Maps a condition type to the value kind it is compared with, and sets showTargetObjectID for
    /// the five types whose Check branch reads condition.targetObjectId or looks up a target:
    /// HaveActiveProject, RelationWithCountry, HaveCoreToProvince, HaveEmbargoWithCountry and
    /// HaveProvince.
    /// </summary>
    public static Condition.ValueType GetType(Type type, out bool showTargetObjectID)
    {
        // An out parameter must be assigned on every path, so it starts false and only the
        // target-based cases raise it.
        showTargetObjectID = false;

        switch (type)
        {
            case Type.SystemType:
                return Condition.ValueType.VALUE_STRING;
            case Type.CountryId:
                return Condition.ValueType.VALUE_STRING;

            case Type.TotalUnhappy:
                return Condition.ValueType.VALUE_FLOAT;

            case Type.DebtServicePercentOfGDP:
                return Condition.ValueType.VALUE_FLOAT;

            case Type.Money:
                return Condition.ValueType.VALUE_INT;
            case Type.Debt:
                return Condition.ValueType.VALUE_INT;
            case Type.Population:
                return Condition.ValueType.VALUE_INT;
            case Type.PopulationGrow:
                return Condition.ValueType.VALUE_FLOAT;
            case Type.Gdp:
                return Condition.ValueType.VALUE_INT;
            case Type.GdpGrow:
                return Condition.ValueType.VALUE_FLOAT;
            case Type.Unemployes:
                return Condition.ValueType.VALUE_FLOAT;
            case Type.UnemployesGrow:
                return Condition.ValueType.VALUE_FLOAT;
            case Type.EDLevel:
                return  Condition.ValueType.VALUE_STRING;
            case Type.EconomicControl:
                return Condition.ValueType.VALUE_INT;
            case Type.PersonalControl:
                return Condition.ValueType.VALUE_INT;
            case Type.Militarism:
                return Condition.ValueType.VALUE_INT;
            case Type.TradeEffiency:
                return Condition.ValueType.VALUE_FLOAT;
            case Type.HdiLevel:
                return Condition.ValueType.VALUE_INT;
            case Type.ArmySizePerArmyLimit:
                return Condition.ValueType.VALUE_FLOAT;
            case Type.BadBoy:
                return Condition.ValueType.VALUE_INT;
            case Type.WarEuxhaution:
                return Condition.ValueType.VALUE_INT;
            case Type.InWar:
                return Condition.ValueType.VALUE_BOOL;
            case Type.CoreProvinceInOtherCountry:
                return Condition.ValueType.VALUE_BOOL;
            case Type.HaveRiot:
                return Condition.ValueType.VALUE_BOOL;
            // Existence checks with a target compare nothing numeric, so they report VALUE_NONE
            // while still asking for the target id.
            case Type.HaveActiveProject:
                showTargetObjectID = true;
                return Condition.ValueType.VALUE_NONE;
            case Type.InBlock:
                return Condition.ValueType.VALUE_BOOL;
            case Type.IsBlockLider:
                return Condition.ValueType.VALUE_BOOL;
            case Type.RelationWithCountry:
                showTargetObjectID = true;
                return Condition.ValueType.VALUE_FLOAT;
            case Type.HaveCoreToProvince:
                showTargetObjectID = true;
                return Condition.ValueType.VALUE_BOOL;
            case Type.HaveEmbargoWithCountry:
                showTargetObjectID = true;
                return Condition.ValueType.VALUE_NONE;
            case Type.GlobalEconomyCondition:
                return Condition.ValueType.VALUE_FLOAT;
            case Type.HaveProvince:
                showTargetObjectID = true;
                return Condition.ValueType.VALUE_BOOL;
            // The program id itself is read from condition.intValue by CheckForActiveProgram,
            // which is why this reports VALUE_INT even though Check evaluates it as a bool.
            case Type.ActiveProgramById:
                return Condition.ValueType.VALUE_INT;
            case Type.HasProvinceWithUnacceptableCulture:
                return Condition.ValueType.VALUE_BOOL;
            case Type.CurrentMonth:
                return Condition.ValueType.VALUE_INT;
            case Type.CurrentDate:
                return Condition.ValueType.VALUE_STRING;
            case Type.HasProvinceWithSpecificGDP:
                return Condition.ValueType.VALUE_INT;
            case Type.HasProvinceWithSpecificAnxiety:
                return Condition.ValueType.VALUE_FLOAT;
            case Type.HasProvinceFromOurCoreInOurNeighborhood:
                return Condition.ValueType.VALUE_BOOL;
            case Type.IndustryProfileLevel:
                return Condition.ValueType.VALUE_INT;
            case Type.IsInOurBlock:
                return Condition.ValueType.VALUE_BOOL;
            // TerroristDestroy, UseNuclearWeapon, NeigborCountryRalation and NeigborCountryWar
            // have no case here and land on VALUE_FLOAT; Check returns false for the same four.
            default:
                return Condition.ValueType.VALUE_FLOAT;
        }
    }


    /// <summary>
    /// Compares an integer figure either with condition.intValue or, when takeRelativeValue is set,
    /// with a baseline stored earlier in relativeCompareValue.
    /// </summary>
    private static bool CompareConditionInt(Condition condition, int value, bool setRelativeValue)
    {
        if (condition.takeRelativeValue)
        {
            // Baseline pass: the current figure scaled by relativeValue becomes the reference. For
            // example, a value of 500 with a relativeValue of 2 stores 1000, and the pass returns
            // false so it never fires the condition.
            if (setRelativeValue)
            {
                condition.relativeCompareValue = value * condition.relativeValue;
                return false;
            }
            else
            {
                // The baseline is on the left here, so GREATER is true when the new value exceeds
                // it. With a stored 1000, a later value of 1200 passes and 900 fails. The baseline
                // is truncated toward zero by the int cast before comparing.
                if (condition.comp == Condition.Comperator.GREATER)
                {
                    return (int)condition.relativeCompareValue < value;
                }
                else if (condition.comp == Condition.Comperator.LESS)
                {
                    return (int)condition.relativeCompareValue > value;
                }
                else if (condition.comp == Condition.Comperator.NOT_EQUAL)
                {
                    return (int)condition.relativeCompareValue != value;
                }
                // Any comparator other than GREATER, LESS or NOT_EQUAL, including EQUAL, falls
                // through to an equality test.
                return (int)condition.relativeCompareValue == value;
            }
        }
        else
        {
            // Without relative mode the figure is compared directly with the fixed intValue set on
            // the condition.
            if (condition.comp == Condition.Comperator.GREATER)
            {
                return value > condition.intValue;
            }
            else if (condition.comp == Condition.Comperator.LESS)
            {
                return value < condition.intValue;
            }
            else if (condition.comp == Condition.Comperator.NOT_EQUAL)
            {
                return value != condition.intValue;
            }
            return value == condition.intValue;
        }
    }

    /// <summary>
    /// Same two-mode logic as CompareConditionInt, but against floatValue and without truncating
    /// the baseline.
    /// </summary>
    private static bool CompareConditionFloat(Condition condition, float value, bool setRelativeValue)
    {
        if (condition.takeRelativeValue)
        {
            if (setRelativeValue)
            {
                // Storing the baseline overwrites any earlier one, so each call with
                // setRelativeValue resets the reference point for later checks.
                condition.relativeCompareValue = value * condition.relativeValue;
                return false;
            }
            else
            {
                if (condition.comp == Condition.Comperator.GREATER)
                {
                    return condition.relativeCompareValue < value;
                }
                else if (condition.comp == Condition.Comperator.LESS)
                {
                    return condition.relativeCompareValue > value;
                }
                else if (condition.comp == Condition.Comperator.NOT_EQUAL)
                {
                    return condition.relativeCompareValue != value;
                }
                return condition.relativeCompareValue == value;
            }
        }
        else
        {
            if (condition.comp == Condition.Comperator.GREATER)
            {
                return value > condition.floatValue;
            }
            else if (condition.comp == Condition.Comperator.LESS)
            {
                return value < condition.floatValue;
            }
            else if (condition.comp == Condition.Comperator.NOT_EQUAL)
            {
                return value != condition.floatValue;
            }
            return value == condition.floatValue;
        }
    }

    /// <summary>
    /// Strings support only EQUAL and NOT_EQUAL, and the match is exact and case-sensitive. A
    /// GREATER or LESS comparator makes the condition always false.
    /// </summary>
    private static bool CompareCondtionString(Condition condition, string value)
    {
        if (condition.comp == Condition.Comperator.EQUAL)
        {
            return condition.stringValue == value;
        }
        else if (condition.comp == Condition.Comperator.NOT_EQUAL)
        {
            return condition.stringValue != value;
        }
        return false;
    }

    /// <summary>
    /// condition.boolValue is not consulted. EQUAL means "the fact holds" and NOT_EQUAL means "the
    /// fact does not hold", while GREATER and LESS always yield false.
    /// </summary>
    private static bool CompareCondtionBool(Condition condition, bool value)
    {
        bool targetValue = true;
        if (condition.comp == Condition.Comperator.EQUAL)
        {
            return targetValue == value;
        }
        else if (condition.comp == Condition.Comperator.NOT_EQUAL)
        {
            return !value;
        }
        return false;
    }

    /// <summary>
    /// Entry point. setRelativeValue only matters for branches that forward it to the numeric
    /// comparers. Bool, string and date branches ignore it and evaluate normally even on a baseline
    /// pass. otherPlayer is used only by the province, industry and block helpers near the end.
    /// </summary>
    public static bool Check(Condition condition, GlobalPlayer player, bool setRelativeValue = false, GlobalPlayer otherPlayer = null)
    {
        switch (condition.type)
        {
            case Type.SystemType:
                return CompareCondtionString (condition, player.PoliticSystem.id);
            case Type.CountryId:
                return CompareCondtionString (condition, player.Country.id);
            case Type.TotalUnhappy:
                return CompareConditionFloat(condition, player.TotalUnhappy, setRelativeValue);
            case Type.DebtServicePercentOfGDP:
                {
                    // Debt service is expressed as monthly debt cost divided by GDP. It is not
                    // scaled by 100, so floatValue must use the same ratio scale.
                    float procent = player.Economy.Debt.GetMonthlyCosts() / player.Economy.GDP.ParameterValue;
                    return CompareConditionFloat(condition, procent, setRelativeValue);
                }
            case Type.Money:
                return CompareConditionInt(condition, player.Economy.Money.ParameterValue, setRelativeValue);
            case Type.Debt:
                return CompareConditionInt(condition, player.Economy.Debt.ParameterValue, setRelativeValue);
            case Type.Population:
                // Population is truncated to int before comparing, so fractional population is
                // dropped.
                return CompareConditionInt(condition, (int)player.Population.ParameterValue, setRelativeValue);
            case Type.PopulationGrow:
                return CompareConditionFloat(condition, player.Population.TotalPopulationGrow, setRelativeValue);
            case Type.Gdp:
                return CompareConditionInt(condition, player.Economy.GDP.ParameterValue, setRelativeValue);
            case Type.GdpGrow:
                return CompareConditionFloat(condition, player.Economy.GDP.TotalGdpGrow, setRelativeValue);
            case Type.Unemployes:
                return CompareConditionFloat(condition, player.Economy.Unemployment.ParameterValue, setRelativeValue);
            case Type.UnemployesGrow:
                return CompareConditionFloat(condition, player.Economy.Unemployment.TotalUnemploymentGrow, setRelativeValue);
            case Type.EDLevel:
                // The string match against the economic development level id happens here. The
                // bool comparer then turns EQUAL into "is at this level" and NOT_EQUAL into "is
                // not at this level".
                return CompareCondtionBool(condition, player.Economy.EconomicDevelopment.EDLevel.id == condition.stringValue);
            case Type.EconomicControl:
                return CompareConditionInt(condition, player.EconomyControl.ParameterValue, setRelativeValue);
            case Type.PersonalControl:
                return CompareConditionInt(condition, player.Control.ParameterValue, setRelativeValue);
            case Type.Militarism:
                return CompareConditionInt(condition, player.Militarism.ParameterValue, setRelativeValue);
            case Type.TradeEffiency:
                return CompareConditionFloat(condition, player.Economy.ExportEffiency, setRelativeValue);
            case Type.HdiLevel:
                return CompareConditionInt(condition, player.Economy.HDI.HdiLevel, setRelativeValue);
            case Type.ArmySizePerArmyLimit:
                // Army power over its limit gives a usage ratio. For example, 300 of 600 gives
                // 0.5, compared with floatValue or the baseline.
                return CompareConditionFloat(condition, (float)player.Army.ArmyPower.ParameterValue / (float)player.Army.ArmyPower.TotalPowerLimit, setRelativeValue);
            case Type.BadBoy:
                return CompareConditionInt(condition, player.BadBoy.ParameterValue, setRelativeValue);
            case Type.WarEuxhaution:
                return CompareConditionInt(condition, (int)player.WarExhaustion.ParameterValue, setRelativeValue);
            case Type.InWar:
                return CompareCondtionBool(condition, player.InWar);
            case Type.CoreProvinceInOtherCountry:
                return CompareCondtionBool(condition, player.HaveCoreProvinceInOtherCountry);
            case Type.HaveRiot:
                return CompareCondtionBool(condition, player.RiotPlayer != null);
            case Type.ActiveProgramById:
                return CompareCondtionBool(condition, CheckForActiveProgram(player,condition));
            case Type.HaveActiveProject:
                // targetObjectId names the project. When no project is found, an error is logged
                // and control breaks out to the final return false.
                Project project = GlobalManager.Instance.programs.GetProjectFromName(condition.targetObjectId);
                if (project != null)
                    return CompareCondtionBool(condition, GlobalManager.Instance.programs.GetRunningProgram(player, project.Pid) != null);
                else
                    Debug.LogError(string.Format("Event condition {0} have wrong project id {1}", condition.type.ToString(), condition.targetObjectId));
                    // This break is outside the if/else and is reached only when the lookup
                    // failed, because the found branch has already returned.
                    break;
            case Type.InBlock:
                return CompareCondtionBool(condition, player.MemberOfBlock != null);
            case Type.IsBlockLider:
                return CompareCondtionBool(condition, player.MemberOfBlock != null && player.MemberOfBlock.Leader == player);
            case Type.RelationWithCountry:
                // targetObjectId is treated as a country id. The stored relation between player
                // and that country is the compared figure.
                GlobalPlayer country = GlobalManager.Instance.Countries.GetPlayerFromCountryId(condition.targetObjectId);
                if (country != null)
                {
                    float relation = GlobalManager.Instance.relations.GetPlayerRelation(player, country);
                    return CompareConditionFloat(condition, relation, setRelativeValue);
                }
                else
                    Debug.LogError(string.Format("Event condition {0} have wrong country id {1}", condition.type.ToString(), condition.targetObjectId));

                    break;
            case Type.HaveCoreToProvince:
                // The province lookup only validates that the id exists. The core test itself is
                // done by id on the player's country.
                Province province = GlobalManager.Instance.WorldData.GetProvince(condition.targetObjectId);
                if (province != null)
                {
                   return CompareCondtionBool(condition, player.Country.ProvinceInCountryCore(condition.targetObjectId));
                }
                else
                    Debug.LogError(string.Format("Event condition {0} have wrong province id {1}", condition.type.ToString(), condition.targetObjectId));
                    break;
            case Type.HaveEmbargoWithCountry:
                GlobalPlayer target = GlobalManager.Instance.Countries.GetPlayerFromCountryId(condition.targetObjectId);
                if (target != null)
                {
                    return CompareCondtionBool(condition, player.Economy.ExportEffiency.HaveTradeEmbargo(target));
                }
                else
                    Debug.LogError(string.Format("Event condition {0} have wrong country id {1}", condition.type.ToString(), condition.targetObjectId));
                break;
            case Type.GlobalEconomyCondition:
                // World growth is global, so false is passed and this branch never stores a
                // baseline. With takeRelativeValue set, it still compares against whatever
                // baseline is already in relativeCompareValue.
                return CompareConditionFloat(condition, GlobalManager.Instance.economy.WorldGrow, false);
            case Type.HaveProvince:
                // Unlike the other target-based cases there is no validation or logging: an
                // unknown id simply yields no province and counts as "not owned".
                PlayerProvince playerProvoince = player.GetProvince(condition.targetObjectId);
                    return CompareCondtionBool(condition, playerProvoince != null);
            case Type.HasProvinceWithUnacceptableCulture:
                return CompareCondtionBool(condition, CheckForProvinceWithUnacceptableCulture(player,otherPlayer,condition));
            case Type.CurrentMonth:
                return CheckCurrentMonth(condition);
            case Type.CurrentDate:
                return CheckCurrentDate(condition);
            case Type.HasProvinceWithSpecificGDP:
                return HasProvinceWithSpecificGDP(player, otherPlayer, condition);
            case Type.HasProvinceWithSpecificAnxiety:
                return HasProvinceWithSpecificAnxiety(player, otherPlayer, condition);
            case Type.HasProvinceFromOurCoreInOurNeighborhood:
                return CompareCondtionBool(condition, HasProvinceFromOurCoreInOurNeighborhood(player, otherPlayer, condition));
            case Type.IndustryProfileLevel:
                return CheckIndustryProfile(player, otherPlayer, condition);
            case Type.IsInOurBlock:
                return CompareCondtionBool(condition, IsInOurBlock(player, otherPlayer, condition));
            // Enum members with no case above return false here.
            default:
                return false;
        }
        // Reached only by the failed-lookup breaks of the project, relation, core and embargo
        // cases.
        return false;
    }

    /// <summary>
    /// The block membership result is flipped when boolValue is false, so boolValue picks which
    /// state counts as true. Check then applies the comparator on top, so NOT_EQUAL flips it once
    /// more.
    /// </summary>
    private static bool IsInOurBlock(GlobalPlayer player, GlobalPlayer other, Condition condition)
    {
        bool result = false;
        Block playerBlock = player.MemberOfBlock;
        // A player outside any block treats every other player as not in its block.
        if (playerBlock != null)
        {
            result = playerBlock.IsPlayerInBlock(other);
        }
        if (!condition.boolValue)
        {
            result = !result;
        }
        return result;
    }

    /// <summary>
    /// stringValue is read as day-month-year separated by hyphens. Any other number of parts yields
    /// false.
    /// </summary>
    private static bool CheckCurrentDate(Condition condition)
    {
        bool result = false;
        string date = condition.stringValue;
        string [] dates = date.Split('-');
        if (dates.Length == 3)
        {
            Timer timer = GlobalManager.Instance.timer;
            // int.Parse throws on non-numeric parts, and the DateTime constructor throws on an
            // impossible day or month, so a malformed date stops the check with an exception
            // rather than returning false.
            int day = int.Parse(dates[0]);
            int month = int.Parse(dates[1]);
            int year = int.Parse(dates[2]);
            System.DateTime dateToCompare = new System.DateTime(year, month, day);
            // Only year, month and day are compared, so both sides sit at midnight and time of day
            // never matters.
            System.DateTime currenDate = new System.DateTime(timer.GetCurentYear(), timer.GetCurentMonth(), timer.GetCurentDay());
            switch (condition.comp)
            {
                case Condition.Comperator.EQUAL:
                    result = dateToCompare == currenDate;
                    break;
                case Condition.Comperator.NOT_EQUAL:
                    result = dateToCompare != currenDate;
                    break;
                case Condition.Comperator.GREATER:
                    // GREATER and LESS are inclusive here: the condition also holds on the exact
                    // date, unlike the numeric comparers.
                    result = currenDate >= dateToCompare;
                    break;
                case Condition.Comperator.LESS:
                    result = currenDate <= dateToCompare;
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// The industry level enum's numeric value is the compared figure, so intValue must match the
    /// enum's underlying numbering. otherPlayer takes precedence over player when supplied.
    /// </summary>
    private static bool CheckIndustryProfile(GlobalPlayer player, GlobalPlayer otherPlayer, Condition condition)
    {
        GlobalPlayer givenPlayer = GetTargetPlayer(player, otherPlayer);
        IndustryLevel.Type type = givenPlayer.Economy.CurrentIndustryLevel.type;
        int industryValue = (int)type;
        return CompareConditionInt(condition, industryValue, false);
    }

    /// <summary>
    /// Compares the timer's current month with intValue. Passing false keeps a month value from
    /// ever becoming the relative baseline.
    /// </summary>
    private static bool CheckCurrentMonth(Condition condition)
    {
        int currentMonth = GlobalManager.Instance.timer.GetCurentMonth();
        bool result = CompareConditionInt(condition, currentMonth, false);
        return result;
    }

    /// <summary>
    /// Returns whether boolValue matches the existence of a core province of player that
    /// otherPlayer owns next to player's border. Each early exit returns !boolValue, which is the
    /// same answer a search that found nothing would give.
    /// </summary>
    private static bool HasProvinceFromOurCoreInOurNeighborhood(GlobalPlayer player, GlobalPlayer otherPlayer, Condition condition)
    {
        if (player == null || !player.HaveCoreProvinceInOtherCountry)
        {
            return !condition.boolValue;
        }
        if (otherPlayer == null)
        {
            return !condition.boolValue;
        }

        bool result = false; 

        // otherPlayer's provinces bordering player are scanned in list order, and the first one in
        // player's core list wins.
        List<PlayerProvince> listOfNeigborsInProvincese = otherPlayer.GetProvincesAdjacentTo(player);
        Country country = player.Country;
        foreach (PlayerProvince neigProv in listOfNeigborsInProvincese)
        {
            string provinceId = neigProv.Prov.id;
            result = country.ProvinceInCountryCore(provinceId);
            if (result)
            {
                // The matched province id is left on the condition for later use. When nothing
                // matches, any earlier customTargetId is kept.
                condition.customTargetId = provinceId;
                break;
            }
        }

        // Same inversion as IsInOurBlock: boolValue false turns "found" into a failure and "not
        // found" into a success.
        if (!condition.boolValue)
        {
            result = !result;
        }
        return result;

    }

    /// <summary>
    /// Holds when any province of the target player meets the float comparison on its current
    /// unhappiness. The comparator applies to each province, not to the overall result, so
    /// NOT_EQUAL means at least one province differs.
    /// </summary>
    private static bool HasProvinceWithSpecificAnxiety(GlobalPlayer player, GlobalPlayer otherPlayer, Condition condition)
    {
        GlobalPlayer givenPlayer = GetTargetPlayer(player, otherPlayer);
        bool result = false;
        List<PlayerProvince> provs = givenPlayer.Provinces;
        foreach (PlayerProvince prov in provs)
        {
            // false here stops each province from overwriting the baseline. In relative mode every
            // province is compared with the single stored baseline.
            bool compareResult = CompareConditionFloat(condition, prov.CurrentUnhappy, false);
            if (compareResult)
            {
                condition.customTargetId = prov.Prov.id;
                result = true;
                break;
            }
        }

        // Check returns this directly without the bool comparer. A player with no provinces yields
        // false, and customTargetId keeps its old value.
        return result;
    }

    /// <summary>
    /// Integer counterpart of the anxiety search: each province's GDP is truncated to int and
    /// compared, and the first match's id is recorded.
    /// </summary>
    private static bool HasProvinceWithSpecificGDP(GlobalPlayer player, GlobalPlayer otherPlayer, Condition condition)
    {
        GlobalPlayer givenPlayer = GetTargetPlayer(player, otherPlayer);
        bool result = false;
        List<PlayerProvince> provs = givenPlayer.Provinces;
        foreach (PlayerProvince prov in provs)
        {
            bool compareResult = CompareConditionInt(condition, (int)prov.GDP, false);
            if (compareResult)
            {
                condition.customTargetId = prov.Prov.id;
                result = true;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Records the first province with unacceptable culture as customTargetId. boolValue true asks
    /// "has such a province" and false asks "has none".
    /// </summary>
    private static bool CheckForProvinceWithUnacceptableCulture(GlobalPlayer player, GlobalPlayer otherPlayer, Condition condition)
    {
        GlobalPlayer givenPlayer = GetTargetPlayer(player, otherPlayer);

        bool result = false;

        List<PlayerProvince> provList = givenPlayer.GetProvincesWithUnacceptableCulture();

        // result starts as "list is empty", so the inversion below is needed for boolValue true to
        // mean presence.
        result = provList.Count == 0;
        if (!result)
        {
            //not empty
            condition.customTargetId = provList[0].Prov.id;
        }
        if (condition.boolValue)
        {
            result = !result;
        }
        return result;
    }

    /// <summary>
    /// A supplied target player replaces the event receiver. This lets the same province checks
    /// inspect either side of a two-player event.
    /// </summary>
    private static GlobalPlayer GetTargetPlayer(GlobalPlayer eventReceiverPlayer, GlobalPlayer targetPlayer)
    {
        GlobalPlayer result = null;
        if (targetPlayer != null)
        {
            result = targetPlayer;
        }
        else
        {
            result = eventReceiverPlayer;
        }
        return result;
    }

    /// <summary>
    /// condition.intValue holds the program id, and the result is whether ProgramManager reports
    /// that program running for this player.
    /// </summary>
    private static bool CheckForActiveProgram(GlobalPlayer player, Condition condition)
    {
        int id = condition.intValue;
        GlobalManager gManager = GlobalManager.Instance;
        ProgramManager programs = gManager.programs;

        bool result = programs.IsProgramRuning(player, id);
        return result;
    }

    /// <summary>
    /// Each member selects one branch in both GetType and Check. TerroristDestroy,
    /// UseNuclearWeapon, NeigborCountryRalation and NeigborCountryWar have no branch in either
    /// method.
    /// </summary>
    public enum Type
    {
        SystemType,
        CountryId,
        TotalUnhappy,
        DebtServicePercentOfGDP,
        Money,
        Debt,
        Population,
        PopulationGrow,
        Gdp,
        GdpGrow,
        Unemployes,
        UnemployesGrow,
        EDLevel,
        EconomicControl,
        PersonalControl,
        Militarism,
        TradeEffiency,
        HdiLevel,
        ArmySizePerArmyLimit,
        BadBoy,
        WarEuxhaution,
        InWar,
        CoreProvinceInOtherCountry,
        HaveRiot,
        TerroristDestroy,
        HaveActiveProject,
        InBlock,
        IsBlockLider,
        RelationWithCountry,
        HaveCoreToProvince,
        HaveEmbargoWithCountry,
        GlobalEconomyCondition,
        UseNuclearWeapon,
        HaveProvince,
        NeigborCountryRalation,
        NeigborCountryWar,
        ActiveProgramById,
        HasProvinceWithUnacceptableCulture,
        CurrentMonth,
        CurrentDate,
        HasProvinceWithSpecificGDP,
        HasProvinceWithSpecificAnxiety,
        HasProvinceFromOurCoreInOurNeighborhood,
        IndustryProfileLevel,
        IsInOurBlock
    }
}
