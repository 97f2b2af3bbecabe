/*
 * Base for the United Nations list panels. Awake finds the parent window and caches the
 * resolutions manager and localizer. UpdateView then runs once at Start and again on every
 * FixedUpdate, so subclasses that override it are refreshed continuously. ShowView and HideView
 * toggle the root object, and ClearGrid removes the grid items.
 */
using UnityEngine;

public class UnitedNationsListView : MonoBehaviour {

	[SerializeField]
	protected GameObject viewRoot;

	[SerializeField]
	protected UIGrid currentGrid;

	[SerializeField]
	protected GameObject listItemPrefab;

	private GlobalPlayer humanPlayer;

	private ResolutionsManager currentResolutionManager;
	private LanguageManager localizer;

	/// <summary>
	/// Unlike the cached manager and localizer, the player is read from GlobalManager on every
	/// access.
	/// </summary>
	protected GlobalPlayer HumanPlayer
	{
		get
		{
            return GlobalManager.Instance.Player;
		}
	}

	protected ResolutionsManager CurrentResolutionManager
	{
		get
		{
			return currentResolutionManager;
		}
		private set
		{
			currentResolutionManager = value;
		}
	}

	protected LanguageManager Localizer
	{
		get
		{
			return localizer;
		}
		private set
		{
			localizer = value;
		}
	}

	protected UnitedNationsLocalization UNLocalization
	{
		get
		{
			return CurrentResolutionManager.Localization;
		}
	}

    public UnitedNationsWindow MainWindow
    {
        get;
        set;
    }
	
	private void Awake()
	{
		MainWindow = GetComponentInParent<UnitedNationsWindow>();
        CurrentResolutionManager = GlobalManager.Instance.resolutionsManager;
		Localizer = LanguageManager.Instance;
	}

	private void Start()
	{
		UpdateView();
	}

	/// <summary>
	/// Runs at the fixed physics rate, so UpdateView overrides are called many times per second and
	/// should skip data that has not changed.
	/// </summary>
	private void FixedUpdate()
	{
		UpdateView();
	}

	public virtual void ShowView()
	{
		viewRoot.SetActive(true);
		UpdateView();
	}

	public virtual void HideView()
	{	
		viewRoot.SetActive(false);
	}
	
	public virtual void UpdateView()
	{
	}

	/// <summary>
	/// Destroys the grid children from last to first over a copied array, then asks the grid to lay
	/// itself out again; without a grid this is a no-op.
	/// </summary>
	protected void ClearGrid()
	{
		if(currentGrid == null)
		{
			return;
		}
		
		Transform[] childList = currentGrid.GetChildList().ToArray();
		for (int i = childList.Length - 1; i >= 0; i--)
		{
			Destroy(childList[i].gameObject);
			currentGrid.repositionNow = true;
		}
		currentGrid.Reposition();
	}
}
