using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
/// <summary>
/// Information (data) about a specyfic world event that user can define in the editor
/// </summary>
public class WorldEvent : TargetRandomizer, IElementWithEffects
{
	public string id = "-1";
    public int eid;
    public string interialName; // this is readable event name
    public string localzationKey; //only for xml - key to localization table (will override iterialName is localization key exist) - asigned by user
    public string interialText; // this is readable event text
    public string localzationKeyText; // only for xml - key to localization table (will override iterialText if localization key exist) - asigned by user
    public Texture graphic;

    public bool checkAfterNewGame = false;
    public bool isRandomEvent; // can this event occur randomly in-game
    public bool eventOnlyForAi = false;

    /// <summary>
    /// this variable determine for whom this event is available: human player / AI / every one
    /// </summary>
    public EventTargetType eventTargetType;
	public bool canBeOnlyTriggered = false; // if true then this event will appear ONLY after the option definged in this event is called from other event ???
	public int checkingDuration; // number of days event condition must be true to actually occur
	public int cooldownAfterShown; // number of days before the event check would resume after the event had been shown
	
	public bool applyOnlyOnce; // should event be occuring only one ???
	public List<PropertyCondition> conditions = new List<PropertyCondition>();
	public List<WorldEventOption> options = new List<WorldEventOption>(); // specific options to use when event occur

    public GlobalPlayer eventPlayer; // player info this event is bounded to



	// ICON / SPRITE
	public Texture eventIcon; 
	public Sprite eventSprite;

    // CONFIGURATION PROPERTIES

    public bool showSystemParameters = false; // should we show event's system parameters like : time remmaing to end of the world, cooldown and so on (use for debug / testing)
    public bool showRelations;
    public bool hideWindow = false; // this is used when you need  event only to give modyfiers (not necessercialy to show it to user)
                                    // USE WITH CAUTION !!! - imposible to use this with event of specyfic countries conditions !!
    [SerializeField]
    private bool hideWindowForAI = false; // however you can check val this 
    public bool dontShowTargetCountries; // useful for internal events - there is no need to show targets countries ids in effect's fields
    public bool isScenarioEvent =false;


    // EDITOR 
    [HideInInspector]
	public bool editorVis = false; // this is use to decide if we should or should not show the Event body in editor

	// runtime properies

	private int ticksToNextCheck = 0; // used to check time until next check
    public int TicksToNextCheck { get { return ticksToNextCheck; } set { ticksToNextCheck = value; } }

    private bool eventTriggered = false; // event active or not

    public bool EventTriggered { get { return eventTriggered; } set { eventTriggered = value; } }

    // FUNCTIONS

    // use to check conditions based on country conditions lambda
    public delegate bool ConditionMeet(GlobalPlayer player);
	ConditionMeet OnConditionMeet = null ;



    public int EventDelay
    {
        get
        {
            return eventDelay;
        }

        set
        {
            eventDelay = value;
        }
    }

    public bool HideWindowForAI
    {
        get
        {
            return hideWindowForAI;
        }

        set
        {
            hideWindowForAI = value;
        }
    }

    public bool CheckAfterNewGame
    {
        get
        {
            return checkAfterNewGame;
        }

        set
        {
            checkAfterNewGame = value;
        }
    }

    private const string elementTypeName = "World Event";
	public string ElementTypeName 
	{
		get{ return elementTypeName; }
	}

	public string ElementName
	{
		get
		{ 
			return id;
		}
	}

    public GlobalPlayer EventCountryTarget { get; set; }

    /// <summary>
    /// This is event deley related - after triggering remove event from the event list to some time
    /// </summary>
    [SerializeField]
    private int eventDelay = 0;
    public List<EffectValue> ElementEffects
	{
		get 
		{
			return null;
		}
	}

	public WorldEvent()
	{
		
	}

	public WorldEvent(ConditionMeet conditionDelegate)
	{
		OnConditionMeet = conditionDelegate;
	}

	public void LoadLocalization()
	{
		LanguageManager lm = LanguageManager.Instance;
		string locVal = lm.GetValue( localzationKey );
		if( locVal != string.Empty)
		{
			interialName = locVal;
        }

        locVal = lm.GetValue(localzationKeyText);

        if (locVal != string.Empty)
        {
            interialText = locVal;
        }

        foreach ( WorldEventOption we in options )
		{
			we.LoadLocalization();
		}
	}

	public void AddOption(WorldEventOption option)
	{
		options.Add (option);
	}

	public WorldEventOption GetOption(int id)
	{
		if( id >= 0 && id < options.Count )
		{
			return options[ id ];
		}
		return null;
	}

	public WorldEvent GetCopy()
	{
		WorldEvent copyEvent = new WorldEvent (OnConditionMeet);
		copyEvent.isScenarioEvent = isScenarioEvent;

		copyEvent.id = id;
        copyEvent.eid = eid;
        copyEvent.interialName = interialName;
		copyEvent.localzationKey = localzationKey;
		copyEvent.interialText = interialText;
		copyEvent.localzationKeyText = localzationKeyText;
		copyEvent.graphic = graphic;

		copyEvent.isRandomEvent = isRandomEvent;
		copyEvent.eventOnlyForAi = eventOnlyForAi;
		copyEvent.eventTargetType = eventTargetType;
		copyEvent.canBeOnlyTriggered = canBeOnlyTriggered;
		copyEvent.checkingDuration = checkingDuration;
		copyEvent.cooldownAfterShown = cooldownAfterShown;
		copyEvent.applyOnlyOnce = applyOnlyOnce;


		copyEvent.eventIcon = eventIcon;
		copyEvent.eventSprite = eventSprite;
		copyEvent.showSystemParameters = showSystemParameters;
		copyEvent.showRelations = showRelations;
        copyEvent.hideWindow = hideWindow;
        copyEvent.dontShowTargetCountries = dontShowTargetCountries;

        copyEvent.ticksToNextCheck = ticksToNextCheck;
        copyEvent.eventTriggered = eventTriggered;
        copyEvent.eventDelay = eventDelay;

        copyEvent.eventPlayer = eventPlayer;

        copyEvent.HideWindowForAI = HideWindowForAI;

        copyEvent.TargetPlayerConditions = TargetPlayerConditions;

        copyEvent.conditions = conditions;
        copyEvent.CheckAfterNewGame = CheckAfterNewGame;

        FillSettings(copyEvent);

		CopyOptions (copyEvent);

		return copyEvent;
	}

	private void CopyOptions(WorldEvent destination)
	{
		if(destination.options == null)
			return;

		destination.options.Clear ();

		foreach( WorldEventOption wo in options )
		{
			destination.AddOption( wo.GetCopy() );
		}
	}

	// check if condition for this event is meet
	public bool CheckEvent(GlobalPlayer player)
	{
		if( OnConditionMeet != null)
		{
			return OnConditionMeet( player );
		}

        bool result = true;

		for(int i = 0; i < conditions.Count; i++)
		{
            bool condResult = conditions[i].CheckCondition(player); // check condition and then define how this condition is combines with the next one

            if (i == 0)
            {
                result = condResult;
                continue;
            }

            if (conditions[i - 1].ConditionConjunction == PropertyCondition.Conjunction.AND) 
            {
                result = result && condResult;
                continue;
            }

            result = result || condResult;
		}
		return result;
	}

	/**
	 * Activate option means creation of running effects that are based on the effects set for this event options
	 **/ 
	public void ActivateOption(int optionId, GlobalPlayer player, List<ParameterModifierDynamic> neutralizeModifiers, bool isSaveLoad = false, int loadedEndDay = 0, bool onlyCheckEffects = false)
	{
		if( options.Count == 0 || optionId < 0 || optionId >= options.Count)
			return;

		WorldEventOption activatedOption = options [optionId];

        if (!activatedOption.IsDoubleTargetOption)
        {
            int effectIndex = 0;

            foreach (EffectValue effect in activatedOption.effects)
            {
                if (isSaveLoad && IsDoubleEffectForbidden(effect))
                    continue;

                string originKey = string.Format("{0}({1})({2})", id, optionId.ToString(), effectIndex.ToString());

                if (effect.TargetByConditions == false)
                {
                    if (!onlyCheckEffects)
                    {
                        effect.AppyCreate(player, null, activatedOption.durationTime, null, null, interialName, eventIcon, eventSprite, neutralizeModifiers, this, "event " + id, loadedEndDay);
                        SetEffectTarget(effect, player);
                        effect.ApplyStart(player, null, null, true);
                    }
                    else
                    {
                        effect.CheckIsSetupCorrectly(player, null, originKey);
                    }
                }
                else
                {
                    foreach (EffectTarget et in SelectedTargets)
                    {
                        if (!onlyCheckEffects)
                        {
                            effect.AppyCreate(player, et.TargetPlayer, activatedOption.durationTime, null, null, interialName, eventIcon, eventSprite, neutralizeModifiers, this, "event " + id, loadedEndDay);
                            effect.ApplyStart(player, et.TargetPlayer, et.TargetId, true);
                        }
                        else
                        {
                            effect.CheckIsSetupCorrectly(player, et.TargetPlayer, originKey);
                        }
                    }
                }

                effectIndex++;
            }



        }
        else
        {
            if (onlyCheckEffects)
                return;
            HandleDoubleTargetOption(activatedOption, player, neutralizeModifiers, optionId, isSaveLoad, loadedEndDay);
        }

        // calling action events
        if (activatedOption.OnActivate != null)
        {
            activatedOption.OnActivate(player);
        }

        if (activatedOption.OnActivateOption != null)
        {
            activatedOption.OnActivateOption();
        }
	}

    /// <summary>
    /// Perform condition validation and give alarms.
    /// </summary>
    public void CheckConditions(GlobalPlayer player)
    {
        foreach (PropertyCondition condition in conditions)
        {
            condition.CheckIsSetupCorrectly(player, "EventCondition", id);
        }
    }

    /// <summary>
    /// Apply effect for double target options.
    /// </summary>
    private void HandleDoubleTargetOption(WorldEventOption currOption, GlobalPlayer player, List<ParameterModifierDynamic> neutralizeModifiers, int optionId, bool isSaveLoad, int loadedEndDay)
    {
        if (currOption == null || currOption.IsDoubleTargetOption == false || currOption.TargetPlayer == null || currOption.SecondaryTargetPlayer == null)
            return;

        ActivateDoubleTargetEffects(player, currOption.TargetPlayer, currOption.effects, neutralizeModifiers, currOption.durationTime, isSaveLoad, loadedEndDay);
        ActivateDoubleTargetEffects(player, currOption.SecondaryTargetPlayer, currOption.secondaryEffects, neutralizeModifiers, currOption.durationTime, isSaveLoad, loadedEndDay);
    }


    /// <summary>
    /// Start running all double target options effects target to the specific player.
    /// </summary>
    private void ActivateDoubleTargetEffects(GlobalPlayer player, GlobalPlayer targetPlayer, List<EffectValue> effectsList, List<ParameterModifierDynamic> neutralizeModifiers, int duration, bool isSaveLoad, int loadedEndDay)
    {
        foreach (EffectValue effect in effectsList)
        {
            if (isSaveLoad && IsDoubleEffectForbidden(effect))
                continue;

            if (effect.TargetByConditions)
            {
                effect.AppyCreate(player, targetPlayer, duration, null, null, interialName, eventIcon, eventSprite, neutralizeModifiers, this, "event " + id, loadedEndDay);
                effect.TargetId = targetPlayer.Country.id;
                effect.RunningEffectValue.TargetId = targetPlayer.Country.id;
                effect.ApplyStart(player, targetPlayer, null, true);
            }
            else
            {
                effect.AppyCreate(player, null, duration, null, null, interialName, eventIcon, eventSprite, neutralizeModifiers, this, "event " + id, loadedEndDay);
                SetEffectTarget(effect, player);
                effect.ApplyStart(player, null, null, true);
            }
        }
    }

    /// <summary>
    /// Make decission which field should be used as target id for the effectValue.
    /// and set it.
    /// </summary>
    private void SetEffectTarget(EffectValue effect, GlobalPlayer player)
    {
        switch (effect.TargetIdFieldSource)
        {
            case EffectValue.TargetIdSource.RandomProvinceId:            
                List<PlayerProvince> provinces = player.Provinces;                
                PlayerProvince prov = provinces[UnityEngine.Random.Range(0, provinces.Count)];                
                string provId = prov.Prov.id;
                effect.TargetId = provId;
                break;
            case EffectValue.TargetIdSource.HumanPlayerCountry:
                effect.TargetId = GlobalManager.Instance.Player.Country.id;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Return true if effect is DOUBLE type and is restricted from triggering on save load.
    /// </summary>
    private bool IsDoubleEffectForbidden(EffectValue effect)
    {
        return ForbiddenEffectsOnLoad.IsDoubleEffectForbidden(effect);
    }

        /**
	 * Deactivate option will crease the effects runnings. 
	 **/ 
	public void DeactivateOption(int optionId, GlobalPlayer player)
	{
		if( optionId < 0 || optionId >= options.Count || options.Count == 0)
			return;
		
		WorldEventOption activatedOption = options [optionId];

        foreach (EffectValue effect in activatedOption.effects)
        {
            if (effect.TargetByConditions == false)
            {
                effect.ApplyEnd(player, null);
            }
            else
            {
                foreach (EffectTarget et in SelectedTargets)
                {
                    GlobalPlayer gp = et.TargetPlayer;
                    if (gp == null || gp.NoneExist == true)
                        continue;

                    effect.TargetId = et.TargetId;
                    effect.ApplyEnd(player, gp);
                }
            }
        }
	}

    public void DeactivateDoubleTargetOption(int optionId, GlobalPlayer player, GlobalPlayer targetPlayer, GlobalPlayer secondaryTargetPlayer)
    {
        if (options.Count == 0 || optionId < 0 || optionId >= options.Count)
            return;

        WorldEventOption activatedOption = options[optionId];
        DeactivateDoubleTargetEffects(player, targetPlayer, activatedOption.effects);
        DeactivateDoubleTargetEffects(player, secondaryTargetPlayer, activatedOption.secondaryEffects);
    }

    private void DeactivateDoubleTargetEffects(GlobalPlayer player, GlobalPlayer target, List<EffectValue> effectsList)
    {
        foreach (EffectValue effect in effectsList)
        {
            if (effect.TargetByConditions)
            {
                effect.ApplyEnd(player, target);
            }
            else
            {
                effect.ApplyEnd(player, null);
            }
        }
    }

	// Called AFTER ava for event !!!
	public void ActivateCooldown()
	{
        if( TicksToNextCheck < 0 )
			TicksToNextCheck = 0;
		TicksToNextCheck += cooldownAfterShown;		// change me if time unit will be different than 1 day
	}

    /// <summary>
    /// switch off options that way from the list runs away
    /// </summary>
    public void NeutralizeOption(List<ParameterModifierDynamic> neutralizeOptionsList)
    {

        foreach ( ParameterModifierDynamic modifier in neutralizeOptionsList)
        {
            EffectValue ef = modifier.CurrEffect;
            if ( ef != null && ef.Behaviour == EffectValue.EffBehaviour.neutralize)
            { 
                ef.ApplyNeutralize(modifier.Owner, modifier, modifier.OtherPlayer);
            }
        }
    }

	// used to neutralize modifier created by the option that was selected by the player
	public void NeutralizeOption(int optionId, GlobalPlayer player)
	{
		if( optionId < 0 || optionId >= options.Count)
			return;
		
		WorldEventOption activatedOption = options [optionId];
		foreach(EffectValue effect in activatedOption.effects )
		{
			if ( effect.Behaviour == EffectValue.EffBehaviour.neutralize ) // only neutralize - other effects will create new modifier, so no need to switch off them
			{
                if (effect.TargetByConditions == false)
                {
                    effect.ApplyNeutralize(player, null);
                }
                else
                {
                    foreach (EffectTarget et in SelectedTargets)
                    {
                        effect.ApplyNeutralize(player, et.TargetPlayer);
                    }
                }
			}
		}
	}

    public enum EventTargetType
    {
        HUMAN_PLAYER,
        AI_PLAYER,
        ALL
    }

}
