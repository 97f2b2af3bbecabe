using UnityEngine;
using System;
using System.Runtime.Serialization;

[Serializable]
public class PlayerUnhappy : FloatParameter
{
    /// <summary>
    /// Each value is an index into StaticModificator, as used in OnAfterModifiersCreated.
    /// Reordering or inserting members changes which static modifier each property refers to.
    /// </summary>
    public enum UnhappyModificators
    {
        Taxes = 0,
        Unemploy,
        PersonalControl,
        PoliticSystem,
        WarEuxhaustion,
        DifferentCulture,
        DifferentCivilization,
        SeparatismLevel,
        CultureConversionProcess
    }

    /// <summary>
    /// This must equal the ParameterToModify name used by effects, because CanShowModificatorIcons
    /// compares against it.
    /// </summary>
    public const string ADD_ANEXITY_IN_PROVINCE = "AddAnxietyInProvince";
    public const string ADDITIONAL_UNHAPPY = "AdditionalUnhappy";

    /// <summary>
    /// These keys name the fields in serialized data. Renaming them prevents earlier saves from
    /// loading these values.
    /// </summary>
    private const string ADDITIONAL_UNHAPPY_STRING = "ADDITIONAL_UNHAPPY_STRING";
    private const string HIGHEST_UNHAPPY = "HIGHEST_UNHAPPY";
    private const string DIFFERENT_CULTURE_UNHAPPY = "DIFFERENT_CULTURE_UNHAPPY";
    private const string DIFFERENT_CIV_UNHAPPY = "DIFFERENT_CIV_UNHAPPY";

    [SerializeField]
    private float additionalUnhappy;

    [SerializeField]
    private float highestUnhappyLevel;
    [NonSerialized]
    private PlayerProvince provinceWithHighestUnhappyLevel;

    public PlayerUnhappy(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner) : base(mappingType, owner)
    {
        // Each reset recalculates the owner's static unhappiness when an owner is present, so this
        // can happen twice during construction.
        ResetStaticDifferentCultureUnhappy();
        ResetStaticDifferentCivilizationUnhappy();
    }

    public PlayerUnhappy(SerializationInfo info, StreamingContext context) :base(info, context)
    {
        AdditionalUnhappy = info.GetSingle(ADDITIONAL_UNHAPPY_STRING);
        HighestUnhappyLevel = info.GetSingle(HIGHEST_UNHAPPY);
        DifferentCultureUnhappyValue = info.GetSingle(DIFFERENT_CULTURE_UNHAPPY);
        DifferentCivilizationUnhappyValue = info.GetSingle(DIFFERENT_CIV_UNHAPPY);
    }

    /// <summary>
    /// Gets or sets the parameter value.
    /// </summary>
    /// <value>The parameter value.</value>
    public override float ParameterValue
    {
        get
        {
            return currentValue;
        }
        // The value is not stored in currentValue. It is passed to Owner.AddUnhappy when there is
        // an owner, and then the modifiers and the display string are rebuilt.
        set
        {
            if (Owner != null)
            {
                Owner.AddUnhappy(value);
            }
            CalculateModificators();
            SetStringValue();
        }
    }

    /// <summary>
    /// Gets or sets the taxes modifier.
    /// </summary>
    /// <value>The taxes modifier.</value>
    private ParameterModifier TaxesModifier { get; set; }

    /// <summary>
    /// Gets or sets the unemploy modifier.
    /// </summary>
    /// <value>The unemploy modifier.</value>
    private ParameterModifier UnemployModifier { get; set; }

    /// <summary>
    /// Gets or sets the personal control modifier.
    /// </summary>
    /// <value>The personal control modifier.</value>
    private ParameterModifier PersonalControlModifier { get; set; }

    /// <summary>
    /// Gets or sets the politic system modifier.
    /// </summary>
    /// <value>The politic system modifier.</value>
    private ParameterModifier PoliticSystemModifier { get; set; }

    /// <summary>
    /// Gets or sets the war euxhaustion modifier.
    /// </summary>
    /// <value>The war euxhaustion modifier.</value>
    private ParameterModifier WarEuxhaustionModifier { get; set; }

    /// <summary>
    /// Gets or sets the different culture.
    /// </summary>
    /// <value>The different culture.</value>
    private ParameterModifier DifferentCulture { get; set; }

    /// <summary>
    /// Gets or sets the different civilization.
    /// </summary>
    /// <value>The different civilization.</value>
    private ParameterModifier DifferentCivilization { get; set; }

    /// <summary>
    /// Gets the separatism level modifier.
    /// </summary>
    /// <value>The separatism level modifier.</value>
    private ParameterModifier SeparatismLevelModifier { get; set; }

    /// <summary>
    /// Gets the culture conversion modifier.
    /// </summary>
    /// <value>The culture conversion modifier.</value>
    private ParameterModifier CultureConversionModifier { get; set; }

    /// <summary>
    /// Gets or sets the additional unhappy.
    /// </summary>
    /// <value>The additional unhappy.</value>
    [NeutralizeParameter]
    public float AdditionalUnhappy
    {
        get
        {
            UpdateAdditionalUnhappy();
            return additionalUnhappy;
        }

        // The assigned value is ignored. Assigning only recalculates additionalUnhappy from this
        // object's dynamic modifiers, and only when Owner is set.
        set
        {
            UpdateAdditionalUnhappy();
        }
    }

    /// <summary>
    /// Gets or sets the highest unhappy level.
    /// </summary>
    /// <value>The highest unhappy level.</value>
    public float HighestUnhappyLevel
    {
        get { return highestUnhappyLevel; }
        private set { highestUnhappyLevel = value; }
    }

    /// <summary>
    /// Gets or sets the province with highest unhappy level.
    /// </summary>
    /// <value>The province with highest unhappy level.</value>
    public PlayerProvince ProvinceWithHighestUnhappyLevel
    {
        get { return provinceWithHighestUnhappyLevel; }
        private set { provinceWithHighestUnhappyLevel = value; }
    }

    /// <summary>
    /// Gets the different culture unhappiness value.
    /// </summary>
    /// <value>The different culture unhappy value.</value>
    public float DifferentCultureUnhappyValue { get; private set; }

    /// <summary>
    /// Gets the different civilization unhappiness value.
    /// </summary>
    /// <value>The different civilization unhappy value.</value>
    public float DifferentCivilizationUnhappyValue { get; private set; }

    /// <summary>
    /// Gets or sets the instant unhappy for current country.
    /// </summary>
    /// <value>The instant unhappy.</value>
    [CustomProperty(CustomPropertyType.FLOAT_PROPERTY)]
    public float InstantUnhappy
    {
        private get
        {
            //dummy value
            return 0f;
        }
        // Adds the value to every province of Owner. For example, 5 turns provinces at 10 and 3
        // into 15 and 8. Owner must not be null. The getter always returns 0.
        set
        {
            foreach (PlayerProvince pp in Owner.Provinces)
            {
                pp.CurrentUnhappy += value;
            }

        }

    }

    /// <summary>
    /// Gets or sets the anxiety added in a province.
    /// </summary>
    /// <value>The anxiety in province.</value>
    [CustomProperty(CustomPropertyType.FLOAT_PROPERTY_WITH_TARGET)]
    public FloatPropertyWithTarget AddAnxietyInProvince
    {
        get
        {
            //dummy value
            return FloatPropertyWithTarget.EmptyInstance;
        }

        // The assigned value is ignored. Setting this only triggers a recalculation of the
        // additional unhappiness.
        set
        {
            UpdateAdditionalUnhappy();
        }
    }

    /// <summary>
    /// Sets the dissent added to the target country.
    /// </summary>
    /// <value>The dissent to country.</value>
    [CustomProperty(CustomPropertyType.FLOAT_PROPERTY_WITH_TARGET)]
    public FloatPropertyWithTarget AddDissentToCountry
    {
        private get
        {
            //dummy value
            return FloatPropertyWithTarget.EmptyInstance;
        }

        set
        {
            GlobalManager gloMan = GlobalManager.Instance;

            var targetPlayer = value != null ? gloMan.Countries.GetPlayerFromCountryId(value.TargetId) : null;

            //player cand be -1
            if (value != null && targetPlayer != null)
            {
                targetPlayer.AddUnhappy(value.Value);
            }
        }
    }


    /// <summary>
    /// Resets the current unhappy values of provinces
    /// </summary>
    public void ResetCurrentUnhappyProvinces()
    {
        // Clears the per-province values that InstantUnhappy accumulates into.
        foreach (PlayerProvince pp in Owner.Provinces)
        {
            pp.CurrentUnhappy = 0;
        }
    }

    /// <summary>
    /// Gets the object data.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        // The getter recomputes additionalUnhappy before it is written, so the saved value
        // reflects the current dynamic modifiers.
        info.AddValue(ADDITIONAL_UNHAPPY_STRING, AdditionalUnhappy);
        info.AddValue(HIGHEST_UNHAPPY, HighestUnhappyLevel);
        info.AddValue(DIFFERENT_CULTURE_UNHAPPY, DifferentCultureUnhappyValue);
        info.AddValue(DIFFERENT_CIV_UNHAPPY, DifferentCivilizationUnhappyValue);
    }

    /// <summary>
    /// Sets the highest unhappy level.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetHighestUnhappyLevel(float value)
    {
        // The next UpdateUnhappy call resets this value and recomputes it from the provinces.
        HighestUnhappyLevel = value;
    }

    /// <summary>
    /// Loads the values.
    /// </summary>
    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);
        PlayerUnhappy temp = playerSource.TotalUnhappy;
        // Going through the setter passes the value to Owner.AddUnhappy and runs
        // CalculateModificators. The explicit call at the end of this method then recalculates
        // again with the copied culture and civilization values.
        ParameterValue = temp.ParameterValue;
        AdditionalUnhappy = temp.AdditionalUnhappy;
        DifferentCultureUnhappyValue = temp.DifferentCultureUnhappyValue;
        DifferentCivilizationUnhappyValue = temp.DifferentCivilizationUnhappyValue;
        CalculateModificators();
    }

    public override bool CanShowModificatorIcons(ParameterModifierDynamic dynamicMod, GlobalPlayer selectedPlayer, PlayerProvince selectedProvince)
    {
        bool isVisible = true;
        // Anxiety modifiers are bound to a province. Their icons are shown only when that province
        // is the selected one. All other modifiers are always visible.
        if (dynamicMod.CurrEffect.ParameterToModify == ADD_ANEXITY_IN_PROVINCE)
        {
            //visible in only selected province
            if (selectedProvince == null || dynamicMod.TargetProvince != selectedProvince)
            {
                isVisible = false;
            }
        }

        return isVisible;
    }

    /// <summary>
    /// Gets the modifier types.
    /// </summary>
    /// <value>The type of the modifier.</value>
    public override Type ModifierTypes
    {
        get { return typeof(UnhappyModificators); }
    }

    /// <summary>
    /// Calculates the modifiers.
    /// </summary>
    public override void CalculateModificators()
    {
        if (Owner == null)
        {
            return;
        }

        var gloMan = GlobalManager.Instance;

        // The static modifiers show the values of the player selected by the camera, not Owner.
        // Owner is used only when no player is selected.
        GlobalPlayer selectedGlobalPlayer = gloMan.camSelector.SelectedPlayer;
        //when MP, user don't play country
        if (selectedGlobalPlayer == null)
        {
            selectedGlobalPlayer = Owner;
        }

        WorldEconomy ec = gloMan.economy;
        VotingRules v = gloMan.voting;
        WarManager wm = gloMan.war;

        SetModifierValue(ec.GetUnheappyModFromTaxes(selectedGlobalPlayer.Economy.TaxRate.FloatValue), TaxesModifier);
        // The comparison is strict, so unemployment exactly at the high level gives a modifier of
        // 0.
        if (selectedGlobalPlayer.Economy.Unemployment.ParameterValue > selectedGlobalPlayer.Economy.EconomicDevelopment.EDLevel.hightUnemployesLevel)
        {
            SetModifierValue(ec.hightUneployesUnheappyMod, UnemployModifier);
        }
        else
        {
            SetModifierValue(0, UnemployModifier);
        }
        SetModifierValue(v.GetUnheappyMod(selectedGlobalPlayer.Control.ParameterValueClamped), PersonalControlModifier);
        SetModifierValue(selectedGlobalPlayer.PoliticSystem.populationDissent, PoliticSystemModifier);
        SetModifierValue(wm.GetWarExhaustionToUnhappyModifier(selectedGlobalPlayer), WarEuxhaustionModifier);

        PlayerProvince selectedPlayerProvince = GlobalManager.Instance.camSelector.SelectedPlayerProvince;
        // The culture, civilization, separatism and conversion modifiers are province-specific.
        // With no province selected, they are set to 0 so no stale values remain.
        if (null != selectedPlayerProvince)
        {
            SetModifierValue(selectedPlayerProvince.UnhappyDifferentCulture, DifferentCulture);
            SetModifierValue(selectedPlayerProvince.UnhappyDifferentCivilization, DifferentCivilization);
            SetModifierValue(selectedPlayerProvince.SeparatismLevelAnxiety, SeparatismLevelModifier);
            SetModifierValue(selectedPlayerProvince.CultureConversionProcess, CultureConversionModifier);
        }
        else
        {
            SetModifierValue(0, DifferentCulture);
            SetModifierValue(0, DifferentCivilization);
            SetModifierValue(0, SeparatismLevelModifier);
            SetModifierValue(0, CultureConversionModifier);
        }
    }

    /// <summary>
    /// Updates the additional unhappiness value
    /// </summary>
    public void UpdateAdditionalUnhappy()
    {
        //set and get from AdditionalUnhappy is used
        if (Owner != null)
        {
            CalculateAdditionalUnhappy();
        }
    }

    /// <summary>
    /// Calculates the additional unhappiness value
    /// </summary>
    private void CalculateAdditionalUnhappy()
    {
        additionalUnhappy = 0;

        for (int i = 0; i < DynamicModificator.Count; i++)
        {
            ParameterModifierDynamic dynMod = DynamicModificator[i];
            EffectValue useEffect = dynMod.CurrEffect;

            if (dynMod != null)
            {
                // Neutralize effects contribute the modifier's current value. All other effects
                // contribute the effect's fixed Value. An empty list gives 0.
                if (useEffect.Behaviour == EffectValue.EffBehaviour.neutralize)
                {
                    additionalUnhappy += dynMod.CurrentValue;
                }
                else
                {
                    additionalUnhappy += useEffect.Value;
                }
            }
        }
    }

    /// <summary>
    /// Resets the static unhappiness value for provinces from different culture.
    /// </summary>
    public void ResetStaticDifferentCultureUnhappy()
    {
        // Without a GlobalManager instance, the value is left unchanged and the static unhappiness
        // is not recalculated.
        if (GlobalManager.Instance != null)
        {
            DifferentCultureUnhappyValue = GlobalManager.Instance.relations.provinceUnheappyCulture;

            if (Owner != null)
            {
                Owner.CalculateStaticUnhappy();
            }
        }

    }

    /// <summary>
    /// Resets the static unhappiness value for provinces from different civilization.
    /// </summary>
    public void ResetStaticDifferentCivilizationUnhappy()
    {
        if (GlobalManager.Instance != null)
        {
            DifferentCivilizationUnhappyValue = GlobalManager.Instance.relations.provinceUnheappyCivilization;

            if (Owner != null)
            {
                Owner.CalculateStaticUnhappy();
            }
        }

    }

    /// <summary>
    /// Updates the unhappiness of provinces and country.
    /// </summary>
    public void UpdateUnhappy()
    {
        // Sets currentValue to the average unhappiness over the provinces. With provinces at 30,
        // 10 and 20, the result is 20 and HighestUnhappyLevel becomes 30. With no provinces, it
        // stays 0.
        currentValue = 0f;
        HighestUnhappyLevel = 0f;
        foreach (PlayerProvince pp in Owner.Provinces)
        {
            // An ownerless province is given this owner before CalculateUnhappy is called on it.
            if (pp.Owner == null)
            {
                pp.Owner = Owner;
            }
            float oldUnhappy = pp.CalculateUnhappy();

            // The comparison is strict, so when two provinces tie, the first one keeps the highest
            // slot. A province is recorded only if its value is above 0.
            if (oldUnhappy > HighestUnhappyLevel)
            {
                HighestUnhappyLevel = oldUnhappy;
                ProvinceWithHighestUnhappyLevel = pp;
            }

            currentValue += oldUnhappy;

        }
        if (Owner.Provinces.Count > 0)
        {
            currentValue /= Owner.Provinces.Count;
        }
    }

    /// <summary>
    /// Sets the different culture unhappiness value.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetDifferentCultureUnhappyValue(float value)
    {
        // This adds to the current total rather than replacing it, so repeated calls accumulate.
        // The Reset methods restore the base value.
        DifferentCultureUnhappyValue += value;
    }

    /// <summary>
    /// Sets the different civilization unhappiness value.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetDifferentCivilizationUnhappyValue(float value)
    {
        DifferentCivilizationUnhappyValue += value;
    }

    protected override void OnAfterModifiersCreated()
    {
        // The index of each enum member must match the position of its modifier in
        // StaticModificator, so the enum and the modifier list have to be kept in the same order.
        TaxesModifier = StaticModificator[(int)UnhappyModificators.Taxes];
        UnemployModifier = StaticModificator[(int)UnhappyModificators.Unemploy];
        PersonalControlModifier = StaticModificator[(int)UnhappyModificators.PersonalControl];
        PoliticSystemModifier = StaticModificator[(int)UnhappyModificators.PoliticSystem];
        WarEuxhaustionModifier = StaticModificator[(int)UnhappyModificators.WarEuxhaustion];
        DifferentCulture = StaticModificator[(int)UnhappyModificators.DifferentCulture];
        DifferentCivilization = StaticModificator[(int)UnhappyModificators.DifferentCivilization];
        SeparatismLevelModifier = StaticModificator[(int)UnhappyModificators.SeparatismLevel];
        CultureConversionModifier = StaticModificator[(int)UnhappyModificators.CultureConversionProcess];
    }
}
