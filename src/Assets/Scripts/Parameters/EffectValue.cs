/*
 * Turns an inspector-configured effect into a running modifier on a player's parameter and later
 * applies, reverses or neutralizes it. AppyCreate picks the owner and the other player, swapping
 * them when the effect targets the other player. It computes the scaled CurrentValue and builds a
 * ParameterModifierDynamic through the parameter's AddDynamicModificator, plus a cross-linked
 * opposite modifier for player relations. ApplyStart needs that modifier and returns early without
 * it: it applies the value and, unless behaviour is applyOnce, registers the modifier, while
 * ApplyEnd unregisters it and can reverse the value. CheckType logs ids that don't resolve, and
 * EffectValueCompare orders effects by display priority.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EffectValue
{
    /// <summary>
    /// Selects which player parameter ParameterProvider returns for this effect; every lookup in
    /// the apply methods goes through this mapping.
    /// </summary>
    [SerializeField]
    private ParameterProvider.ParameterMappingType propertyType;
    /// <summary>
    /// Fallback sort key, read by GetEffectPosition only when the provider has no definition for
    /// the mapping.
    /// </summary>
    [SerializeField]
    private int displayPriority;

    /// <summary>
    /// Names the element inside the parameter that is changed. The default "ParameterValue" makes
    /// GetEffectPosition use the parameter's own priority instead of an element's.
    /// </summary>
    [SerializeField]
    private String parameterToModify = "ParameterValue";

    /// <summary>
    /// Chooses what CalculateCurrentValue multiplies effectValue by: province count, GDP,
    /// population, or nothing.
    /// </summary>
    [SerializeField]
    private ValueScale effectValueScale;
    [SerializeField]
    private float effectValue;
    /// <summary>
    /// Scaled value computed in AppyCreate and used by every later apply call. Unity does not
    /// serialize this field, so it holds a value only after AppyCreate or GetCopy sets it.
    /// </summary>
    private float currentValue;

    /// <summary>
    /// Passed to ApplyEffect and validated against the element's StringObjectType. For
    /// PLAYER_WARMONGER effects aimed at the other player, AppyCreate fills it with the owner's
    /// country id when it is empty.
    /// </summary>
    [SerializeField]
    private String stringValue;
    [SerializeField]
    private Sprite spriteValue;
    [SerializeField]
    private bool dontActivateAaStartingProject;

    /// <summary>
    /// Becomes the running modifier's TargetId. With the FromEditor source, CheckTargetPlayer also
    /// resolves it to a country as a fallback other player.
    /// </summary>
    [SerializeField]
    private String targetId;
    /// <summary>
    /// When set, AppyCreate swaps owner and other, and GetTargetPlayer routes start, end and
    /// neutralize calls to the other player whenever one is given.
    /// </summary>
    [SerializeField]
    private bool toOtherPlayer;

    //target configuration
    [SerializeField]
    private bool targetByConditions;

    /// <summary>
    /// Can be overwritten in AppyCreate when the parameter element forces a behaviour, and the
    /// change stays on this instance.
    /// </summary>
    [SerializeField]
    private EffBehaviour behaviour;

    /// <summary>
    /// applyOnce applies the value once and registers nothing; resetOnEnd registers the modifier
    /// and reverses the value in ApplyEnd; neutralize sets up stepwise neutralization and collects
    /// the modifier into the caller's list.
    /// </summary>
    public enum EffBehaviour
    {
        applyOnce,
        resetOnEnd,
        neutralize
    }

    [SerializeField]
    private CalculationMethod calculationType;
    /// <summary>
    /// Decides where GetTargetId and CheckTargetPlayer take the target id from; CheckTargetPlayer
    /// reads TargetId only for FromEditor.
    /// </summary>
    [SerializeField]
    private TargetIdSource targetIdFieldSource = TargetIdSource.FromEditor;
    /// <summary>
    /// Read only when ShowCalculatedValue is set; the default of 1 shows CalculatedValue unchanged.
    /// </summary>
    private float valueToShowMultiplier = 1;
    private bool showCalculatedValue;
    private float calculatedValue;

    /// <summary>
    /// Runtime modifier created by SetupRuningEffectValue. It is null until AppyCreate succeeds and
    /// is never serialized.
    /// </summary>
    [NonSerialized]
    private ParameterModifierDynamic runningEffectValue;
    /// <summary>
    /// Non-null only for PLAYER_RELATION effects; AppyCreate points it and the main modifier at
    /// each other through OppositeModifier.
    /// </summary>
    [NonSerialized]
    private ParameterModifierDynamic runningEffectValueOposite;

    [NonSerialized]
    private GlobalPlayer owner;

    /// <summary>
    /// Zero means no end day yet. ApplyStart then sets it to the current time plus effectDuration,
    /// unless AppyCreate received a positive loadedEndDay.
    /// </summary>
    private int dayWhenEnd;

    /// <summary>
    /// Stored by AppyCreate so that ApplyStart can compute DayWhenEnd later.
    /// </summary>
    private int effectDuration = 0;

    #region Propert

    public ParameterProvider.ParameterMappingType ParameterMapping { get => propertyType; set => propertyType = value; }
    public int DisplayPriority { get => displayPriority; set => displayPriority = value; }
    public string ParameterToModify { get => parameterToModify; set => parameterToModify = value; }
    public ValueScale EffectValueScale { get => effectValueScale; set => effectValueScale = value; }
    public float Value { get => effectValue; set => effectValue = value; }
    public float CurrentValue { get => currentValue; set => currentValue = value; }
    public string StringValue { get => stringValue; set => stringValue = value; }
    public Sprite SpriteValue { get => spriteValue; set => spriteValue = value; }
    public bool DontActivateAaStartingProject { get => dontActivateAaStartingProject; set => dontActivateAaStartingProject = value; }
    public string TargetId { get => targetId; set => targetId = value; }
    public bool ToOtherPlayer { get => toOtherPlayer; set => toOtherPlayer = value; }
    public bool TargetByConditions { get => targetByConditions; set => targetByConditions = value; }
    public EffBehaviour Behaviour { get => behaviour; set => behaviour = value; }
    public CalculationMethod CalculationType { get => calculationType; set => calculationType = value; }
    public TargetIdSource TargetIdFieldSource { get => targetIdFieldSource; set => targetIdFieldSource = value; }
    public bool ShowCalculatedValue { get => showCalculatedValue; set => showCalculatedValue = value; }

    /// <summary>
    /// With ShowCalculatedValue, CalculatedValue 5 and multiplier 2 give 10. Otherwise it reads the
    /// running modifier's current value, which exists only after AppyCreate.
    /// </summary>
    public float ValueToShow
    {
        get
        {
            if (ShowCalculatedValue)
            {
                return CalculatedValue * ValueToShowMultiplier;
            }
            else
            {
                return RunningEffectValue.CurrentValue;
            }
        }
    }

    public float CalculatedValue { get => calculatedValue; set => calculatedValue = value; }
    public float ValueToShowMultiplier { get => valueToShowMultiplier; set => valueToShowMultiplier = value; }
    public ParameterModifierDynamic RunningEffectValue { get => runningEffectValue; set => runningEffectValue = value; }
    public ParameterModifierDynamic RunningEffectValueOposite { get => runningEffectValueOposite; set => runningEffectValueOposite = value; }
    public GlobalPlayer Owner { get => owner; protected set => owner = value; }
    public int DayWhenEnd { get => dayWhenEnd; set => dayWhenEnd = value; }
    #endregion

    /// <summary>
    /// Returns a player only for the FromEditor source with a non-empty TargetId, and null in all
    /// other cases; callers use it as a fallback other player.
    /// </summary>
    private GlobalPlayer CheckTargetPlayer()
    {
        if (TargetIdFieldSource == TargetIdSource.FromEditor && TargetId != string.Empty)
        {
            return GlobalManager.Instance.Countries.GetPlayerFromCountryId(TargetId);
        }
        else
            return null;
    }

    /// <summary>
    /// this function return copy of basic variables without setup
    /// </summary>
    /// <returns></returns>
    public EffectValue GetCopy()
    {
        // Copies only the configuration and CurrentValue, resets CalculatedValue to 0, and leaves
        // running modifiers, owner and DayWhenEnd unset, so a copy needs its own AppyCreate before
        // ApplyStart.
        return new EffectValue()
        {
            ParameterMapping = ParameterMapping,
            DisplayPriority = DisplayPriority,
            ParameterToModify = ParameterToModify,
            EffectValueScale = EffectValueScale,
            Value = Value,
            CurrentValue = CurrentValue,
            StringValue = StringValue,
            SpriteValue = SpriteValue,
            DontActivateAaStartingProject = DontActivateAaStartingProject,
            TargetId = TargetId,
            ToOtherPlayer = ToOtherPlayer,
            TargetByConditions = TargetByConditions,
            Behaviour = Behaviour,
            CalculationType = CalculationType,
            TargetIdFieldSource = TargetIdFieldSource,
            ShowCalculatedValue = ShowCalculatedValue,
            CalculatedValue = 0,
            ValueToShowMultiplier = ValueToShowMultiplier,
        };
    }

    /// <summary>
    /// Looks up the owner's parameter and the element named by ParameterToModify, then validates
    /// TargetId against the element's target type and StringValue against its string type. It
    /// returns without logging when the parameter or the element is missing.
    /// </summary>
    public void CheckIsSetupCorrectly(GlobalPlayer owner, GlobalPlayer other, String sourceID)
    {
        BaseParameter parameter = ParameterProvider.GetPlayerParameter(owner, ParameterMapping);

        if (parameter == null)
            return;

        BaseParameter.ElementsVisualisation elementsVisualisation = parameter.GetElementVisualisation(ParameterToModify);
        if (elementsVisualisation != null)
        {
            BaseParameter.TargetType type = elementsVisualisation.TargetObjectType;
            CheckType(type, "EventEffect", sourceID, TargetId);

            BaseParameter.TargetType typeString = elementsVisualisation.StringObjectType;
            CheckType(typeString, "EventEffect", sourceID, StringValue);
        }
    }

    /// <summary>
    /// Resolves the id through the manager matching its type and logs through CheckLogging when the
    /// lookup returns null. Types without a case do nothing.
    /// </summary>
    public static void CheckType(BaseParameter.TargetType type, String sourceType, String sourceID, String target)
    {
        switch (type)
        {
            case BaseParameter.TargetType.CountryId:
                GlobalPlayer target1 = GlobalManager.Instance.Countries.GetPlayerFromCountryId(target);
                if (target1 == null)
                    CheckLogging("Country", sourceType, sourceID, target);
                break;
            case BaseParameter.TargetType.ProvinceId:
                Province targetProvince = GlobalManager.Instance.WorldData.GetProvince(target);
                if (targetProvince == null)
                    CheckLogging("Province", sourceType, sourceID, target);
                break;
            case BaseParameter.TargetType.EventId:
                WorldEvent targetEvent = GlobalManager.Instance.events.GetEventWithId(target);
                if (targetEvent == null)
                    CheckLogging("Event", sourceType, sourceID, target);
                break;
            case BaseParameter.TargetType.UnitId:
                MilitaryUnit targetUnit = GlobalManager.Instance.WorldData.GetUnit(target);
                if (targetUnit == null)
                    CheckLogging("Unit", sourceType, sourceID, target);
                break;
            case BaseParameter.TargetType.CulutreId:
                Culture targetCulture = GlobalManager.Instance.WorldData.GetCulture(target);
                if (targetCulture == null)
                    CheckLogging("Culture", sourceType, sourceID, target);
                break;
            case BaseParameter.TargetType.FundingId:
                GlobalFunding funding = GlobalManager.Instance.FundingManager.GetFundingDefinition(target);
                if (funding == null)
                    CheckLogging("Funding", sourceType, sourceID, target);
                break;
            case BaseParameter.TargetType.SpyOperationId:
                SpyOperation spyOperation = GlobalManager.Instance.programs.GetSpyOperationByName(target);
                if (spyOperation == null)
                    CheckLogging("Spy operation", sourceType, sourceID, target);
                break;
            case BaseParameter.TargetType.ProjectId:
                Project project = GlobalManager.Instance.programs.GetProjectFromName(target);
                if (project == null)
                    CheckLogging("Project", sourceType, sourceID, target);
                break;
            case BaseParameter.TargetType.TaskId:
                Task task = GlobalManager.Instance.tasks.GetTaskById(target);
                if (task == null)
                    CheckLogging("Task", sourceType, sourceID, target);
                break;
            case BaseParameter.TargetType.IndustruProfileId:
                IndustryLevel industry = GlobalManager.Instance.economy.GetIndustryLevelById(target);
                if (industry == null)
                    CheckLogging("IndustryLevel", sourceType, sourceID, target);
                break;
            case BaseParameter.TargetType.BuildingId:
                ProvinceBuilding building = GlobalManager.Instance.Buildings.GetBuilding(target);
                if (building == null)
                    CheckLogging("Building", sourceType, sourceID, target);
                break;
            case BaseParameter.TargetType.ProvinceList:
                // The list is separated by ';', so "A;B" checks provinces A and B. Any missing
                // entry logs the whole list once.
                char[] split = new char[1] { ';' };
                string[] provs = target.Split(split);
                bool check = false;
                foreach (string province in provs)
                {
                    Province targetProvince1 = GlobalManager.Instance.WorldData.GetProvince(province);
                    if (targetProvince1 == null)
                        check = true;
                }
                if (check == true)
                    CheckLogging("ProvinceList", sourceType, sourceID, target);
                break;
        }
    }

    private static void CheckLogging(String type, String sourceType, String source, String target)
    {
        // An empty target never logs, so optional ids left blank are not reported as missing.
        if (target != string.Empty)
            Debug.LogError(String.Format("In {0} [{1}], {2} with id [{3}] didnt exist", sourceType, source, type, target));
    }

    /// <summary>
    /// Forwards to the full overload with zero duration, no program and no neutralize list.
    /// </summary>
    public void AppyCreate(GlobalPlayer owner, GlobalPlayer other, IElementWithEffects debugElement, String alternativeName = null, Sprite alternativeSprite = null)
    {
        AppyCreate(owner, other, 0, null, null, alternativeName, null, alternativeSprite,null, debugElement);
    }

    public void AppyCreate(GlobalPlayer owner, GlobalPlayer other, int durationTime = 0 , Program program = null, ProgramInProcess process = null, String alternativeName = null, Texture alternativeTexture = null, Sprite alternativeSprite = null, List<ParameterModifierDynamic> neutralizeModifiers = null, IElementWithEffects debugElement = null, String sourceName = "", int loadedEndDay = 0)
    {
        // A null owner returns before anything is built, so RunningEffectValue keeps its earlier
        // value.
        if (owner == null)
            return;
        // The selected province is captured before any swap and handed to each modifier built
        // here.
        PlayerProvince targetProvince = GlobalManager.Instance.camSelector.SelectedPlayerProvince;
        // For the human player without an explicit other, the camera-selected player becomes the
        // other side.
        if (owner == GlobalManager.Instance.Player && other == null)
        {
            other = GlobalManager.Instance.camSelector.SelectedPlayer;
        }

        effectDuration = durationTime;

        // Still no other player: fall back to the country named by TargetId, when the source is
        // FromEditor.
        if (other == null)
        {
            GlobalPlayer tgtPlayer = CheckTargetPlayer();
            if (tgtPlayer != null)
                other = tgtPlayer;
        }


        // Example: owner A and other B become owner B and other A, so B's parameter receives the
        // modifier. The warmonger StringValue is filled before the swap, so it holds A's id.
        if (toOtherPlayer)
        {
            if (ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_WARMONGER)
            {
                if (string.IsNullOrEmpty(StringValue))
                    StringValue = owner.Country.id;
            }
            GlobalPlayer tmpOwner = owner;
            owner = other;
            other = tmpOwner;
        }

        // Warns only for non-applyOnce effects with a duration of zero or less, and only when a
        // sourceName is given; the default empty name suppresses it.
        if (behaviour != EffBehaviour.applyOnce && durationTime <= 0 && sourceName != string.Empty)
        {
            Debug.LogWarningFormat("Effect {0}->{1} from [{2}] have zero duration time", ParameterMapping.ToString(), ParameterToModify, sourceName);
        }


        BaseParameter basePar = ParameterProvider.GetPlayerParameter(owner, ParameterMapping);

        if (basePar == null)
            return;

        BaseParameter.ElementsVisualisation elementParameter = basePar.GetElementVisualisation(ParameterToModify);
        // The element's forced behaviour overrides the configured one before the modifiers are
        // built, so SetupRuningEffectValue sees the final behaviour.
        if (elementParameter != null)
        {
            if (elementParameter.ForceBehaviour == BaseParameter.ForceBahaviourType.resetOnEnd)
            {
                behaviour = EffBehaviour.resetOnEnd;
            }
            else if (elementParameter.ForceBehaviour == BaseParameter.ForceBahaviourType.applyOnce)
            {
                behaviour = EffBehaviour.applyOnce;
            }
        }
        // Scaled by the player whose parameter is modified, which is the other player after a
        // swap.
        CurrentValue = CalculateCurrentValue(owner);


        ParameterModifierDynamic cTmpRunningEffect;

        ParameterModifierDynamic tmpRunningEffectValueOposite = null;

        SetupRuningEffectValue(owner, other, targetProvince, false, out cTmpRunningEffect, durationTime, program, alternativeName, alternativeTexture, alternativeSprite, debugElement);

        // Relations get a second modifier on the other player's parameter, flagged as the opposite
        // copy.
        if (ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_RELATION)
        {
            SetupRuningEffectValue(other, owner, targetProvince, true, out tmpRunningEffectValueOposite, durationTime, program, alternativeName, alternativeTexture, alternativeSprite, debugElement);
        }

        // Both fields are assigned only after both modifiers are built. If the main one is null,
        // the method returns before linking, TargetId assignment and neutralize registration.
        RunningEffectValue = cTmpRunningEffect;
        runningEffectValueOposite = tmpRunningEffectValueOposite;
        if (RunningEffectValue == null)
            return;
        RunningEffectValue.OppositeModifier = RunningEffectValueOposite;
        if (RunningEffectValueOposite != null)
        {
            RunningEffectValueOposite.OppositeModifier = RunningEffectValue;
        }

        if (neutralizeModifiers != null && Behaviour == EffBehaviour.neutralize)
        {
            neutralizeModifiers.Add(RunningEffectValue);
        }


        // A visible, non-project program with an other player targets that player's country; every
        // other case uses the configured TargetId.
        if (program != null && !program.IsProject && !program.IsHiden && !(basePar == null) && other != null)
        {
            RunningEffectValue.TargetId = other.Country.id;
        }
        else
        {
            RunningEffectValue.TargetId = TargetId;
        }
        // A positive loaded end day keeps DayWhenEnd, so ApplyStart will not recompute it.
        if (loadedEndDay > 0)
            DayWhenEnd = loadedEndDay;
    }

    /// <summary>
    /// Builds the modifier through the parameter's AddDynamicModificator and attaches this effect,
    /// the copy flag and the province. Name, icon and sprite come from the program first; the
    /// alternative values override them. A missing parameter yields null and a warning when the
    /// owner is not null.
    /// </summary>
    private void SetupRuningEffectValue(GlobalPlayer parameterOwner, GlobalPlayer otherPlayer, PlayerProvince targetProvince, bool isOposideCopy,
        out ParameterModifierDynamic runingEffect, int durationTime , Program program, String alternativeName, Texture alternativeTexture, Sprite alternativeSprite,
        IElementWithEffects debugElement)
    {
        BaseParameter basePar = ParameterProvider.GetPlayerParameter(parameterOwner, ParameterMapping);

        if (basePar != null)
        {
            runingEffect = basePar.AddDynamicModificator(this, parameterOwner);
            runingEffect.CurrEffect = this;
            runingEffect.IsOposideCopy = isOposideCopy;
            runingEffect.TargetProvince = targetProvince;
            // Neutralize effects start at CurrentValue, with the neutralize timing derived from
            // that value and the duration.
            if (Behaviour == EffBehaviour.neutralize)
            {
                runingEffect.SetNeutralizeTime(CurrentValue, durationTime);
                runingEffect.CurrentValue = CurrentValue;
            }


            if (program != null)
            {
                runingEffect.EffectName = program.Name;
                runingEffect.EffectIcon = program.Icon;
                runingEffect.EffectSprite = program.IconSprite;
            }


            BaseParameter.ElementsVisualisation elementParameter = basePar.GetElementVisualisation(ParameterToModify);
            if (elementParameter != null)
            {
                // The owner's flag is attached only when the element asks for it; stat parameters
                // without an element get none.
                runingEffect.OwnerFlag = elementParameter.ShowOwnerFlag ? parameterOwner.Country.flagSprite : null;
            }
            else //forStats
            {
                runingEffect.OwnerFlag = null;
            }

            // Applied after the program values, so explicit alternatives win.
            if (alternativeName != null)
            {
                runingEffect.EffectName = alternativeName;
            }

            if (alternativeTexture != null)
            {
                runingEffect.EffectIcon = alternativeTexture;
            }

            if (alternativeSprite != null)
            {
                runingEffect.EffectSprite = alternativeSprite;
            }
        }
        else
        {
            if (parameterOwner != null)
            {
                runingEffect = null;
                if (debugElement != null)
                    Debug.LogWarningFormat("EFFECT: parameter [{0}] not found [{1}: {2}]", ParameterMapping.ToString(), debugElement.ElementTypeName, debugElement.ElementName);
                else
                    Debug.LogWarningFormat("EFFECT: parameter [{0}] not found", ParameterMapping.ToString());
            }
            else
            {
                runingEffect = null;
            }
        }
    }

    /// <summary>
    /// Drops the references without removing them from any parameter; ApplyStart returns early
    /// afterwards until AppyCreate runs again.
    /// </summary>
    public void ClearRunningEffectValue()
    {
        RunningEffectValue = null;
        RunningEffectValueOposite = null;
    }
    public void ApplyStart(GlobalPlayer gp, GlobalPlayer other = null, String selectedTargetId = null, bool applyEffectValue = true)
    {
        if (RunningEffectValue == null)
            return;
        // For AI players the target becomes the other player's country. The AddProvinceToCore
        // variants are excluded because they keep their own TargetId.
        if (!gp.IsHumanPlayer)
        {
            if (other != null)
            {
                if (ParameterToModify != "AddProvinceToCore" && ParameterToModify != "AddProvinceToCoreBySpy")
                {
                    TargetId = other.Country.id;
                    RunningEffectValue.TargetId = TargetId;
                }
            }
        }
        // The two province-core elements take the effect's TargetId; every other element takes the
        // running modifier's, which AppyCreate may have set to a country.
        String TargetIDCopie = ParameterToModify != "AddProvinceToCore" && ParameterToModify != "AddProvinceToCoreBySpy" ? RunningEffectValue.TargetId : TargetId;
        if (other == null)
            other = CheckTargetPlayer();

        // Set only when still zero. Example: current time 100 and duration 30 give 130.
        if (DayWhenEnd == 0)
        {
            DayWhenEnd = GlobalManager.Instance.timer.GetCurentTime() + effectDuration;
        }

        // An explicit selection overrides the effect, the running modifier and the local copy
        // alike.
        if (selectedTargetId != null)
        {
            TargetIDCopie = selectedTargetId;
            TargetId = TargetIDCopie;
            RunningEffectValue.TargetId = TargetIDCopie;
        }

        // If the effect lands on the other player, other is reassigned to gp, so other names the
        // side not receiving the main modifier.
        GlobalPlayer TargetPlayer = GetTargetPlayer(gp, other);
        if (TargetPlayer == other)
            other = gp;
        BaseParameter tmpPar = ParameterProvider.GetPlayerParameter(TargetPlayer, ParameterMapping);
        // With applyEffectValue false, the value is not applied, but the modifier is still
        // registered below.
        if (tmpPar != null && applyEffectValue)
        {
            tmpPar.ApplyEffect(this, CurrentValue, this.ParameterToModify, StringValue, TargetIDCopie, false, SpriteValue);
        }


        // Only non-applyOnce effects register their modifier, which ApplyEnd later removes from
        // the same parameter.
        if (Behaviour != EffBehaviour.applyOnce && tmpPar != null)
        {
            tmpPar.DynamicModificator.Add(RunningEffectValue);
            if (RunningEffectValue != null)
                RunningEffectValue.OtherPlayer = other;
            else
                Debug.LogError("runninig effect null : player " + TargetPlayer.Country.id + " , paramter : " + ParameterMapping.ToString());

            if (RunningEffectValueOposite != null)
            {
                BaseParameter tmpPar2 = ParameterProvider.GetPlayerParameter(other, ParameterMapping);
                // The opposite modifier is registered only when the other side's parameter
                // differs, so both modifiers never land in one parameter's list.
                if ( tmpPar2 != tmpPar)
                {
                    if (tmpPar2 != null)
                    {
                        tmpPar2.DynamicModificator.Add(RunningEffectValueOposite);
                    }
                    RunningEffectValueOposite.OtherPlayer = TargetPlayer;
                }
            }
        }
    }

    /// <summary>
    /// Resolves the target player the same way ApplyStart does, so removal hits the parameters
    /// where the modifiers were registered.
    /// </summary>
    public void ApplyEnd(GlobalPlayer gp, GlobalPlayer other = null)
    {
        GlobalPlayer TargetPlayer = GetTargetPlayer(gp, other);
        if (TargetPlayer == other)
            other = gp;

        BaseParameter tmpPar = ParameterProvider.GetPlayerParameter(TargetPlayer, ParameterMapping);
        if (Behaviour != EffBehaviour.applyOnce && tmpPar != null)
        {
            tmpPar.RemoveDynamicModificator(RunningEffectValue);
            BaseParameter tmpPar2 = null;
            if (RunningEffectValueOposite != null)
            {
                tmpPar2 = ParameterProvider.GetPlayerParameter(other, ParameterMapping);
                if (tmpPar2 != null)
                {
                    tmpPar2.RemoveDynamicModificator(RunningEffectValueOposite);
                    RefreshValue(tmpPar2);
                }
            }

            // Add reverses by applying the negative: 5 becomes -5. Multiply applies the
            // reciprocal: 2 becomes 0.5, and zero is skipped to avoid dividing by it. Set is not
            // reversed.
            if (Behaviour == EffBehaviour.resetOnEnd)
            {
                if (calculationType == CalculationMethod.Add)
                {
                    tmpPar.ApplyEffect(this, -1 * CurrentValue, this.ParameterToModify, StringValue, TargetId, true);

                }
                else if (calculationType == CalculationMethod.Multiply && CurrentValue != 0)
                {
                    tmpPar.ApplyEffect(this, 1 / (CurrentValue), this.ParameterToModify, StringValue, TargetId, true);
                }
            }
            // After the running modifier is removed, the effect itself is also passed to
            // RemoveDynamicModifier on both sides, and each side is refreshed.
            tmpPar.RemoveDynamicModifier(this);
            RefreshValue(tmpPar);
            if (RunningEffectValueOposite != null && tmpPar2 != null)
            {
                tmpPar2.RemoveDynamicModifier(this);
                RefreshValue(tmpPar2);
            }
        }
    }

    /// <summary>
    /// Only the unhappiness parameter needs a follow-up: the owner's additional unhappiness is
    /// recomputed after modifiers change.
    /// </summary>
    private void RefreshValue(BaseParameter parameter)
    {
        bool unhappy = this.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_UNHAPPY;
        if(unhappy)
        {
            parameter.Owner.TotalUnhappy.UpdateAdditionalUnhappy();
        }
    }

    public void ApplyNeutralize(GlobalPlayer gp, GlobalPlayer other = null)
    {
        ApplyNeutralize(gp, RunningEffectValue, other);
    }

    /// <summary>
    /// The parameter named RunningEffectValue shadows the property, so this advances the passed
    /// modifier's neutralize step and applies its NeutralizeStep with that modifier's TargetId.
    /// Nothing happens when the target parameter is missing.
    /// </summary>
    public void ApplyNeutralize(GlobalPlayer gp, ParameterModifierDynamic RunningEffectValue, GlobalPlayer other = null)
    {
        GlobalPlayer TargetPlayer = GetTargetPlayer(gp, other);
        BaseParameter tmpPar = ParameterProvider.GetPlayerParameter(TargetPlayer, ParameterMapping);
        if (tmpPar != null)
        {
            RunningEffectValue.ApplyNeutralizeStep();
            tmpPar.ApplyEffect(this, RunningEffectValue.NeutralizeStep, ParameterToModify, StringValue, RunningEffectValue.TargetId);
        }
    }

    public float CalculateCurrentValue(GlobalPlayer initiator)
    {
        float result = 0;
        // Without an initiator there is nothing to scale by, so the raw Value is returned.
        if(initiator == null)
        {
            return Value;
        }
        switch (EffectValueScale)
        {
            case ValueScale.countrySize:
                // Example: Value 0.5 with 12 provinces gives 6.
                result = initiator.Provinces.Count * Value;
                break;
            case ValueScale.GDP:
                result = initiator.Economy.GDP.ParameterValue * Value;
                break;
            case ValueScale.population:
                result = initiator.Population.ParameterValue * Value;
                break;
            default:
                result = Value;
                break;
        }
        return result;
    }

    private GlobalPlayer GetTargetPlayer(GlobalPlayer initiatorPlayer, GlobalPlayer otherPlayer)
    {
        // The other player is chosen only when ToOtherPlayer is set and one is given; otherwise
        // the initiator.
        return ToOtherPlayer && otherPlayer != null ? otherPlayer : initiatorPlayer;
    }

    /// <summary>
    /// Resolves a target id from the configured source and returns an empty string when the source
    /// yields nothing, for example with no human player or no selection.
    /// </summary>
    public string GetTargetId(GlobalPlayer owner, GlobalPlayer otherPlayer)
    {
        GlobalManager manager = GlobalManager.Instance;
        GlobalPlayer humanPlayer = manager.Player;
        string targetID = string.Empty;
        if (TargetIdFieldSource == TargetIdSource.FromEditor)
        {
            targetID = targetId;
        }
        else if (TargetIdFieldSource == TargetIdSource.HumanPlayerCountry)
        {
            if (manager.Player != null)
            {
                targetID = manager.Player.Country.id;
            }
        }
        else if (TargetIdFieldSource == TargetIdSource.SelectedCountry)
        {
            // Non-human owners cannot use the camera selection, so they fall back to the editor
            // TargetId.
            if (owner != humanPlayer)
            {
                targetID = targetId;
            }
            else if (manager.camSelector != null && manager.camSelector.SelectedPlayer != null)
            {
                targetID = manager.camSelector.SelectedPlayer.Country.id;
            }
        }
        else if(TargetIdFieldSource == TargetIdSource.SelectedProvince)
        {
            if (owner != humanPlayer)
            {
                targetID = targetId;
            }
            else if (manager.camSelector != null && manager.camSelector.SelectedPlayerProvince != null)
            {
                targetID = manager.camSelector.SelectedPlayerProvince.Prov.id;
            }
        }
        else if(TargetIdFieldSource == TargetIdSource.RandomProvinceId)
        {
            // Picks from the other player's provinces, or the owner's when there is no other.
            // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
            // Count-1.
            GlobalPlayer player = (otherPlayer == null) ? owner : otherPlayer;
            List<PlayerProvince> playerProvinces = player.Provinces;
            int index = UnityEngine.Random.Range(0, playerProvinces.Count);
            PlayerProvince province = playerProvinces[index];
            targetID = province.Prov.id; ;
        }
        return targetID;
    }

    /// <summary>
    /// Unity stores enum fields as integers, so the explicit numbers fix what saved inspector
    /// values mean.
    /// </summary>
    public enum TargetIdSource
    {
        FromEditor = 0,
        HumanPlayerCountry = 1,
        SelectedCountry = 2,
        SelectedProvince = 3,
        RandomProvinceId = 4
    }
    public enum TargetType
    {
        None = 0,
        Country = 1,
        Province = 2
    }
    public enum ValueScale
    {
        none,
        countrySize,
        GDP,
        population,
    }

    /// <summary>
    /// ApplyEnd reverses only Add and Multiply; Set has no inverse there.
    /// </summary>
    public enum CalculationMethod
    {
        Add = 0,
        Multiply = 1,
        Set = 2
    }

    /// <summary>
    /// Fits List.Sort's Comparison signature and orders effects by ascending display position.
    /// </summary>
    public static int EffectValueCompare(EffectValue effectA, EffectValue effectB)
    {
        ParameterProvider provider = GlobalManager.Instance.ParametersProvider;
        int positionA = GetEffectPosition(provider, effectA);
        int positionB = GetEffectPosition(provider, effectB);
        return positionA.CompareTo(positionB);
    }

    private static int GetEffectPosition(ParameterProvider provider, EffectValue effect)
    {
        // The priority is taken from the parameter for "ParameterValue", otherwise from the named
        // element, then from the parameter. The effect's own field is used only when the provider
        // has no definition.
        BaseParameter baseParameter = provider.GetParameterDefinition(effect.ParameterMapping);
        if (baseParameter != null)
        {
            if (effect.ParameterToModify == "ParameterValue")
                return baseParameter.DisplayPriority;
            BaseParameter.ElementsVisualisation elementParameter = baseParameter.GetElementVisualisation(effect.parameterToModify);
            if (elementParameter != null)
            {
                return elementParameter.DisplayPriority;
            }
            return baseParameter.DisplayPriority;
        }
        return effect.DisplayPriority;
    }
}
