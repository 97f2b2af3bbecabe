/*
 * Runtime riot-support state: it inherits the tunable settings and adds a cooldown, the cost of
 * the next support and the popup texts. Tick counts the cooldown down and recomputes costs from
 * the army size. SupportArmy then checks references, cooldown and action points, starts the
 * cooldown, rolls for success, and on success charges action points and money and adds units to
 * both the player's army and the theatre army.
 */
using System;
using UnityEngine;

public class TheatreRiotSupport : TheatreRiotSupportSettings {

    public int EstimatedUnitsAmount { get; private set; }

    public int CurrentAPCost { get; private set; }
    public int CurrentMoneyCost { get; private set; }
    public int CurrentCooldown { get; set; }

    #region Localized strings
    public string SuccessTitle { get; private set; }
    public string SuccessText { get; private set; }
    public string FailTitle { get; private set; }
    public string FailText { get; private set; }
    #endregion

    private bool IsLocalizationLoaded { get; set; }

    public TheatreRiotSupport() {

    }

    /// <summary>
    /// Cooldown is counted in Tick calls and stops at 0.
    /// </summary>
    public void Tick(int currentArmySize) {
        if(CurrentCooldown > 0) {
            CurrentCooldown--;
        }

        CalculateCurrentCost(currentArmySize);
    }

    public bool SupportArmy(GlobalPlayer player, TheatreArmy armyToSupport, WorldDataProvider worldData, bool ignoreArmyLimits) {
        if(!CheckReferences(player, armyToSupport, worldData)) {
            return false;
        }

        if (!CanPlayerAfford(player)) {
            return false;
        }

        // The cooldown starts before the roll, so a failed roll still uses up the attempt while
        // nothing is charged.
        CurrentCooldown = SupportCooldown;

        if(!CheckSuccess()) {
            return false;
        }

        player.ActionPoints.ParameterValue -= CurrentAPCost;
        player.Economy.Money.ParameterValue -= CurrentMoneyCost;

        // Units go to the army of the theatre army owner's Player, which may be a block leader
        // rather than the player who paid.
        Army playerArmy = armyToSupport.ArmyOwner.Player.Army;
        AddUnitsToArmy(playerArmy, armyToSupport, worldData, ignoreArmyLimits);
        return true;
    }

    /// <summary>
    /// Compares action points only against the cost from the last CalculateCurrentCost.
    /// </summary>
    public bool CanPlayerAfford(GlobalPlayer player) {
        if(player == null) {
            return false;
        }

        int ap = player.ActionPoints.ParameterValue;

        bool canAffordAP = ap >= CurrentAPCost;

        return canAffordAP;
    }

    /// <summary>
    /// Reads the four popup texts once per instance, turning literal backslash-n sequences from the
    /// language data into real line breaks.
    /// </summary>
    public void LoadLocalization(LanguageManager languageManager) {
        if(languageManager != null && !IsLocalizationLoaded) {
            string newLineTag = "\\n";
            string newLineValue = "\n";

            SuccessTitle = languageManager.GetValue(SuccessPopupTitleKey).Replace(newLineTag, newLineValue);
            SuccessText = languageManager.GetValue(SuccessPopupTextKey).Replace(newLineTag, newLineValue);

            FailTitle = languageManager.GetValue(FailPopupTitleKey).Replace(newLineTag, newLineValue);
            FailText = languageManager.GetValue(FailPopupTextKey).Replace(newLineTag, newLineValue);

            IsLocalizationLoaded = true;
        }
    }

    /// <summary>
    /// Example with the field defaults: army size 200 times 0.3 gives 60 units, costing 600 action
    /// points and 6000 money. A zero or negative size or percentage zeroes both costs but leaves
    /// EstimatedUnitsAmount at its earlier value.
    /// </summary>
    public void CalculateCurrentCost(int currentArmySize) {
        if (currentArmySize <= 0 || MaxArmyLimitToUnitsPercentage <= 0) {
            CurrentAPCost = 0;
            CurrentMoneyCost = 0;
            return;
        }

        EstimatedUnitsAmount = Mathf.RoundToInt(currentArmySize * MaxArmyLimitToUnitsPercentage);
        CurrentAPCost = EstimatedUnitsAmount * ActionPointsPerUnit;
        CurrentMoneyCost = EstimatedUnitsAmount * MoneyPerUnit;
    }

    /// <summary>
    /// Each unit setting takes its rounded share of EstimatedUnitsAmount, e.g. 60 at 0.1 gives 6.
    /// The army-power limit flag is set to the caller's choice during the additions and restored
    /// afterwards; unknown unit ids are logged and skipped.
    /// </summary>
    private void AddUnitsToArmy(Army playerArmy, TheatreArmy theatreArmy, WorldDataProvider worldData, bool ignoreArmyLimits) {
        if(playerArmy == null || worldData == null) {
            return;
        }

        PlayerArmyPower armyPower = playerArmy.ArmyPower;
        bool prevIgnoreLimits = armyPower.IgnoreLimits;
        armyPower.SetIgnoreLimits(ignoreArmyLimits);
        for(int i = 0; i < UnitSettings.Count; i++) {
            TheatreRiotSupportUnitSettings unitSetting = UnitSettings[i];

            int unitsAmount = Mathf.RoundToInt(EstimatedUnitsAmount * unitSetting.UnitPercentage);
            if(unitsAmount > 0) {
                MilitaryUnit unit = worldData.GetUnit(unitSetting.UnitId);
                if(unit != null) {
                    playerArmy.AddUnit(unit, unitsAmount);
                    theatreArmy.AddUnits(unit, unitsAmount, true);
                } else {
                    Debug.LogWarningFormat("[Support Rioters] Military Unit with id \"{0}\" not found", unitSetting.UnitId);
                }
            }
        }

        armyPower.SetIgnoreLimits(prevIgnoreLimits);
    }

    /// <summary>
    /// Random.Range with float bounds includes both ends, so a probability of 1 always succeeds.
    /// </summary>
    private bool CheckSuccess() {
        float probability = UnityEngine.Random.Range(0f, 1f);
        return probability <= SuccessProbability;
    }

    private bool CheckReferences(GlobalPlayer player, TheatreArmy armyToSupport, WorldDataProvider worldData) {
        if (player == null || armyToSupport == null || worldData == null || CurrentCooldown > 0) {
            return false;
        }
        return true;
    }

}
