/*
 * Shows one option of an event as a button: the option text and, when the event belongs to the
 * local player, a row of icons for the option's effects. The owning UiEventWindow sets EventWindow
 * once, then assigns CurrentEventOption. That assignment runs LoadOption, which reads
 * EventWindow.CurrEvent, so the window must store its event before it assigns options. Effect
 * icons are pooled: DisableIcons hides them all, and GetIcon reuses an inactive one or
 * instantiates a new one. HideCoruptedEffect is static and can be called without an instance. It
 * turns the ids stored on an effect into localized country, province, culture or building names
 * and either appends them to the effect name or writes them into the value label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View for event option.
/// </summary>
public class UiEventOption : UiBasicView
{
    /// <summary>
    /// Option shown by this view. Assign it through CurrentEventOption so the UI is rebuilt.
    /// </summary>
    private WorldEventOption currentEventOption;
    /// <summary>
    /// Owning window. It must be set before an option is assigned, because LoadOption reads its
    /// CurrEvent and SelectOption forwards to it.
    /// </summary>
    private UiEventWindow eventWindow;

    public Text optionText;
    public Transform effectRoot;
    public UiEffectIcon effectIconPrefab;
    
    /// <summary>
    /// Localized duration format, looked up on first load and then kept for the lifetime of this
    /// view.
    /// </summary>
    private string temporaryText;
    /// <summary>
    /// Icon pool. An inactive entry counts as free and GetIcon may hand it out.
    /// </summary>
    private List<UiEffectIcon> effectIcons = new List<UiEffectIcon>();

    /// <summary>
    /// Localization key for the label used when an effect applies to several selected countries.
    /// </summary>
    private static string participatingCountriesString = "EVENT_OPTION_PARTICIPATING_COUNTRIES";

    /// <summary>
    /// Current event option associated with this view.
    /// </summary>
    public WorldEventOption CurrentEventOption
    {
        get { return currentEventOption; }
        set
        {
            // Every assignment rebuilds the view, even when the same option is assigned again.
            currentEventOption = value;
            LoadOption();
        }
    }
    /// <summary>
    /// Event window.
    /// </summary>
    public UiEventWindow EventWindow
    {
        get
        {
            return eventWindow;
        }

        set
        {
            eventWindow = value;
        }
    }

    /// <summary>
    /// Button component.
    /// </summary>
    public Button MainButton
    { get; set; }

    /// <summary>
    /// Loads ui values.
    /// </summary>
    private void LoadOption()
    {
        // Fetched here so that MainButton is set by the time the window toggles
        // MainButton.enabled, which it does right after assigning the option.
        if(MainButton == null)
        {
            MainButton = GetComponent<Button>();
        }

        var events = GlobalManager.Instance.events;
       
        if (temporaryText == null)
        {
            temporaryText = LanguageManager.Instance.GetValue(events.temporaryTextKey);
        }

        // Clears the icon row first. For events of other players nothing is shown again, so the
        // option shows text only.
        DisableIcons();

        // A double-target option's text is a format string. {0} receives the target country's
        // name; without a target the raw text is shown.
        if (CurrentEventOption.IsDoubleTargetOption && CurrentEventOption.TargetPlayer != null)
        {
            optionText.text = string.Format(CurrentEventOption.interialText, CurrentEventOption.TargetPlayer.Country.interialName);
        }
        else
        {
            optionText.text = CurrentEventOption.interialText;
        }

        var worldEvent = EventWindow.CurrEvent;

        // Effect icons are built only for events owned by the local player.
        if(worldEvent.eventPlayer == GlobalManager.Instance.Player)
        {
            // If the pool is smaller than the combined primary and secondary count, enough icons
            // are pre-created to cover the primary effects. GetIcon creates any further ones on
            // demand. Example: 2 pooled icons and 4 primary effects gives 2 more.
            var eventCount = CurrentEventOption.effects.Count + CurrentEventOption.secondaryEffects.Count;

            if (effectIcons.Count < eventCount)
            {
                AddEffects(CurrentEventOption.effects.Count - effectIcons.Count);
            }

            // Single-target options list only the primary effects. Double-target options list the
            // primary effects for TargetPlayer, then the secondary effects for
            // SecondaryTargetPlayer, in that order.
            if (!CurrentEventOption.IsDoubleTargetOption)
            {
                LoadEffects(worldEvent, currentEventOption.durationTime);
            }
            else
            {
                LoadEffects(worldEvent, currentEventOption.durationTime, CurrentEventOption.TargetPlayer);
                LoadEffects(worldEvent, currentEventOption.durationTime, CurrentEventOption.SecondaryTargetPlayer, true);
            }
        }
    }

    /// <summary>
    /// Sets selected option.
    /// </summary>
    public void SelectOption()
    {
        // The window records the choice with the event manager and then hides itself.
        EventWindow.SelectOption(CurrentEventOption);
    }

    /// <summary>
    /// Loads effects from option.
    /// </summary>
    /// <param name="worldEvent">World event container.</param>
    /// <param name="timeDuration">Duration time.</param>
    private void LoadEffects(WorldEvent worldEvent, int timeDuration, GlobalPlayer targetPlayer = null, bool asSecondary = false)
    {
        // The secondary list is used only when the option is double-target and the secondary pass
        // is requested.
        List<EffectValue> effectsToGather = CurrentEventOption.IsDoubleTargetOption && asSecondary
                                                ? CurrentEventOption.secondaryEffects : CurrentEventOption.effects;

        foreach (var effect in effectsToGather)
        {
            var icon = GetIcon();
            icon.LoadEffect(effect, false, targetPlayer, null, null, worldEvent.eventPlayer);
            // The target id is stored on the effect before HideCoruptedEffect runs, because that
            // method resolves the country or province from effect.TargetId.
            effect.TargetId = effect.GetTargetId(worldEvent.eventPlayer, null);

            // A condition-targeted effect on a single-target option gets its target's country name
            // in parentheses, but only when exactly one selected target exists and that target is
            // an existing player.
            if (effect.TargetByConditions && !CurrentEventOption.IsDoubleTargetOption)
            {
                var targets = worldEvent.SelectedTargets;

                if (targets != null && targets.Count == 1 && targets[0].TargetPlayer != null && !targets[0].TargetPlayer.NoneExist)
                {
                    icon.effectName.text += string.Format(" ({0})", targets[0].TargetPlayer.Country.interialName);
                }  
            }

            // Name and value substitution runs only for single-target options.
            if(!CurrentEventOption.IsDoubleTargetOption)
            {
                HideCoruptedEffect(icon.effectName, icon.effectValue, effect, worldEvent);
            }
            
            // A lasting effect with a positive duration gets a suffix. Example: duration 5 appends
            // " (" plus temporaryText formatted with 5, plus ")".
            if (effect.Behaviour != EffectValue.EffBehaviour.applyOnce && timeDuration > 0)
            {
                icon.effectName.text += string.Format(" ({0})", string.Format(temporaryText, timeDuration));
            }

            // The extra icon marks condition-targeted effects. It is reset on every reuse, so a
            // recycled icon does not keep a stale marker.
            icon.extraIcon.SetActive(effect.TargetByConditions && !CurrentEventOption.IsDoubleTargetOption);            
        }
    }

    /// <summary>
    /// Disables icons.
    /// </summary>
    private void DisableIcons()
    {
        // The loop runs backwards so that RemoveAt does not shift entries that are still to be
        // visited. Null entries, which are destroyed icons, are dropped instead of hidden.
        for (int i = effectIcons.Count - 1; i >= 0; i--)
        {
            var icon = effectIcons[i];

            if(icon != null)
            {
                icon.gameObject.SetActive(false);
            }
            else
            {
                effectIcons.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Gets icon or creates in case of shortage.
    /// </summary>
    private UiEffectIcon GetIcon()
    {
        // Returns the first hidden icon, or null when every pooled icon is in use.
        var icon = effectIcons.Find(tmpIcon => ! tmpIcon.gameObject.activeSelf);

        if (icon == null)
        {
            icon = AddEffect();
        }

        icon.gameObject.SetActive(true);
        return icon;
    }

    /// <summary>
    /// Adds specified number of effect icons.
    /// </summary>
    private void AddEffects(int nr)
    {
        for (int i = 0; i < nr; i++)
        {
            AddEffect();
        }
    }

    /// <summary>
    /// Adds effect icon.
    /// </summary>
    private UiEffectIcon AddEffect()
    {
        // SetParent keeps the world transform by default, which can change the scale. Resetting
        // localScale to one keeps the prefab size under effectRoot. New icons start hidden, so
        // GetIcon can claim them.
        var icon = Instantiate(effectIconPrefab);
        icon.transform.SetParent(effectRoot);
        icon.transform.localScale = Vector3.one;
        icon.gameObject.SetActive(false);

        effectIcons.Add(icon);

        return icon;
    }

    /// <summary>
    /// Hides corrupted text.
    /// </summary>
    /// <param name="effectNameText">Name text.</param>
    /// <param name="effectValue">Value.</param>
    /// <param name="effect">To check text.</param>
    /// <param name="worldEvent">World event.</param>
    public static void HideCoruptedEffect(Text effectNameText, Text effectValue, EffectValue effect, WorldEvent worldEvent = null)
    {
        // The effect's mapping type picks the branch. Any mapping not listed leaves both labels
        // unchanged.
        var mappings = effect.ParameterMapping;

        if (mappings == ParameterProvider.ParameterMappingType.PLAYER_RELATION || mappings == ParameterProvider.ParameterMappingType.PLAYER_WARMONGER || mappings == ParameterProvider.ParameterMappingType.PLAYER_MONEY)
        {
            // Looked up before the parameter is checked. It may be null when TargetId names no
            // country.
            var country = GlobalManager.Instance.Countries.GetPlayerFromCountryId(effect.TargetId);
            var parameter = effect.ParameterToModify;

            // Only these three parameter names get a country suffix; other relation, warmonger or
            // money effects are left as they are.
            bool addParameter = parameter == "AddPlayerRelation" || parameter == "DeclareWar" || effect.ParameterToModify == "IterativeAddedMoneyPerMonth";

            // When a condition-targeted effect has more than one selected target, the
            // participating-countries label is appended instead of a single name. Callers that
            // pass no event always fall through to the single-country case.
            if (effect.TargetByConditions && worldEvent != null && worldEvent.SelectedTargets != null && worldEvent.SelectedTargets.Count > 1 && addParameter)
            {

                effectNameText.text += string.Format(" ({0})", LanguageManager.Instance.GetValue(participatingCountriesString));
            }
            else if (country != null && addParameter)
            {
                effectNameText.text += string.Format(" ({0})", country.Country.interialName);
            }
        }
        else if (mappings == ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS || mappings == ParameterProvider.ParameterMappingType.PLAYER_RESOURCES)
        {  
            // Each parameter name decides which id to resolve (TargetId or StringValue), what kind
            // of entity it names, and whether the result replaces the value or extends the name.
            var effectValueText = effect.ParameterToModify;
            if (effectValueText == "MultiplyProvinceGDP" || effectValueText == "ModifyResourcesInProvince")
            {
                SetupEffect(effectValue, effectNameText, effect.TargetId, CheckTypes.Province, Behaviour.AddEffectName);
            }
            else if (effectValueText == "ChangeProvinceCultureToAcceptable")
            {
                SetupEffect(effectValue, effectNameText, effect.TargetId, CheckTypes.Province, Behaviour.SetEffectValue);
            }
            else if (effectValueText == "ChangeProvinceCultureToForeign")
            {
                // Two lookups run: the province name is appended to the effect name, and the
                // culture name replaces the value.
                SetupEffect(effectValue, effectNameText, effect.TargetId, CheckTypes.Province, Behaviour.AddEffectName);
                SetupEffect(effectValue, effectNameText, effect.StringValue, CheckTypes.Culture, Behaviour.SetEffectValue);
            }
            else if (effectValueText == "TakeAllProvincesFromPlayer")
            {
                // If no country matches TargetId, the value shows the participating-countries
                // label instead.
                if (!SetupEffect(effectValue, effectNameText, effect.TargetId, CheckTypes.Country, Behaviour.SetEffectValue))
                {
                    effectValue.text = LanguageManager.Instance.GetValue(participatingCountriesString);
                }
            }
            else if (effectValueText == "GiveProvince" || effectValueText == "GiveProvinceAndFocus")
            {
                SetupEffect(effectValue, effectNameText, effect.StringValue, CheckTypes.Province, Behaviour.SetEffectValue);
            }
            else if (effectValueText == "AddProvinceToCore" || effectValueText == "AddProvinceToCoreBySpy")
            {
                // StringValue is used when it is non-empty; otherwise TargetId names the province.
                if (!string.IsNullOrEmpty(effect.StringValue))
                {
                    SetupEffect(effectValue, effectNameText, effect.StringValue, CheckTypes.Province, Behaviour.SetEffectValue);
                }
                else
                {
                    SetupEffect(effectValue, effectNameText, effect.TargetId, CheckTypes.Province, Behaviour.SetEffectValue);
                }
            }
            else if (effectValueText == "AddCulture")
            {
                SetupEffect(effectValue, effectNameText, effect.TargetId, CheckTypes.Culture, Behaviour.SetEffectValue);
            }
            else if (effectValueText == "SetCountryName")
            {
                SetupEffect(effectValue, effectNameText, effect.StringValue, CheckTypes.OnlyLocalize, Behaviour.SetEffectValue);
            }
            else if (effectValueText == "ChangeAllProvincesCulture")
            {
                SetupEffect(effectValue, effectNameText, effect.StringValue, CheckTypes.Culture, Behaviour.SetEffectValue);
            }
        }
        else if (mappings == ParameterProvider.ParameterMappingType.PLAYER_BUILDINGS)
        {
            if (effect.ParameterToModify == "AddBuildingToProvince")
            {
                SetupEffect(effectValue, effectNameText, effect.StringValue, CheckTypes.Building, Behaviour.SetEffectValue);
            }
        }
    }
    
    /// <summary>
    /// CheckTypes selects which lookup resolves an id. OnlyLocalize treats the id itself as a
    /// localization key.
    /// </summary>
    enum CheckTypes { Country, Province, Culture, Building, OnlyLocalize }
    /// <summary>
    /// SetEffectValue overwrites the value label. AddEffectName appends " (name)" to the name
    /// label.
    /// </summary>
    enum Behaviour { SetEffectValue, AddEffectName }

    /// <summary>
    /// Setups effect value.
    /// </summary>
    /// <param name="effectValue">Effect value.</param>
    /// <param name="effectNameText">Effect name text.</param>
    /// <param name="checkId">Check identifier.</param>
    /// <param name="checkType">Type of the check.</param>
    /// <param name="behv">Behaviour.</param>
    private static bool SetupEffect(Text effectValue, Text effectNameText, string checkId, CheckTypes checkType, Behaviour behv)
    {
        // Returns true when the id resolved and a label was written. Returns false when the lookup
        // found nothing, and the labels are left untouched. OnlyLocalize always returns true.
        if (checkType == CheckTypes.Country)
        {
            var country = GlobalManager.Instance.Countries.GetPlayerFromCountryId(checkId);

            if (country != null)
            {
                SetupEffect(effectValue, effectNameText, country.Country.interialName, behv);
                return true;
            }
        }
        else if (checkType == CheckTypes.Province)
        {
            var province = GlobalManager.Instance.WorldData.GetProvince(checkId);

            if (province != null)
            {
                SetupEffect(effectValue, effectNameText, province.interialName, behv);
                return true;
            }
        }
        else if (checkType == CheckTypes.Culture)
        {
            var culture = GlobalManager.Instance.WorldData.GetCulture(checkId);

            if (culture != null)
            {
                SetupEffect(effectValue, effectNameText, culture.interialName, behv);
                return true;
            }
        }
        else if (checkType == CheckTypes.Building)
        {
            var building = GlobalManager.Instance.Buildings.GetBuilding(checkId);

            if (building != null)
            {
                // Buildings store a localization key, so the name shown is the localized text, not
                // the key.
                SetupEffect(effectValue, effectNameText, LanguageManager.Instance.GetValue(building.BuildingNameKey), behv);
                return true;
            }
        }
        else if(checkType == CheckTypes.OnlyLocalize)
        {
            SetupEffect(effectValue, effectNameText, LanguageManager.Instance.GetValue(checkId), behv);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Setups effect value.
    /// </summary>
    /// <param name="effectValue">Effect value.</param>
    /// <param name="effectNameText">Effect name text.</param>
    /// <param name="text">Text to show.</param>
    /// <param name="behv">Behaviour.</param>
    private static void SetupEffect(Text effectValue, Text effectNameText, string text, Behaviour behv)
    {
        // Each AddEffectName call appends once more, so calling it twice on the same label adds
        // two suffixes.
        if (behv == Behaviour.SetEffectValue)
        {
            effectValue.text = text;
        }
        else if (behv == Behaviour.AddEffectName)
        {
            effectNameText.text += string.Format(" ({0})", text);
        }
    }
}
