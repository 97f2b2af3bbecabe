/*
 * A toggle icon for one project effect filter. SetIconData stores the localized tooltip, the
 * effect type, the sprite and the hierarchy to notify. Turning the toggle on or off adds or
 * removes that effect in the hierarchy, which then reloads its list. The tooltip appears only when
 * the localized text is not empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiProjectsFilter : UiBasicView
{
    #region Variables and properties with tooltip data.
    [SerializeField]
    private Image effectImage;
    [SerializeField]
    private Toggle currentToggle;
    private string TooltipText { get; set; }
    #endregion

    private ParameterProvider.ParameterMappingType EffectFilterType { get; set; }
    private UiProjectsSimplifiedHierarchy CurrentHierarchy { get; set; }
    #region Methods and utilities used for tooltip initialization
    protected override bool SetupTooltip()
    {
        if(string.IsNullOrEmpty(TooltipText))
        {
            return false;
        }
        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty);
        CurrTooltip.AddLine(TooltipText);
        return true;
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        // Falls back to a Toggle on the same object when none is assigned in the inspector.
        if(currentToggle == null)
        {
            currentToggle = GetComponent<Toggle>();
        }
    }

    public void SetIconData(ProjectsFilterSettings filterSettings, UiProjectsSimplifiedHierarchy currentHierarchy)
    {
        // Null settings leave every stored value unchanged.
        if(filterSettings != null)
        {
            SetIconData(filterSettings.FilterTextKey, filterSettings.EffectType, filterSettings.IconSprite, currentHierarchy);
        }
    }
    public void SetIconData(string tooltipTextKey, ParameterProvider.ParameterMappingType filterType, Sprite iconSprite, UiProjectsSimplifiedHierarchy currentHierarchy)
    {
        TooltipText = LanguageManager.Instance.GetValue(tooltipTextKey);
        EffectFilterType = filterType;
        effectImage.sprite = iconSprite;
        CurrentHierarchy = currentHierarchy;
    }

    /// <summary>
    /// Does nothing until SetIconData has supplied a hierarchy. It reads the toggle's current
    /// state, so the filter follows on/off rather than flipping on each call.
    /// </summary>
    public void OnValueChange()
    {
        if(currentToggle == null || CurrentHierarchy == null)
        {
            return;
        }
        if (currentToggle.isOn)
        {
            CurrentHierarchy.AddFilter(EffectFilterType);
        }
        else
        {
            CurrentHierarchy.RemoveFilter(EffectFilterType);
        }
    }
}
