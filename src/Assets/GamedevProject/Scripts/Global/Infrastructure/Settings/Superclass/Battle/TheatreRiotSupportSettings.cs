/*
 * Inspector-editable settings for supporting rioters: cooldown, success chance, the fraction of
 * army size turned into units, per-unit costs, per-unit-type shares and localization keys for the
 * result popups. Setters are private, so values change only through serialization or
 * CopyValuesFrom, which TheatreRiotSupport uses to take its own copy of the war's shared settings.
 * Range and tooltip attributes only guide the Inspector and do not clamp values set otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TheatreRiotSupportSettings {

    [Tooltip("How often player can click button to support rioters")]
    [Header("Action settings")]
    [SerializeField]
    private int supportCooldown = 30;
    [Tooltip("Probability of success. Value will not be displayed if set to 1")]
    [Range(0f, 1f)]
    [SerializeField]
    private float successProbability = 0.5f;

    /// <summary>
    /// Fraction of the current army size used as the support unit count; 0 or less makes support
    /// cost nothing and add no units.
    /// </summary>
    [SerializeField]
    private float maxArmyLimitToUnitsPercentage = 0.3f;

    [Header("Costs settings")]
    [SerializeField]
    private int actionPointsPerUnit = 10;
    [SerializeField]
    private int moneyPerUnit = 100;

    /// <summary>
    /// Each entry's share is applied to that unit count on its own, so the shares are not
    /// normalised and need not sum to 1.
    /// </summary>
    [Header("Unit Percentage Settings")]
    [SerializeField]
    private List<TheatreRiotSupportUnitSettings> unitSettings = new List<TheatreRiotSupportUnitSettings>();

    [Header("Popup settings")]
    [SerializeField]
    private string successPopupTitleKey = string.Empty;
    [SerializeField]
    private string successPopupTextKey = string.Empty;
    [Space]
    [SerializeField]
    private string failPopupTitleKey = string.Empty;
    [SerializeField]
    private string failPopupTextKey = string.Empty;

    #region Properties

    public int SupportCooldown {
        get { return supportCooldown; }
        private set { supportCooldown = value; }
    }

    public float SuccessProbability {
        get { return successProbability; }
        private set { successProbability = value; }
    }

    public string SuccessPopupTitleKey {
        get { return successPopupTitleKey; }
        private set { successPopupTitleKey = value; }
    }

    public string SuccessPopupTextKey {
        get { return successPopupTextKey; }
        private set { successPopupTextKey = value; }
    }

    public string FailPopupTitleKey {
        get { return failPopupTitleKey; }
        private set { failPopupTitleKey = value; }
    }

    public string FailPopupTextKey {
        get { return failPopupTextKey; }
        private set { failPopupTextKey = value; }
    }

    public int ActionPointsPerUnit {
        get { return actionPointsPerUnit; }
        private set { actionPointsPerUnit = value; }
    }

    public int MoneyPerUnit {
        get { return moneyPerUnit; }
        private set { moneyPerUnit = value; }
    }

    public float MaxArmyLimitToUnitsPercentage {
        get { return maxArmyLimitToUnitsPercentage; }
        private set { maxArmyLimitToUnitsPercentage = value; }
    }

    public List<TheatreRiotSupportUnitSettings> UnitSettings {
        get { return unitSettings; }
        private set { unitSettings = value; }
    }

    #endregion

    /// <summary>
    /// Copies every value, and clones the unit settings one by one into this list, so later edits
    /// to either object do not reach the other.
    /// </summary>
    public void CopyValuesFrom(TheatreRiotSupportSettings source) {
        SupportCooldown = source.SupportCooldown;
        SuccessProbability = source.SuccessProbability;
        SuccessPopupTitleKey = source.SuccessPopupTitleKey;
        SuccessPopupTextKey = source.SuccessPopupTextKey;
        FailPopupTitleKey = source.FailPopupTitleKey;
        failPopupTextKey = source.FailPopupTextKey;
        ActionPointsPerUnit = source.ActionPointsPerUnit;
        MoneyPerUnit = source.MoneyPerUnit;
        MaxArmyLimitToUnitsPercentage = source.MaxArmyLimitToUnitsPercentage;

        UnitSettings.Clear();
        List<TheatreRiotSupportUnitSettings> allUnitSettings = source.unitSettings;
        for (int i = 0; i < allUnitSettings.Count; i++) {
            UnitSettings.Add(new TheatreRiotSupportUnitSettings(allUnitSettings[i]));
        }
    }

}
