/*
 * Holds one game parameter's definition and display settings, and lets effects change its
 * properties by name through reflection. ApplyEffect looks up a public property by the effect's
 * parameter name, wraps the value in a targeted wrapper when a target id is given and the property
 * already holds one, and otherwise combines or replaces the value according to the effect's
 * calculation method. Display text and icons come either from the parameter itself or from
 * ElementsVisualisation entries keyed by property name, and GetEffectIconData refills one cached
 * EffectIconData object on every call. Static modifiers are created from an enum of names, dynamic
 * modifiers sit in their own list, and ISerializable saves only the range, format and string
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using HeavyDutyInspector;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Serialization;


[Serializable]
public class BaseParameter : ISerializable {
    /// <summary>
    /// Kind of value the parameter carries; the numbers are explicit, and Unity stores a serialized
    /// enum field as its number, so renumbering changes the meaning of saved assets.
    /// </summary>
    public enum ValueType {

        CUSTOM_CLASS = 0,
        INTEGER = 1,
        FLOAT = 2,

    }

    /// <summary>
    /// Chooses how GetFormatedValue renders a number: AsPercent multiplies by 100 and appends "%",
    /// AsMultiplayer prefixes "x" with no sign, IsString and DontShowValue are only acted on for
    /// element visualisations in GetEffectIconData, and AsIs falls through to sign plus number.
    /// </summary>
    public enum VisializeFormat {
        AsIs = 0,
        AsPercent = 1,
        AsMultiplayer = 2,
        IsString = 3,
        DontShowValue = 4,
    }

    /// <summary>
    /// Kind of object an element's target or string value refers to; like the other enums, stored
    /// data keeps the number rather than the name.
    /// </summary>
    public enum TargetType {
        None = 0,

        CountryId = 1,
        ProvinceId = 2,
        EventId = 3,
        UnitId = 4,
        CulutreId = 5,
        FundingId = 6,
        SpyOperationId = 7,
        ProjectId = 8,
        TaskId = 9,
        IndustruProfileId = 10,
        BuildingId = 11,
        ProvinceList = 12,

        TimeDate = 100

    }

    /// <summary>
    /// Stored on each ElementsVisualisation and copied along with it.
    /// </summary>
    public enum ForceBahaviourType {
        dontForce = 0,
        resetOnEnd = 1,
        applyOnce = 2

    }

    // Internal validation types

    public enum None {
        NONE
    }

    /// <summary>
    /// Placeholder enum returned by ParameterFields when a subclass declares no fields.
    /// </summary>
    public enum NoValues {
        SELF
    }

    /// <summary>
    /// Display settings for one property of the parameter, found through GetElementVisualisation by
    /// matching ElementType against the property name an effect modifies.
    /// </summary>
    [Serializable]
    public class ElementsVisualisation {
        [SerializeField]
        private int displayPriority;
        public int DisplayPriority
        {
            get { return displayPriority; }
            set { displayPriority = value; }
        }

        // Constant identify type of visualisation. It is also used as key for Conditions
        [SerializeField]
        string elementType;
        public string ElementType
        {
            get { return elementType; }
        }

        [SerializeField]
        private string internalName;
        public string InternalName {
            get { return internalName; }
            set { internalName = value; }
        }

        [SerializeField]
        private string localizationKey;
        public string LocalizationKey
        {
            get { return localizationKey; }
            set { localizationKey = value; }
        }

        [SerializeField]
        private Texture icon;
        public Texture Icon {
            get { return icon; }
            set { icon = value; }
        }

        [SerializeField]
        private Sprite iconSprite;
        public Sprite IconSprite {
            get { return iconSprite; }
            set { iconSprite = value; }
        }

        [SerializeField]
        private bool showOwnerFlag;
        public bool ShowOwnerFlag
        {
            get { return showOwnerFlag; }
            set { showOwnerFlag = value; }
        }

        [SerializeField]
        protected VisializeFormat vizualizationFormat;
        public VisializeFormat VizualizationFormat {
            get { return vizualizationFormat; }
            set { vizualizationFormat = value; }
        }

        [SerializeField]
        protected int floatPrecision;
        public int FloatPrecision {
            get { return floatPrecision; }
            set { floatPrecision = value; }
        }

        [SerializeField]
        protected TargetType targetObjectType;
        public TargetType TargetObjectType {
            get { return targetObjectType; }
            set { targetObjectType = value; }
        }

        [SerializeField]
        protected TargetType stringObjectType;
        public TargetType StringObjectType {
            get { return stringObjectType; }
            set { stringObjectType = value; }
        }

        [SerializeField]
        protected ForceBahaviourType forceBehaviour;
        public ForceBahaviourType ForceBehaviour {
            get { return forceBehaviour; }
            set { forceBehaviour = value; }
        }

        /// <summary>
        /// Builds a .NET fixed-point format string from the precision, e.g. FloatPrecision 2 gives
        /// "F2", so 1.5 prints as "1.50".
        /// </summary>
        public string FloatPrecisionString {
            get {
                return String.Format("F{0}", FloatPrecision);
            }
        }

        public bool ShowInEditor {
            get;
            set;
        }

        public ElementsVisualisation( string type ) {
            elementType = type;
        }

        /// <summary>
        /// Same rules as the outer GetFormatedValue but reads this element's format and precision;
        /// the multiplier form here has a space, e.g. 1.5 with precision 2 gives "x 1.50".
        /// </summary>
        public string GetFormatedValue(EffectValue currEffect, float value, bool revert) {

            string sign = string.Empty;
            if (revert)
                value *= -1;

            // A plus sign is shown only for strictly positive values of additive or multiplicative
            // effects; zero and Set effects get none, and negative values carry the minus that
            // ToString writes.
            if (value > 0 && currEffect.CalculationType != EffectValue.CalculationMethod.Set)
                sign = "+";

            // Example: value 0.25, precision 1, Add effect gives "+25.0%"; with revert the value
            // becomes -0.25 and the result is "-25.0%".
            if (VizualizationFormat == VisializeFormat.AsPercent) {
                return String.Format("{0}{1}%", sign, (value * 100f).ToString( FloatPrecisionString));
            } else if (VizualizationFormat == VisializeFormat.AsMultiplayer) {
                return String.Format("x {0}", value.ToString(FloatPrecisionString));
            }

            return String.Format("{0}{1}", sign, value.ToString(FloatPrecisionString));
        }
    }

    /// <summary>
    /// Condition settings for one element, matched by ElementType the same way visualisations are,
    /// through GetElementCondition.
    /// </summary>
    [Serializable]
    public class ElementCondition {

        [SerializeField]
        string elementType;
        public string ElementType
        {
            get { return elementType; }
        }

        [SerializeField]
        protected TargetType stringObjectType;
        public TargetType StringObjectType {
            get { return stringObjectType; }
            set { stringObjectType = value; }
        }

        public bool ShowInEditor {
            get;
            set;
        }

        public ElementCondition( string type ) {
            elementType = type;
        }
    }

    /// <summary>
    /// Plain result holder; GetEffectIconData reuses a single instance per parameter, so a caller
    /// that keeps it will see the next call's values.
    /// </summary>
    public class EffectIconData {
        public string iconName;
        public Texture iconGraphic;
        public Sprite iconSprite;

        public string iconValue;
    }

    /// <summary>
    /// Property name an effect uses to modify the parameter's own value; GetEffectIconData formats
    /// it with the parameter's settings instead of an element visualisation.
    /// </summary>
    public const string BASE_PARAMETER_NAME = "ParameterValue";


    [SerializeField]
    private int displayPriority;
    public int DisplayPriority {
        get { return displayPriority; }
        set { displayPriority = value; }
    }


    [SerializeField]
    protected string internalName;
    public string InternalName {
        get { return internalName; }
        set { internalName = value; }
    }

    [SerializeField]
    protected string localizationKey;
    public string LocalizationKey {
        get { return localizationKey; }
        set { localizationKey = value; }
    }

    [SerializeField]
    protected Texture icon;
    public Texture Icon {
        get { return icon; }
        set { icon = value; }
    }

    [SerializeField]
    protected Sprite iconSprite;
    public Sprite IconSprite {
        get { return iconSprite; }
        set { iconSprite = value; }
    }

    [SerializeField]
    protected bool useMinValue;
    public bool UseMinValue {
        get { return useMinValue; }
        set { useMinValue = value; }
    }

    [SerializeField]
    protected float minValue;
    public float MinValue {
        get { return minValue; }
        set { minValue = value; }
    }

    [SerializeField]
    protected bool useMaxValue;
    public bool UseMaxValue {
        get { return useMaxValue; }
        set { useMaxValue = value; }
    }

    [SerializeField]
    protected float maxValue;
    public float MaxValue {
        get { return maxValue; }
        set { maxValue = value; }
    }

    [SerializeField]
    protected VisializeFormat visualizationFormat;
    public VisializeFormat VisualizationFormat {
        get { return visualizationFormat; }
        set { visualizationFormat = value; }
    }

    [SerializeField]
    protected int floatPrecision;
    public int FloatPrecision {
        get { return floatPrecision; }
        set { floatPrecision = value; }
    }

    public string FloatPrecisionString {
        get {
            return String.Format("F{0}", FloatPrecision);
        }
    }

    [SerializeField]
    ValueType parameterValueType;
    public ValueType ParameterValueType {
        get { return parameterValueType; }
        set { parameterValueType = value; }
    }

    [SerializeField]
    protected ParameterProvider.ParameterMappingType propertyMapping;
    public ParameterProvider.ParameterMappingType PropertyMapping {
        get { return propertyMapping; }
    }

    [SerializeField]
    protected List<ElementsVisualisation> visualisations = new List<ElementsVisualisation>();
    public List<ElementsVisualisation> Visualisations {
        get { return visualisations; }
    }

    [SerializeField]
    protected List<ElementCondition> conditions = new List<ElementCondition>();
    public List<ElementCondition> Conditions {
        get { return conditions; }
    }

    /// <summary>
    /// Subclasses return the enum that lists their fields; the base returns NoValues.
    /// </summary>
    public virtual Type ParameterFields {
        get { return typeof(NoValues); }
    }

    /// <summary>
    /// Subclasses return the enum of their modifier types; the base returns None.
    /// </summary>
    public virtual Type ModifierTypes {
        get { return typeof(None); }
    }

    /// <summary>
    /// Only settable by subclasses, but saved and restored by the serialization code below.
    /// </summary>
    protected string stringValue;
    public string StringValue {
        get { return stringValue; }
    }

    protected string stringResult=string.Empty;
    public string StringResult {
        get { return stringResult; }
    }

    public bool ShowInEditor {
        get;
        set;
    }

    /// <summary>
    /// Excluded from serialization, so a deserialized parameter has no owner until a subclass sets
    /// one.
    /// </summary>
    [NonSerialized]
    GlobalPlayer owner = null;
    public GlobalPlayer Owner {
        get { return owner; }
        protected set { owner = value; }
    }

    /// <summary>
    /// The getter creates the holder on first use, so EffectData is never null when read and the
    /// reset in GetEffectIconData cannot fail.
    /// </summary>
    protected EffectIconData effectData;
    protected EffectIconData EffectData {
        get {
            if (effectData == null) effectData = new EffectIconData();
            return effectData;
        }
        set {
            if (effectData == null) effectData = new EffectIconData();
            effectData = value;
        }
    }

    [SerializeField]
    protected List<ParameterModifier> staticModificator = new List<ParameterModifier>();
    public List<ParameterModifier> StaticModificator {
        get { return staticModificator; }
    }

    [SerializeField]
    protected List<ParameterModifierDynamic> dynamicModificator = new List<ParameterModifierDynamic>();
    public List<ParameterModifierDynamic> DynamicModificator {
        get { return dynamicModificator; }
    }

    public AchievementsManager AchievementsManagerInstance {
        get {
            return AchievementsManager.Instance;
        }
    }

    public BaseParameter( ParameterProvider.ParameterMappingType mappingType ) {
        propertyMapping = mappingType;
    }

    /// <summary>
    /// When an owner is given it is stored and the parameter registers itself through
    /// AddParameterMapping; a null owner skips registration.
    /// </summary>
    public BaseParameter(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner) {
        propertyMapping = mappingType;
        Owner = owner;
        if (Owner != null) Owner.AddParameterMapping(this);
    }

    /// <summary>
    /// Field initialisers still run here, so the modifier, visualisation and condition lists start
    /// empty rather than null.
    /// </summary>
    public BaseParameter() {
    }


    /// <summary>
    /// Empty hook for subclasses that apply effects by element index instead of property name.
    /// </summary>
    public virtual void ApplyEffect( EffectValue effect, float vaule, int elementType ) {
    }

    /// <summary>
    /// Applies an effect to the public property named parameterName; an unknown name is ignored.
    /// </summary>
    public virtual void ApplyEffect( EffectValue effect, float value, string parameterName, string stringValue = null, string targetId = null, bool isEnding = false, object objectValue = null ) {
        PropertyInfo propertyInfo = GetType().GetProperty( parameterName );
        if (propertyInfo == null ) return;

        // Targeted wrappers are tried first; only if none was written does the plain value path
        // below run.
        if (!HandlePropertyWithTarget(
            propertyInfo,
            parameterName,
            targetId,
            value,
            stringValue,
            isEnding)) {
            // The current value is read before the switch because Add and Multiply combine it with
            // the effect value.
            var propertyValue = propertyInfo.GetValue(this, null);
            bool isIntProperty = propertyValue is int;

            // A Sprite property takes objectValue as-is when it is a Sprite; otherwise the type
            // code of the property decides.
            if (propertyInfo.PropertyType == typeof(Sprite) && objectValue is Sprite) {
                propertyInfo.SetValue(this, objectValue, null);
            }
            else {
                switch (Type.GetTypeCode(propertyInfo.PropertyType)) {
                    case TypeCode.Single: {
                            // Example: current 10 and value 5 give 15 for Add, 50 for Multiply and
                            // 5 for Set.
                            var currentValue = GetCalculationResult((float)propertyValue, value, effect.CalculationType);
                            propertyInfo.SetValue(this, currentValue, null);
                            break;
                        }
                    // Null leaves the string unchanged, while an empty string does overwrite it.
                    case TypeCode.String: {
                            if (stringValue != null)
                                propertyInfo.SetValue(this, stringValue, null);
                            break;
                        }
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.Int64: {
                            // The combined result is rounded to the nearest integer, e.g. 7
                            // multiplied by 1.2 gives 8.4 and stores 8.
                            var currentValue = Mathf.RoundToInt(GetCalculationResult((int)propertyValue, value, effect.CalculationType));
                            propertyInfo.SetValue(this, currentValue, null);
                            break;
                        }
                    case TypeCode.Boolean: {
                            // Any non-zero value switches the flag on; exactly 0 switches it off.
                            bool deactivate = value == 0;
                            propertyInfo.SetValue(this, !deactivate, null);
                            break;
                        }

                }
            }
        }
    }

    /// <summary>
    /// Sets the targeted value into the given property. This method can be overridden.
    /// </summary>
    public virtual void ApplyEffect(EffectValue effect, PropertyWithTarget value, string parameterName) {
        // Stores the given wrapper directly without combining it with the old value; an unknown
        // property name is ignored.
        PropertyInfo propertyInfo = GetType().GetProperty(parameterName);
        if (propertyInfo == null) return;

        propertyInfo.SetValue(this, value, null);
    }

    /// <summary>
    /// Widens the integer and uses the float rules, so callers round the result themselves.
    /// </summary>
    protected float GetCalculationResult( int firstValue, float secondValue, EffectValue.CalculationMethod whatToDo ) {
        return GetCalculationResult((float)firstValue, secondValue, whatToDo);
    }

    /// <summary>
    /// Starting from secondValue means any method other than Add or Multiply, such as Set, replaces
    /// the old value with the effect value.
    /// </summary>
    protected float GetCalculationResult( float firstValue, float secondValue, EffectValue.CalculationMethod whatToDo ) {
        float finalResult = secondValue;
        switch (whatToDo) {
            case EffectValue.CalculationMethod.Add:
                finalResult = firstValue + secondValue;
                break;
            case EffectValue.CalculationMethod.Multiply:
                finalResult = firstValue * secondValue;
                break;
        }

        return finalResult;
    }

    /// <summary>
    /// Placeholder returned by GetModificatorStringArray when no modifier enum exists, so callers
    /// still get a non-empty array.
    /// </summary>
    private static string[] emptyArray = new string[] { "no fields definied" };

    /// <summary>
    /// Empty hook for subclasses that load starting values from a player definition.
    /// </summary>
    public virtual void LoadValues(GlobalPlayerDefinition playerSource) {

    }

    /// <summary>
    /// This method can be override and logic for modifier can be here.
    /// </summary>
    /// <returns> True if modifier icon can be shown, false otherwise </returns>
    public virtual bool CanShowModificatorIcons(ParameterModifierDynamic dynamicMod, GlobalPlayer selectedPlayer, PlayerProvince selectedProvince) {
        return true;
    }

    /// <summary>
    /// This method can be used for updating gui values in mdofier.
    /// </summary>
    /// <returns> True if modifier value can be updated (depends on integrator value and parameters) </returns>
    public virtual float GetBlockIntegratorValue(float modifierValue, string effectName) {
        return modifierValue;
    }


    /// <summary>
    /// Builds a dynamic modifier bound to this parameter and the effect; this method itself does
    /// not add it to DynamicModificator.
    /// </summary>
    public ParameterModifierDynamic AddDynamicModificator(EffectValue effect, GlobalPlayer other) {
        return new ParameterModifierDynamic(this, effect, other);
    }

    /// <summary>
    /// List.Remove drops only the first equal entry and does nothing if it is absent; null is
    /// ignored.
    /// </summary>
    public void RemoveDynamicModificator(ParameterModifierDynamic modificator) {
        if (modificator != null) DynamicModificator.Remove(modificator);
    }

    /// <summary>
    /// Nothing happens unless the effect is currently running, that is, it has a
    /// RunningEffectValue.
    /// </summary>
    public void RemoveDynamicModifier(EffectValue effectValue) {
        if (effectValue == null || effectValue.RunningEffectValue == null)
            return;

        ParameterModifierDynamic mod = effectValue.RunningEffectValue;

        var dynModFullList = DynamicModificator;

        // remove only first, could be greater number of mods with the same effect added
        for ( int i = dynModFullList.Count - 1; i >= 0; i-- ) {
            // Entries are compared with == against the effect, and the scan from the end removes
            // the most recently added match and stops.
            var dynMod = dynModFullList[i];
            if (dynMod.CurrEffect == effectValue) {
                dynModFullList.RemoveAt(i);
                break;
            }
        }

    }

    /// <summary>
    /// Copies settings from a definition parameter onto this instance; the source must not be null.
    /// </summary>
    public void CopyFromDefinition(BaseParameter sourceParameter) {
        BaseParameter copyFromThis = sourceParameter as BaseParameter;
        this.InternalName = copyFromThis.InternalName;
        this.Icon = copyFromThis.Icon;
        this.IconSprite = copyFromThis.IconSprite;
        
        this.VisualizationFormat = copyFromThis.VisualizationFormat;
        this.FloatPrecision = copyFromThis.FloatPrecision;
        this.ParameterValueType = copyFromThis.ParameterValueType;

        this.UseMinValue = copyFromThis.UseMinValue;
        this.MinValue = copyFromThis.MinValue;
        this.UseMaxValue = copyFromThis.UseMaxValue;
        this.MaxValue = copyFromThis.MaxValue;

        // Indexes this instance's StaticModificator by the source count, so this instance must
        // already hold at least as many static modifiers, for example from CreateModificators, or
        // indexing throws.
        for (int i = 0; i < sourceParameter.staticModificator.Count; i++) {
            ParameterModifier myMod = StaticModificator[i];
            ParameterModifier defMod = sourceParameter.staticModificator[i];

            myMod.Icon = defMod.Icon;
            myMod.IconSprite = defMod.IconSprite;
            myMod.InterialName = defMod.InterialName;
            myMod.CustomVisualisationFormat = defMod.CustomVisualisationFormat;

            myMod.VizualizationFormat = defMod.VizualizationFormat;
            myMod.FloatPrecision = defMod.FloatPrecision;
        }

        // The source's visualisation and condition objects are added by reference and appended to
        // whatever is already there, so edits to them affect both parameters and a repeated copy
        // adds duplicates.
        foreach (var vis in sourceParameter.Visualisations) {
            vis.InternalName = vis.InternalName;
            Visualisations.Add(vis);
        }

        foreach (var vis in sourceParameter.Conditions) {
            Conditions.Add(vis);
        }
    }

    /// <summary>
    /// Empty hooks for subclasses to recompute their value and modifier values.
    /// </summary>
    public virtual void CalculateValue() { }
    public virtual void CalculateModificators() { }
    /// <summary>
    /// Records the value on the modifier when one is given and returns it unchanged, so a caller
    /// can assign and record in one expression.
    /// </summary>
    protected float SetModifierValue(float value, ParameterModifier currentModifier) {
        if (currentModifier != null) currentModifier.CurrentValue = value;
        return value;
    }

    protected int SetModifierValue(int value, ParameterModifier currentModifier) {
        if (currentModifier != null) currentModifier.CurrentValue = value;
        return value;
    }

    /// <summary>
    /// Runs after CreateModificators has built the static modifiers; subclasses can wire them up
    /// here.
    /// </summary>
    protected virtual void OnAfterModifiersCreated() { }

    /// <summary>
    /// Returns the names of the modifier enum mapped to this parameter's PropertyMapping, or the
    /// placeholder array when there is none.
    /// </summary>
    public string[] GetModificatorStringArray() {
        Type us = ParameterProvider.GetParamtersModificators(PropertyMapping);
        if (us != null) {
            return Enum.GetNames(us);
        }

        return emptyArray;
    }

    /// <summary>
    /// Appends one ParameterModifier per enum name, passing its index and using the name as
    /// ModifierId; calling it twice appends a second set.
    /// </summary>
    public void CreateModificators() {
        string[] modifierentries = GetModificatorStringArray();
        // The placeholder array is never turned into modifiers, because this check skips creation
        // when no enum is mapped.
        if (ParameterProvider.GetParamtersModificators(PropertyMapping) != null) {
            for (int i = 0; i < modifierentries.Length; i++) {
                ParameterModifier newModifier = new ParameterModifier(i, this);
                newModifier.ModifierId = modifierentries[i];
                staticModificator.Add(newModifier);
            }
        }

        // A failure in the subclass hook is logged as a warning with the mapping and stack trace
        // and not rethrown, so creation still completes.
        try {
            OnAfterModifiersCreated();
        }
        catch (Exception e) {
            Debug.LogWarningFormat("parameter {0} {1}: {2}", this.PropertyMapping.ToString(), e.Message, e.StackTrace);
        }
    }

    /// <summary>
    /// Default returns null; subclasses can answer lookups by mapping index.
    /// </summary>
    public virtual object GetValue(int parameterMapping) {
        return null;
    }

    /// <summary>
    /// Reads a public property by name through reflection; an unknown name returns null, the same
    /// as a property that holds null.
    /// </summary>
    public object GetValue(string propertyName) {
        PropertyInfo propertyInfo = GetType().GetProperty(propertyName);
        if (propertyInfo != null) {
            return propertyInfo.GetValue(this, null);
        }

        return null;
    }

    /// <summary>
    /// Return typecode for given property. If getting property has failed, returns TypeCode.DBNull
    /// </summary>
    public TypeCode GetValueTypeCode(string propertyName) {
        var type = GetValueType(propertyName);
        if (type != null)
            return Type.GetTypeCode(type);

        return TypeCode.DBNull;
    }

    /// <summary>
    /// Return type for given property. If getting property has failed, returns null
    /// </summary>
    public Type GetValueType(string propertyName) {
        PropertyInfo propertyInfo = GetType().GetProperty(propertyName);
        if (propertyInfo != null) {
            return propertyInfo.PropertyType;
        }

        return null;
    }

    /// <summary>
    /// Lists the property and method names that effects (forEffects true) or conditions (false) can
    /// refer to, for subclasses of BaseParameter.
    /// </summary>
    public List<string> GetAvailableFieldNames(bool forEffects = false) {
        PropertyInfo[] properties = GetType().GetProperties();
        List<string> result = new List<string>();

        Type baseParamType = typeof(BaseParameter);

        for (int i = 0; i < properties.Length; i++) {
            PropertyInfo propertyInfo = properties[i];

            var typeCode = Type.GetTypeCode(propertyInfo.PropertyType);
            var setMethod = propertyInfo.GetSetMethod();
            var getMethod = propertyInfo.GetGetMethod();
            // Effects need a public setter and conditions need a public getter; a property lacking
            // the one it needs is skipped.
            var noGetSetMethod = ( forEffects && setMethod == null ) || ( !forEffects && getMethod == null );

            // Properties declared on BaseParameter itself are left out, so only subclass fields
            // are offered.
            if (propertyInfo.DeclaringType == baseParamType || noGetSetMethod) {
                continue;
            }

            bool isFoundTypeCode = false;
            if (typeCode == Type.GetTypeCode(typeof(PropertyWithTarget))) {
                isFoundTypeCode = true;
            }
            else {
                // Only integer, float, boolean and string properties are listed besides targeted
                // ones, matching the types ApplyEffect can set.
                switch (typeCode) {
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.Int64:
                    case TypeCode.Single:
                    case TypeCode.Boolean:
                    case TypeCode.String:
                    isFoundTypeCode = true;
                    break;
                }
            }

            if (isFoundTypeCode == true) {
                result.Add(propertyInfo.Name);
            }
        }

        // Public methods tagged with ConditionDescription are also listed, but only when the first
        // attribute's IsEffect matches the forEffects argument.
        MethodInfo[] methodInfos = GetType().GetMethods();
        for (int i = 0; i < methodInfos.Length; i++) {
            MethodInfo propertyInfo = methodInfos[i];

            ConditionDescription[] methodAttributes = (ConditionDescription[])propertyInfo.GetCustomAttributes(typeof(ConditionDescription), true);
            if (methodAttributes != null && methodAttributes.Length > 0) {
                ConditionDescription attribute = methodAttributes[0];
                if (attribute.IsEffect == forEffects) {
                    result.Add(propertyInfo.Name);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Decides by the property's current value, so a targeted property that currently holds null
    /// counts as not targeted.
    /// </summary>
    public bool IsParameterWithTarget(string parameterName) {
        bool result = false;

        var value = GetValue(parameterName);
        result = value != null && value is PropertyWithTarget;

        return result;
    }

    /// <summary>
    /// Handles PropertyWithTarget if effect is targeted and sets PropertyInfo value.
    /// </summary>
    private bool HandlePropertyWithTarget(PropertyInfo propertyInfo, string parameterName, string targetId, float value, string stringValue, bool isEnding = false) {
        bool result = false;

        // Both a target id and a property that already holds a PropertyWithTarget are required;
        // otherwise nothing is written.
        if (targetId != null && IsParameterWithTarget(parameterName)) {
            var valueType = GetValueType(parameterName);

            if (valueType == typeof(IntPropertyWithTarget)) {
                IntPropertyWithTarget property = new IntPropertyWithTarget();
                property.IsEnding = isEnding;
                property.TargetId = targetId;
                // The cast to int drops the fraction, e.g. 2.7 becomes 2, unlike the rounding on
                // the plain integer path.
                property.Value = (int)value;
                propertyInfo.SetValue(this, property, null);
                result = true;
            }
            else if (valueType == typeof(FloatPropertyWithTarget)) {
                FloatPropertyWithTarget property = new FloatPropertyWithTarget();
                property.IsEnding = isEnding;
                property.TargetId = targetId;
                property.Value = value;
                propertyInfo.SetValue(this, property, null);
                result = true;
            }
            else if (valueType == typeof(StringPropertyWithTarget)) {
                StringPropertyWithTarget property = new StringPropertyWithTarget();
                property.IsEnding = isEnding;
                property.TargetId = targetId;
                property.Value = stringValue;
                propertyInfo.SetValue(this, property, null);
                result = true;
            } else if (valueType == IntPropertyWithDoubleTarget.Type) {
                var newValue = new IntPropertyWithDoubleTarget();
                newValue.IsEnding = isEnding;
                newValue.TargetId = targetId;
                // The string value becomes the second target id here rather than a displayed
                // value.
                newValue.SecondaryId = stringValue;
                newValue.Value = (int) value;
                propertyInfo.SetValue(this, newValue, null);
                result = true;
            }
            else {
                // Any other declared type gets a bare wrapper carrying only the target id and the
                // ending flag; the numeric and string values are dropped.
                PropertyWithTarget property = new PropertyWithTarget();
                property.IsEnding = isEnding;
                property.TargetId = targetId;
                propertyInfo.SetValue(this, property, null);
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the first visualisation whose ElementType equals the name, or null when none
    /// matches.
    /// </summary>
    public ElementsVisualisation GetElementVisualisation(string elementName) {
        ElementsVisualisation visualisationValue = Visualisations.Find(vis => vis.ElementType == elementName);
        return visualisationValue;
    }

    /// <summary>
    /// Returns the first condition whose ElementType equals the name, or null when none matches.
    /// </summary>
    public ElementCondition GetElementCondition(string elementName) {
        ElementCondition conditionValue = Conditions.Find(vis => vis.ElementType == elementName);
        return conditionValue;
    }

    /// <summary>
    /// Formats a value with the parameter's own settings; differs from the element version only in
    /// the multiplier form, e.g. 1.5 with precision 2 gives "x1.50" here without a space.
    /// </summary>
    public string GetFormatedValue(EffectValue currEffect, float value, bool revert) {

        string sign = string.Empty;
        if (revert)
            value *= -1;

        if (value > 0 && currEffect.CalculationType != EffectValue.CalculationMethod.Set)
            sign = "+";

        if (VisualizationFormat == VisializeFormat.AsPercent) {
            return String.Format("{0}{1}%", sign, (value * 100f).ToString(FloatPrecisionString));
        } else if (VisualizationFormat == VisializeFormat.AsMultiplayer) {
            return String.Format("x{0}", value.ToString(FloatPrecisionString));
        }

        return String.Format("{0}{1}", sign, value.ToString(FloatPrecisionString));
    }

    /// <summary>
    /// Fills the shared EffectData with the text, name and icons that describe an effect on this
    /// parameter and returns that same object.
    /// </summary>
    public virtual EffectIconData GetEffectIconData(EffectValue effect, bool revert, GlobalPlayer currentPlayer = null, bool getCurrentValue = false) {
        // Every field is cleared first, because the holder is reused and an unmatched effect would
        // otherwise show the previous call's data.
        EffectData.iconValue = string.Empty;
        EffectData.iconName = string.Empty;
        EffectData.iconGraphic = null;
        EffectData.iconSprite = null;

        // Handling special icons
        if (effect.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_MILITARISM
            || effect.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_ARMY_COSTS) {
            // The militarism helper returns null for effect names it does not handle, and the
            // general path below then runs.
            var special = GetMilitarismEffectIconData(effect, revert);
            if (special != null) return special;
        }

        // Effects on the parameter's own value use the parameter's name, icons and format.
        if (effect.ParameterToModify == BASE_PARAMETER_NAME) {
            EffectData.iconValue = GetFormatedValue(effect, effect.CalculateCurrentValue(currentPlayer), revert);
            EffectData.iconName = this.InternalName;
            EffectData.iconGraphic = this.Icon;
            EffectData.iconSprite = this.IconSprite;
        }
        else {
            var vis = GetElementVisualisation(effect.ParameterToModify);
            if (vis != null) {
                // By default the value is recomputed for currentPlayer; getCurrentValue uses the
                // effect's stored CurrentValue instead.
                if (!getCurrentValue) {
                    EffectData.iconValue = vis.GetFormatedValue(effect, effect.CalculateCurrentValue(currentPlayer), revert);
                }
                else {
                    EffectData.iconValue = vis.GetFormatedValue(effect, effect.CurrentValue, revert);
                }
                EffectData.iconName = vis.InternalName;
                EffectData.iconGraphic = vis.Icon;
                EffectData.iconSprite = vis.IconSprite;
                // The string format shows the effect's StringValue and falls back to its TargetId
                // when that is null or empty.
                if (vis.VizualizationFormat == VisializeFormat.IsString) {
                    if (!string.IsNullOrEmpty(effect.StringValue)) {
                        EffectData.iconValue = effect.StringValue;
                    }
                    else {
                        EffectData.iconValue = effect.TargetId;
                    }
                }
                else if (vis.VizualizationFormat == VisializeFormat.DontShowValue) {
                    EffectData.iconValue = string.Empty;
                }
            }

            #region Special effect visualisation
            // Spy-operation chance effects use the visualisation name as a format string with the
            // operation name as {0}, take the operation's sprite, and append "%" to the value.
            if (effect.ParameterToModify == "ChanceToSpyOperationFail") {
                var operation = GlobalManager.Instance.programs.GetSpyOperationByName(effect.TargetId);
                var vizualisation = GetElementVisualisation(effect.ParameterToModify);

                if (operation != null) {
                    EffectData.iconName = String.Format(vizualisation.InternalName, operation.Name);
                    EffectData.iconSprite = operation.IconSprite;
                    EffectData.iconValue += "%";
                }
            }

            #endregion
        }

        // Returns the cached holder, the same object that EffectData refers to.
        return effectData;
    }

    /// <summary>
    /// Handles five unit-related effect names and returns null for any other, so GetEffectIconData
    /// continues with its general path.
    /// </summary>
    private EffectIconData GetMilitarismEffectIconData(EffectValue effect, bool revert) {

        bool addAttackMod = effect.ParameterToModify == "AddAttackModToUnit";
        bool unlockArmyUnit = effect.ParameterToModify == "UnlockArmyUnit";
        bool unitAttackVsUnit = effect.ParameterToModify == "UnitAttackModifierVsUnit";
        bool unitRecruitment = effect.ParameterToModify == "UnitRecruitmentModifier";
        bool addUnitToArmy = effect.ParameterToModify == "AddUnitToArmy";

        bool containsMilitarism = addAttackMod || unlockArmyUnit || unitRecruitment || unitAttackVsUnit || addUnitToArmy;

        if (containsMilitarism) {
            string unitId = string.Empty;
            // Attack and recruitment effects name the unit in TargetId, while unlock and
            // add-to-army effects name it in StringValue.
            if (addAttackMod || unitRecruitment || unitAttackVsUnit) {
                unitId = effect.TargetId;
            } else if (unlockArmyUnit || addUnitToArmy) {
                unitId = effect.StringValue;
            }

            var vis = GetElementVisualisation(effect.ParameterToModify);
            var unit = GlobalManager.Instance.WorldData.GetUnit(unitId);
            if (unit != null && vis != null) {

                float value;
                if (unitRecruitment) {
                    // Recruitment shows a money amount, e.g. recruitmentMoney 200 and effect value
                    // 0.15 give 30.
                    value = Mathf.RoundToInt(unit.recruitmentMoney * effect.Value);
                } else {
                    value = effect.Value;
                }

                EffectData.iconValue = vis.GetFormatedValue( effect, value, revert );

                // For attack-vs-unit the visualisation name is a format string taking the unit as
                // {0} and the target from StringValue as {1}; if the target is not found the name
                // stays empty.
                if (!unitAttackVsUnit) {
                    EffectData.iconName = String.Format("{0} ({1})", vis.InternalName, unit.interialName);
                } else {
                    var target = GlobalManager.Instance.WorldData.GetUnit(effect.StringValue);
                    if (target != null) {
                        EffectData.iconName = String.Format(vis.InternalName, unit.interialName, target.interialName);
                    }
                }
                EffectData.iconGraphic = unit.icon;
                EffectData.iconSprite = unit.UnitSprite;

                if (unlockArmyUnit) {
                    // Unlocking a unit shows only its name and icon, so the value text is cleared.
                    EffectData.iconValue = String.Empty;
                }
            }
            else {
                // A missing unit or visualisation still returns the holder, so the caller shows
                // this text rather than the general path.
                EffectData.iconName = "wrong unit id";
            }
            return EffectData;
        }

        return null;
    }

    #region Serialize

    /// <summary>
    /// Keys shared by GetObjectData and the deserialization constructor; both must use the same key
    /// for each value.
    /// </summary>
    private const string PROPERTY_MAPPING = "PROPERTY_MAPPING";
    private const string USE_MIN_VALUE = "USE_MIN_VALUE";
    private const string MIN_VALUE = "MIN_VALUE";
    private const string USE_MAX_VALUE = "USE_MAX_VALUE";
    private const string MAX_VALUE = "MAX_VALUE";
    private const string VISUALIZATION_FORMAT = "VIS_FORMAT";
    private const string FLOAT_PRECISION = "FLOAT_PRECISION";
    private const string PARAMETER_VALUE_TYPE = "PARAMETER_VALUE_TYPE";

    private const string STRING_VALUE = "STRING_VALUE";
    private const string STRING_RESULT = "STRING_RESULT";

    /* Constructor for deserialization  */
    public BaseParameter(SerializationInfo info, StreamingContext context) {
        propertyMapping = (ParameterProvider.ParameterMappingType)info.GetValue(PROPERTY_MAPPING, typeof(ParameterProvider.ParameterMappingType));
        UseMinValue = info.GetBoolean(USE_MIN_VALUE);
        MinValue = info.GetSingle(MIN_VALUE);
        UseMaxValue = info.GetBoolean(USE_MAX_VALUE);
        MaxValue = info.GetSingle(MAX_VALUE);
        VisualizationFormat = (VisializeFormat)info.GetValue(VISUALIZATION_FORMAT, typeof(VisializeFormat));
        FloatPrecision = (int)info.GetValue(FLOAT_PRECISION, typeof(int));
        ParameterValueType = (ValueType)info.GetValue(PARAMETER_VALUE_TYPE, typeof(ValueType));

        this.stringValue = info.GetString(STRING_VALUE);
        stringResult = info.GetString(STRING_RESULT);
    }

    /// <summary>
    /// Virtual so subclasses can add their own keys; an override has to keep writing these keys for
    /// the constructor above to read them back.
    /// </summary>
    public virtual void GetObjectData( SerializationInfo info, StreamingContext context ) {
        info.AddValue(PROPERTY_MAPPING, PropertyMapping);
        info.AddValue(USE_MIN_VALUE, UseMinValue);
        info.AddValue(MIN_VALUE, MinValue);
        info.AddValue(USE_MAX_VALUE, UseMaxValue);
        info.AddValue(MAX_VALUE, MaxValue);
        info.AddValue(VISUALIZATION_FORMAT, VisualizationFormat);
        info.AddValue(FLOAT_PRECISION, FloatPrecision);
        info.AddValue(PARAMETER_VALUE_TYPE, ParameterValueType);
        info.AddValue(STRING_VALUE, this.StringValue);
        info.AddValue(STRING_RESULT, StringResult);
    }

    #endregion

}
