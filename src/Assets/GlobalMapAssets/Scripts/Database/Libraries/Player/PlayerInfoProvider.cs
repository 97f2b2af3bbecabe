/*
 * Answers small read-only queries about one game player's army, economy, politics, culture and
 * score. Nearly every method takes useHumanPlayer and passes it to GetPlayer, which returns either
 * the human player from the GlobalManager singleton or the player chosen through the camera
 * selector, falling back to the human player when none is chosen. The globalManager field is
 * cached in Start, so GetAvailableMilitaryUnits and GetNextEconomicDevelopmentLevel depend on
 * Start having run, and IsInitialized reports whether it has. Political and control parameters are
 * returned as fractions of their maximum constants rather than raw values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Useful for small requests for the player data
/// </summary>
public class PlayerInfoProvider : MonoBehaviour
{
    private WarManager warManager;
    /// <summary>
    /// Stays null until Start runs; IsInitialized tests exactly this field.
    /// </summary>
    GlobalManager globalManager;
    /// <summary>
    /// Read from the singleton on every access instead of the cached field, so it works even before
    /// Start.
    /// </summary>
    public GlobalPlayer HumanPlayer { get { return GlobalManager.Instance.Player; } }
    /// <summary>
    /// Overwritten on every read of SelectedPlayer, so it only holds the most recent result.
    /// </summary>
    GlobalPlayer selectedPlayer;
    public GlobalPlayer SelectedPlayer { get
        {
                    // Re-reads the camera selector each time; when nothing is selected the human
                    // player is used, so the result is null only if HumanPlayer is too.
                    selectedPlayer = GlobalManager.Instance.camSelector.SelectedPlayer;
                    if (selectedPlayer == null) { selectedPlayer = HumanPlayer; }
                    return selectedPlayer;
            }
    }



    void Start ()
    {
        globalManager = GlobalManager.Instance;

    }
    /// <summary>
    /// GLobal player or player that we are choosing
    /// </summary>
    /// <returns></returns>
	public GlobalPlayer GetPlayer(bool useHumanPlayer)
    {
        // False does not guarantee a different player: SelectedPlayer itself falls back to the
        // human player.
        return useHumanPlayer ? HumanPlayer : SelectedPlayer;
    }
    public int GetArmyLimitTotal(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Army.ArmyPower.TotalPowerLimit;
    }
    public int GetArmyPower(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Army.ArmyPower;
    }
    public int GetArmyCost(bool useHumanPlayer)
    {
        // Returns the same value as GetPlayerMilitaryMaintence.
        return GetPlayer(useHumanPlayer).Army.ArmyCosts.GetArmyUpkeepCost();
    }
    public float GetWarExhaustion(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).WarExhaustion.ParameterValue;
    }

    public Texture GetFlagTexture(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Country.flagTex;
    }

    public Sprite GetFlagSprite(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Country.flagSprite;
    }

    public string GetCountryName(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Country.interialName;
    }
    public string GetCountryCulture(bool useHumanPlayer)
    {
        var player = (GetPlayer(useHumanPlayer));
        // Uses the player's own GetCulture, unlike the indexed overload, which reads
        // Country.CurrentCultures.
        return player.GetCulture().interialName;
    }
    public int GetUnitAmountInBlock(bool useHumanPlayer, MilitaryUnit militaryUnit, bool ignorePlayerArmy, bool totalUnits = true)
    {
        // Forwards with inWar left at false, so this overload never takes the in-war branch.
        return GetUnitAmountInBlock(GetPlayer(useHumanPlayer), militaryUnit, ignorePlayerArmy, totalUnits);
    }
    /// <summary>
    /// A block member's count comes entirely from the block, which also receives the player and all
    /// flags. Without a block, inWar wins over totalUnits and yields units that are not available,
    /// e.g. 10 total and 7 available gives 3. Otherwise totalUnits picks the total count or the
    /// available count.
    /// </summary>
    public int GetUnitAmountInBlock(GlobalPlayer player, MilitaryUnit militaryUnit, bool ignorePlayerArmy, bool totalUnits = true, bool inWar = false)
    {
        var block = player.MemberOfBlock;
        int value = 0;
        if (block != null) { value = block.GetUnitAmountInBlock(militaryUnit, ignorePlayerArmy, player, totalUnits, inWar); }
        else
            if (inWar){ value = player.Army.GetUnitNumber(militaryUnit) - player.Army.GetAvailableUnitsNumber(militaryUnit);}
        else
                if (totalUnits) { value = player.Army.GetUnitNumber(militaryUnit); }
            else { value = player.Army.GetAvailableUnitsNumber(militaryUnit); }
        return value;
    }
    
    public int GetUnitAmountInWars(GlobalPlayer player, MilitaryUnit militaryUnit)
    {
        // A null player or unit type yields 0 instead of an exception.
        if (player == null || militaryUnit == null)
        {
            return 0;
        }
		List<War> wars = player.RunningWars;
        int value = 0;
        for (int i = 0; i < wars.Count; i++)
        {
            War war = wars [i];
            // Wars without a theatre, or whose theatre has no participator entry for this player,
            // add nothing to the sum.
            if (war.Theatre == null)
            {
                continue;
            }
            var participator = war.Theatre.GetParticipator(player);
            if (participator == null)
            {
                continue;
            }
            // A null result means the player has none of this unit type in that war's current
            // army.
            TheatreUnits unit = participator.CurrentArmy.GetTheatreUnit(militaryUnit);
	        
            if (unit != null)
            {
                value += unit.UnitsAmount;
	        }
        }
        return value;
    }

    public int GetUnitAmountInArmy(bool useHumanPlayer, MilitaryUnit militaryUnit)
    {
        return GetUnitAmountInArmy(GetPlayer(useHumanPlayer), militaryUnit);
    }
    public int GetUnitAvailableAmountInArmy(bool useHumanPlayer, MilitaryUnit militaryUnit)
    {
        return GetUnitAvailableAmountInArmy(GetPlayer(useHumanPlayer), militaryUnit);
    }
    public int GetUnitAvailableAmountInArmy(GlobalPlayer player, MilitaryUnit militaryUnit)
    {
        // No null check here, unlike GetUnitAmountInWars; a null player throws.
        return player.Army.GetAvailableUnitsNumber(militaryUnit);
    }
    public int GetUnitAmountInArmy(GlobalPlayer player, MilitaryUnit militaryUnit)
    {
        return player.Army.GetUnitNumber(militaryUnit);
    }

    public ArmyUnit GetArmyUnit(bool useHumanPlayer, MilitaryUnit militaryUnit)
    {
        return GetArmyUnit(GetPlayer(useHumanPlayer), militaryUnit);
    }

    public ArmyUnit GetArmyUnit(GlobalPlayer player, MilitaryUnit militaryUnit)
    {
        return player.Army.GetUnit(militaryUnit);
    }

    public Dictionary<MilitaryUnit, ArmyUnit> GetUnitsList(bool useHumanPlayer)
    {
        // Returns whatever Army.Units yields; this method makes no copy of its own.
        return GetPlayer(useHumanPlayer).Army.Units;
    }

    public Dictionary<MilitaryUnit, ArmyUnit> GetUnitsList(GlobalPlayer player)
    {
        return player.Army.Units;
    }

    public string GetCountryCulture(bool useHumanPlayer, int cultureNumber)
    {
        var player = GetPlayer(useHumanPlayer);

        // Indices outside the list, including negative ones, give an empty string; with two
        // cultures, index 2 returns string.Empty.
        if (cultureNumber >= 0 && cultureNumber < player.Country.CurrentCultures.Count)
        {
            Culture culture = player.Country.CurrentCultures[cultureNumber];
            return culture.interialName;
        }
        return string.Empty;
    }
    public List<Culture> GetCountryCultureList(bool useHumanPlayer)
    {
        var player = GetPlayer(useHumanPlayer);
        return player.Country.CurrentCultures;
    }
    public int GetScore(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).ScorePoints.ParameterValue;
    }

    public int GetScoreMonthlyBalance(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).ScorePointsGrow;
    }
    public int GetActionPointsMonthlyBalance(bool useHumanPlayer)
    {
        var player = GetPlayer(useHumanPlayer);
        // Passes null to both calls; the balance is income minus expenses, e.g. 12 in and 5 out
        // gives 7.
        int incoming = player.ActionPoints.GetActionPointsIncome(null);
        int expenses = player.ActionPoints.GetActionPointsExpenses(null);
        return incoming - expenses;
    }
    public int GetActionPoints(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).ActionPoints.ParameterValue;
    }
    public string GetCountryCivilization(bool useHumanPlayer)
    {
        var player = (GetPlayer(useHumanPlayer));
        // Unlike the other getters, this one checks for a null player and a null civilization,
        // returning an empty string in either case.
        if (player != null)
        {
            Civilization civilization = player.GetCivilization();

            if (civilization != null)
            {
                return civilization.interialName;
            }
            return string.Empty;
        }
        return string.Empty;
    }

    public List<MilitaryUnit> GetAvailableMilitaryUnits()
    {
        // Uses the cached globalManager, so calling this before Start throws a
        // NullReferenceException.
        return globalManager.Data.units;
    }

    public bool IsInitialized()
    {
        // True once Start has run and GlobalManager.Instance was non-null at that time.
        return globalManager != null;
    }
    public List<Army.BuildUnitTask> GetArmyTasks(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Army.GetRunningTasks();
    }

    public string GetNextElectionDate(bool useHumanPlayer)
    {
        var player = GetPlayer(useHumanPlayer);
        // Turns the player's voting month into display text through the global timer, which is
        // read directly from the singleton.
        return GlobalManager.Instance.timer.GetInSpecificMonth(player.MonthWhenWillBeVoting);
    }

    public float GetPoliticSystemValue(bool useHumanPlayer)
    {
        // The float casts prevent integer division from truncating the result to 0; a value equal
        // to MAX_SYSTEM_VALUE gives 1 and half of it gives 0.5.
        return (float)GetPlayer(useHumanPlayer).PoliticSystemValue.ParameterValue / (float)GlobalPlayer.MAX_SYSTEM_VALUE;
    }

    public float GetPoliticSystemTargetValue(bool useHumanPlayer)
    {
        // Uses the same divisor as the current value, so the current and target fractions can be
        // compared directly.
        return (float)GetPlayer(useHumanPlayer).PoliticSystemValue.TargetValue / (float)GlobalPlayer.MAX_SYSTEM_VALUE;
    }
    public float GetEconomyControl(bool useHumanPlayer)
    {
        // Economy, personal control and militarism are divided by MAX_SYSTEM_PARAMETERS, not
        // MAX_SYSTEM_VALUE.
        return (float)GetPlayer(useHumanPlayer).EconomyControl.ParameterValue / (float)GlobalPlayer.MAX_SYSTEM_PARAMETERS;
    }

    public float GetEconomyControlTarget(bool useHumanPlayer)
    {
        return (float)GetPlayer(useHumanPlayer).EconomyControl.TargetValue / (float)GlobalPlayer.MAX_SYSTEM_PARAMETERS;
    }

    public float GetPersonalControl(bool useHumanPlayer)
    {
        return (float)GetPlayer(useHumanPlayer).Control.ParameterValue / (float)GlobalPlayer.MAX_SYSTEM_PARAMETERS;
    }

    public float GetPersonalControlTarget(bool useHumanPlayer)
    {
        return (float)GetPlayer(useHumanPlayer).Control.TargetValue / (float)GlobalPlayer.MAX_SYSTEM_PARAMETERS;
    }

    public float GetMilitarism(bool useHumanPlayer)
    {
        return (float)GetPlayer(useHumanPlayer).Militarism.ParameterValue / (float)GlobalPlayer.MAX_SYSTEM_PARAMETERS;
    }

    public float GetMilitarismTarget(bool useHumanPlayer)
    {
        return (float)GetPlayer(useHumanPlayer).Militarism.TargetValue / (float)GlobalPlayer.MAX_SYSTEM_PARAMETERS;
    }

    public int GetPopulation(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Population.ParameterValue;
    }

    public EDlevel GetEconomicDevelopmentLevel(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Economy.EconomicDevelopment.EDLevel;
    }
    public EDlevel GetNextEconomicDevelopmentLevel(bool useHumanPlayer)
    {
        // The economy manager maps the player's current level to the next one; this relies on the
        // cached globalManager.
        return globalManager.economy.NextEDlevel(GetEconomicDevelopmentLevel(useHumanPlayer));
    }

    public float GetPopulationGrow(bool useHumanPlayer)
    {
        var player = GetPlayer(useHumanPlayer);
        return player.Population.TotalPopulationGrow;
    }
    public int GetHDILevel(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Economy.HDI.HdiLevel;
    }
    public int GetBadBoy(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).BadBoy.ParameterValue;
    }
    public string GetBlockName(bool useHumanPlayer)
    {
        var player = GetPlayer(useHumanPlayer);
        // Players outside a block get an empty name.
        if (player.MemberOfBlock != null) { return player.MemberOfBlock.BlockName; }
        return string.Empty;
    }
    public int GetPlayerActionPoints(bool useHumanPlayer)
    {
        // Returns the same value as GetActionPoints.
        return GetPlayer(useHumanPlayer).ActionPoints.ParameterValue;
    }
    public int GetPlayerScorePoints(bool useHumanPlayer)
    {
        // Returns the same value as GetScore.
        return GetPlayer(useHumanPlayer).ScorePoints.ParameterValue;
    }
    public int GetPlayerMoney(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Economy.Money.ParameterValue;
    }
    public int GetPlayerDebt(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Economy.Debt.ParameterValue;
    }
    public float GetPlayerTaxRate(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Economy.TaxRate.FloatValue;
    }
    public int GetPlayerMoneyBillance(bool useHumanPlayer)
    {
        // The monthly money balance is computed by the Money parameter itself, not summed here
        // from the separate cost getters below.
        return GetPlayer(useHumanPlayer).Economy.Money.GetMoneyBillanse();
    }
    public int GetPlayerBlockMaintence(bool useHumanPlayer)
    {
        // Block membership cost per month, as reported by the Money parameter.
        return GetPlayer(useHumanPlayer).Economy.Money.GetBlockMonthCost();
    }
    public int GetPlayerDebtMaintence(bool useHumanPlayer)
    {
        // Monthly cost of the player's debt.
        return GetPlayer(useHumanPlayer).Economy.Debt.GetMonthlyCosts();
    }
    public int GetPlayerMilitaryMaintence(bool useHumanPlayer)
    {
        // Returns the same value as GetArmyCost.
        return GetPlayer(useHumanPlayer).Army.ArmyCosts.GetArmyUpkeepCost();
    }
    public int GetPlayerProjectkMaintence(bool useHumanPlayer)
    {
        // Total money cost of the player's projects, read as a single economy value.
        return GetPlayer(useHumanPlayer).Economy.ProjectMoneyTotalCost;
    }
    public int GetPlayerGdpSize(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Economy.GDP.ParameterValue;
    }
    public float GetPlayerGdpGrow(bool useHumanPlayer)
    {
        // A float growth figure taken from GDP, unlike the integer GDP size above.
        return GetPlayer(useHumanPlayer).Economy.GDP.TotalGdpGrow;
    }
    public float GetGDPPerCapita(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Economy.GDP.PerCapita;
    }
    public float GetUnemployed(bool useHumanPlayer)
    {
        // The unemployment parameter is returned as a float here.
        return GetPlayer(useHumanPlayer).Economy.Unemployment.ParameterValue;
    }
    public float GetUnemployedGrow(bool useHumanPlayer)
    {
        return GetPlayer(useHumanPlayer).Economy.Unemployment.TotalUnemploymentGrow;
    }
}
