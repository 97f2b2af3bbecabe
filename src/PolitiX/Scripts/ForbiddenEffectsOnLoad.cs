using System.Collections.Generic;

/// <summary>
/// This class should contain all forbidden effects that should not be executed when save is loaded.
/// </summary>
public class ForbiddenEffectsOnLoad {

    private static Dictionary<string, int> effects;

    /// <summary>
    /// Checks if the effect being the second same effect applied as second in the turn should be skipped.
    /// </summary>
    /// <param name="effect">The effect value to be checked.</param>
    /// <returns>Bool, true if should be forbidden.</returns>
    public static bool IsDoubleEffectForbidden(EffectValue effect) {
        var parameterMapping = effect.ParameterMapping;
        var field = effect.ParameterToModify;
        
        switch (parameterMapping) {
            case ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS:
                return IsCustomSettingsDoubleEffectForbidden(field);
            case ParameterProvider.ParameterMappingType.PLAYER_STOCK_EXCHANGE:
                return IsStockExchangeDoubleEffectForbidden(field);
        }

        return false;
    }

    private static bool IsStockExchangeDoubleEffectForbidden(string field) {
        switch (field) {
            case "SpyDisableStock":
                return true;
        }

        return false;
    }

    private static bool IsCustomSettingsDoubleEffectForbidden(string field) {
        switch (field) {
            case "TriggerEvent":
            case "ForceEventCheck":
            case "TriggerRandomEvent":
            case "StartFunding":
            case "StartFundingAndShowWindow":
            case "AddRandomProvinceFromNeighborhood":
            case "SpySupportRiot":
            case "TakeRandomAdjacentProvinceFromPlayer":
            case "TakeAllProvincesFromPlayer":
            case "TakeProvinceFromPlayer":
            case "StartTerrorism":
            case "StartTerrorismIgnoreTransport":
            case "LiberateAllProvincesWithUnacceptableCulture":
            case "SetRandomFlag":
                return true;
        }

        return false;
    }
}
