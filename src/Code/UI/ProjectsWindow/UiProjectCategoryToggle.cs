using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Project category toggle. This toggle is a child of UiProjectWindow.
/// Set as member for the category in the hierarchy a category can only belong
/// to one UiProjectWindow.
/// The function LoadCategory initializes the toggle with a NationalProjects.
/// </summary>
public class UiProjectCategoryToggle : MonoBehaviour
{
    [SerializeField]
    private Text categoryLabel;

    [SerializeField]
    private Image categorySprite;

    [SerializeField]
    private RectTransform masterContent;

    [SerializeField]
    private RectTransform categoryContent;

    #region // properties ----------------------------
    //----------------------------------------------//

    /// <summary>
	/// Gets the current toggle.
	/// </summary>
	/// <value>The toggle.</value>
    public UnityEngine.UI.Toggle CurrentToggle
    {
        get;
        private set;
    }

    /// <summary>
	/// Gets the current national projects category
	/// </summary>
	/// <value>The national project category.</value>
    public NationalProjects CurrentCategory
	{
		get;
		private set;
	}

	/// <summary>
	///  Gets or sets the gameObject to toggle.
	/// </summary>
	/// <value>The game object to toggle.</value>
	public GameObject GameObjectToToggle {
		get;
		set;
	}

    /// <summary>
    /// Gets or sets the project category loader.
    /// </summary>
    /// <value>The category loader.</value>
    public UiProjectCategoryLoader CategoryLoader {
        get;
        set;
    }

    public UiIndustryProfileViewLoader IndustryProfileLoader { get; set; }

    public RectTransform MasterContent
    {
        get { return masterContent; }
        set { masterContent = value; }
    }

    public RectTransform CategoryContent
    {
        get { return categoryContent; }
        set { categoryContent = value; }
    }
   
    #endregion
    
	/// <summary>
	/// Loads the category by setting all necessary References.
	/// </summary>
	/// <param name="category">Category.</param>
	public void LoadCategory(NationalProjects category, GameObject objectToToggle)
	{
		if (category == null || objectToToggle == null) {
			return;
		}

		CurrentCategory = category;
		GameObjectToToggle = objectToToggle;
		
		string categoryName = string.Empty;


		categoryName = LanguageManager.Instance.GetValue(CurrentCategory.localzationKey);

		// Set the category's name as text.
		LoadContent(categoryName, category.groupSprite);
	}

    /// <summary>
    /// Loads the content.
    /// </summary>
    /// <param name="text">Text.</param>
    /// <param name="sprite">Sprite.</param>
    public void LoadContent(string text, Sprite sprite)
    {
        categoryLabel.text = text;
        categorySprite.sprite = sprite;
    }

    /// <summary>
	/// Handles the toggle state change.
	/// </summary>
	/// <param name="newState">If set to <c>true</c> new state.</param>
	public void StateChanged(bool newState)
	{
		if (newState)
        {
            UiProjectsWindow projectsWindow = UnityUiRoot.Instance.ProjectsWindow;

            // set the new category to show
            if (CurrentCategory != null)
            {
                projectsWindow.SetCategoryToShow(CurrentCategory, CategoryLoader);
            }
            else if (IndustryProfileLoader != null)
            {
                projectsWindow.SetCategoryToShow(null, null);
            }
			
		}

        // toggle the gameObject
        if (GameObjectToToggle != null && GameObjectToToggle.activeSelf != newState)
        {
            GameObjectToToggle.SetActive(newState);

            // set the scroll heigt
            if (newState && MasterContent != null && CategoryContent != null)
            {
                // resize [EXPERIMENTAL]
                MasterContent.sizeDelta = CategoryContent.sizeDelta;
                MasterContent.anchoredPosition = Vector2.zero;
            }
        }
	}

	private void Awake()
	{
		CurrentToggle = GetComponent<UnityEngine.UI.Toggle>();
	}

}
