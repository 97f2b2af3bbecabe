using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component runing filter of projects
/// </summary>
public class UiProjectCategoryButton : UiBasicView {
    /// <summary>
    /// Reference to toggle
    /// </summary>
    public Toggle CurrentToggle { get; private set;}
    /// <summary>
    /// Category of project
    /// </summary>
    private NationalProjects projectCategory; 
    public NationalProjects ProjectCategory
    {
        get { return projectCategory; }
        set
        {
            projectCategory = value;
            if (projectCategory!=null)
            {
                categoryIcon.sprite = projectCategory.groupSprite;
            }
        }
    }
    /// <summary>
    /// Object 
    /// </summary>
    public GameObject ObjectToToggle {get;set;}
    /// <summary>
    /// Image with category icon
    /// </summary>
    [SerializeField]
    private Image categoryIcon;
    /// <summary>
    /// Value of toggle then value has been changed
    /// </summary>
    public void OnToggleValueChanged()
    {
        if (ObjectToToggle !=null)
        {
            ObjectToToggle.SetActive(CurrentToggle.isOn);
        } 
    }

    /// <summary>
    /// Awake call instalnition
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        CurrentToggle = GetComponent<Toggle>();
    }

    [SerializeField]
    private string customTooltipText = "INDUSTRY_PROFILE";

    /// <summary>
    /// Tooltip setter only when project category is valid
    /// </summary>
    /// <returns></returns>
    protected override bool SetupTooltip()
    {
        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty, null);
        if (ProjectCategory != null)
        {
            CurrTooltip.AddLine(LanguageManager.Instance.GetValue(ProjectCategory.name), null, false);        
        }else
        {
            CurrTooltip.AddLine(LanguageManager.Instance.GetValue(customTooltipText), null, false);
        }
        return true;
    }
}
