/*
 * Shared base for United Nations list entries. It exposes the entry's serialized name, proposer,
 * duration and progress widgets. In Awake it caches the global, resolutions and language managers
 * and the human player, then builds a localized cancel prefix from them. Detail text opens in an
 * OK popup while the parent window is hidden, and closing the popup shows the window again.
 */
using UnityEngine;

public class UnitedNationsBaseView : MonoBehaviour {

	[SerializeField]
	private UILabel propositionNameLabel;
	
	[SerializeField]
	private UILabel proposerNameLabel;
	
	[SerializeField]
	protected UITexture proposerTexture;

	[SerializeField]
	private UILabel propositionDurationLabel;
	
	[SerializeField]
	private UIProgressBar propositionProgressBar;

	[SerializeField]
	private string durationLocalizationKey = "DAYS_LEFT";
	
	private GlobalManager currentManager;
	private ResolutionsManager currentResolutionsManager;
	private LanguageManager localizer;
	
	private GlobalPlayer humanPlayer;

	public UILabel PropositionNameLabel
	{
		get
		{
			return propositionNameLabel;
		}
	}

	public UILabel ProposerNameLabel
	{
		get
		{
			return proposerNameLabel;
		}
	}

	public UITexture ProposerTexture
	{
		get
		{
			return proposerTexture;
		}
	}

	public UILabel PropositionDurationLabel
	{
		get
		{
			return propositionDurationLabel;
		}
	}

	public UIProgressBar PropositionProgressBar
	{
		get
		{
			return propositionProgressBar;
		}
	}

	protected string DurationLocalizationKey
	{
		get
		{
			return durationLocalizationKey;
		}
	}

	/// <summary>
	/// Set by UnitedNationsResolutionView.UpdateState and read by UnitedNationsResolutionsListView
	/// to destroy this entry.
	/// </summary>
	public bool RemoveMe
	{
		get;
		set;
	}

	protected string NamePrefix
	{
		get;
		private set;
	}

	public UnitedNationsWindow MainWindow
	{
		get;
		set;
	}

	protected GlobalManager CurrentManager
	{
		get
		{
			return currentManager;
		}
		private set
		{
			currentManager = value;
		}
	}

	protected ResolutionsManager CurrentResolutionsManager
	{
		get
		{
			return currentResolutionsManager;
		}
		private set
		{
			currentResolutionsManager = value;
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

	/// <summary>
	/// Read through the resolutions manager on every access rather than cached, so it needs
	/// CurrentResolutionsManager to be set first.
	/// </summary>
	protected UnitedNationsLocalization UNLocalization
	{
		get
		{
			return CurrentResolutionsManager.Localization;
		}
	}

	protected GlobalPlayer HumanPlayer
	{
		get
		{
			return humanPlayer;
		}
		private set
		{
			humanPlayer = value;
		}
	}

	protected UiPopup UiPopup
	{
		get
		{
			return UnityUiRoot.Instance.PopupWindow;
		}
	}

	/// <summary>
	/// Hides the window first so the popup appears alone; HandleClosePopup is passed as the close
	/// callback, so the window comes back once the popup is dismissed.
	/// </summary>
	public void ShowDetails(string title, string content)
	{
        ToggleWindow(false);
        UiPopup.ShowOkPopup(HandleClosePopup, title, content, UiPopupSetupManager.PopupType.resolutionText);
	}

	public void HandleClosePopup()
	{
        ToggleWindow(true);
	}

	/// <summary>
	/// Needs Localizer and CurrentResolutionsManager already set, as Awake arranges; the prefix
	/// only changes when this method runs again.
	/// </summary>
	protected void ReloadNamePrefix()
	{
		NamePrefix = Localizer.GetValue(UNLocalization.CancelPropositionPrefixKey);
	}

	/// <summary>
	/// Does nothing when no window has been assigned, so entries without a parent window can still
	/// open popups.
	/// </summary>
	protected void ToggleWindow(bool showWindow)
	{
		if(MainWindow == null)
		{
			return;
		}
		
		if(showWindow)
		{
			MainWindow.ShowWindow();
		}
		else
		{
			MainWindow.Hide();
		}
	}
	
	/// <summary>
	/// Order matters: the resolutions manager and player come from GlobalManager, and
	/// ReloadNamePrefix needs both the resolutions manager and the localizer.
	/// </summary>
	private void Awake()
	{
        CurrentManager = GlobalManager.Instance;
        CurrentResolutionsManager = CurrentManager.resolutionsManager;
        HumanPlayer = CurrentManager.Player;
        Localizer = LanguageManager.Instance;
        ReloadNamePrefix();
	}
}
