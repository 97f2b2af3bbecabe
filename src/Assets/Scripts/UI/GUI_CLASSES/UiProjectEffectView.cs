/*
 * Shows one project effect as a name label, a value label and an icon. LoadEffect looks up the
 * effect's parameter definition in the global parameter provider and fills the labels from its
 * icon data. It hides the view for effects on the invisible list, can force the effect's behaviour
 * from the parameter's visualisation settings, and adds a duration suffix to temporary effects.
 * UpdateView later refreshes only the value text. The tooltip shows name and value, or the stored
 * name for views filled through LoadEffectStright.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiProjectEffectView : UiBasicView
{
    [SerializeField]
    private Text effectNameLabel;
    [SerializeField]
    private Text effectValueLabel;
    [SerializeField]
    private Image effectIcon;

    public EffectValue CurrentEffect { get; private set; }

    public BaseParameter CurrentParameter { get; private set; }
    
    public Project CurrentProject {get; private set; }

    /// <summary>
    /// Set only by LoadEffectStright and used as the tooltip when there is no parameter or effect.
    /// </summary>
    private string nameValue;

    [SerializeField]
    private Color normalFontColor = Color.white;
    [SerializeField]
    private Color missingFontColor = Color.red;

    /// <summary>
    /// Name first, then value, separated by one space.
    /// </summary>
    private const string singleLineTooltipFormat = "{0} {1}";

    public bool LoadEffect(EffectValue currentEffect, Project currentProject, bool revert, bool canBeTemporary = false, int timeDuration = 0)
    {
        ParameterProvider parameterProvider = GlobalManager.Instance.ParametersProvider;        

        // local copy, prevent copy-pasting parameter type
        BaseParameter definition = parameterProvider.GetParameterDefinition(currentEffect.ParameterMapping);
        // Stored even when null, so UpdateView and the parameter tooltip are skipped for an
        // unknown parameter.
        CurrentParameter = definition;
        CurrentEffect = currentEffect;
        CurrentProject = currentProject;
        
        // update UI
        if (definition != null)
        {
            BaseParameter.EffectIconData iconData = definition.GetEffectIconData(currentEffect, revert, PlayerInfo.HumanPlayer, ShouldUseCurrentValue());

            // Hidden effects deactivate this object and return false after the current properties
            // are set. The icon data computed above is not applied.
            if (UiEffectIcon.EffectIsOnInvisibleList(currentEffect))
            {
                gameObject.SetActive(false);
                return false;
            }

            if (iconData != null)
            {
                SetLabelText(effectValueLabel, iconData.iconValue);
                SetLabelText(effectNameLabel, iconData.iconName);
                SetIconValue(effectIcon, iconData.iconSprite);                
            }
        }
        // Runs whether or not a definition was found.
        UiEventOption.HideCoruptedEffect(effectNameLabel, effectValueLabel, currentEffect, null);

        // check if override effect behaviour
        // but not allow to overried effect behalf when it is other propse than resetonend as must be
        BaseParameter.ElementsVisualisation visualSettings = definition != null ? definition.GetElementVisualisation(currentEffect.ParameterToModify) : null;
        if (visualSettings != null)
        {
            if (visualSettings.ForceBehaviour == BaseParameter.ForceBahaviourType.resetOnEnd )
            {
                currentEffect.Behaviour = EffectValue.EffBehaviour.resetOnEnd;
            }
            else if (visualSettings.ForceBehaviour == BaseParameter.ForceBahaviourType.applyOnce)
            {
                currentEffect.Behaviour = EffectValue.EffBehaviour.applyOnce;
            }
        }        
        // Special event acion conditions
        if (canBeTemporary && currentEffect.Behaviour != EffectValue.EffBehaviour.applyOnce && timeDuration > 0)
        {
            EventManager em = GlobalManager.Instance.events;
            string tempText = LanguageManager.Instance.GetValue(em.temporaryTextKey);
            effectNameLabel.text += string.Format(" ({0})", string.Format(tempText, timeDuration));
        }
        
        return true;
    }
    
    /// <summary>
    /// Create gui element with custom effect elements
    /// </summary>
    /// <param name="nameLabel"></param>
    public void LoadEffectStright(string nameLabel, string valueLabel)
    {
        nameValue = nameLabel;
        SetLabelText(effectValueLabel, valueLabel);
        SetLabelText(effectNameLabel, nameLabel);
        SetIconValue(effectIcon, GlobalManager.Instance.programs.NoEffectInProjectIcon);
    }

    /// <summary>
    /// Set graphic indicator for influence value prop
    /// </summary>
    /// <param name="isMissing"></param>
    public void SetMissingResources(bool isMissing)
    {
        effectValueLabel.color = isMissing ? missingFontColor : normalFontColor;
    }

    private bool ShouldUseCurrentValue()
    {
        // Without a project the current value is never used.
        if (CurrentProject == null)
            return false;

        // additional performance workaround, only one project can use additional resources at the time
        // should change if allow to multiple project get additional resources
        bool checkIfProgramIsActive = GlobalManager.Instance.Player.Programs.IsProjectActive(CurrentProject.Pid);

        // True only for an active project's PLAYER_RESOURCES effect on AdditionalResources.
        return (checkIfProgramIsActive && CurrentEffect.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_RESOURCES && CurrentEffect.ParameterToModify == "AdditionalResources");
    }

    /// <summary>
    /// Update project effect description
    /// </summary>
    /// <param name="revert"></param>
    public void UpdateView(bool revert = false)
    {
        // Views inactive in the hierarchy are not refreshed, so an update is needed after they are
        // shown again.
        if (CurrentParameter == null || !gameObject.activeInHierarchy || effectValueLabel == null)
            return;

        // Uses CurrentPlayer, while LoadEffect uses PlayerInfo.HumanPlayer.
        BaseParameter.EffectIconData iconData = CurrentParameter.GetEffectIconData(CurrentEffect, revert, CurrentPlayer, ShouldUseCurrentValue());

        // Writes only when the value text differs.
        if (iconData != null && effectValueLabel.text != iconData.iconValue)
        {
            effectValueLabel.text = iconData.iconValue;            
        }
    }

    override protected bool SetupTooltip()
    {
        if (CurrentParameter != null && CurrentEffect != null)
        {
            // The tooltip always uses the non-reverted value.
            BaseParameter.EffectIconData iconData = CurrentParameter.GetEffectIconData(CurrentEffect, false, CurrentPlayer, ShouldUseCurrentValue());

            // Returning false here leaves the tooltip untouched.
            if (iconData == null)
                return false;
            
            CurrTooltip.Clear();
            CurrTooltip.SetLine(string.Empty, null);

            string iconTooltipText = string.Format(singleLineTooltipFormat, iconData.iconName, iconData.iconValue);
            CurrTooltip.AddLine(iconTooltipText, null, false);
            return true;
        }
        else
        {
            // Fallback for views without a parameter or effect, such as those filled through
            // LoadEffectStright.
            CurrTooltip.Clear();
            CurrTooltip.SetLine(string.Empty, null);
            CurrTooltip.AddLine(nameValue, null, false);
            return true;
        }
    }

    /// <summary>
    /// Null-tolerant, so a view can leave the icon unassigned.
    /// </summary>
    private void SetIconValue(Image icon, Sprite sprite)
    {
        if (icon != null){
            icon.sprite = sprite;
        }
    }

    /// <summary>
    /// Null-tolerant, so a view can leave either label unassigned.
    /// </summary>
    private void SetLabelText(Text label, string value)
    {
        if (label != null){
            label.text = value;
        }
    }
}
