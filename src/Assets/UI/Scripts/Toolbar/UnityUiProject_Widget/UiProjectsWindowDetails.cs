/*
 * Adds detail panels to the projects window: one for a project and one for an industry level, and
 * loading either clears the other, while a null argument hides that panel. On mobile the category
 * list starts visible with sorting hidden, and MobileSwitchView flips between the two. When the
 * base class created no industry-profile toggle, it collects the industry-profile views already
 * under this window, wires their clicks to the details panel and their state to program changes,
 * and updates them on each GUI tick. Showing the window starts its tutorial; hiding it closes
 * project details.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiProjectsWindowDetails : UiProjectsWindow
{
	[SerializeField] private UiSingleProjectView detailsView;

	[SerializeField] private UiIndustryProfileView industryDetailsView;

	[Space]
	[SerializeField] private GameObject projectsCategoryRoot;
	[SerializeField] private string mobileSwitchCategoryKey;

	[SerializeField] private GameObject projectsSortingRoot;
	[SerializeField] private string mobileSwitchSortingyKey;

	[SerializeField] private Text mobileSwitchButtonName;

	/// <summary>
	/// Whether the next MobileSwitchView press should show the category list.
	/// </summary>
	private bool mobileCategorySelect = false;

	private UiIndustryProfileView[] viewsList;

	[SerializeField] private string tutorialToShow = "PROJECTS_TUT";

	public override void OnSpawn()
	{
		base.OnSpawn();
		SetObjectActive(detailsView.gameObject, false);
		UnityUiRoot.Instance.ProjectFullscreenWindow = this;

		if (GlobalManager.Instance != null && GlobalManager.Instance.Player != null)
		{
			PlayerPrograms programsReference = GlobalManager.Instance.Player.Programs;
			// Removing the handler before adding it keeps it registered once if spawn runs again.
			programsReference.OnProgramChange -= industryDetailsView.ProgramStateChange;
			programsReference.OnProgramChange += industryDetailsView.ProgramStateChange;
		}

		if (GlobalManager.Instance.IsRunningOnMobile())
		{
			if (projectsCategoryRoot != null)
			{
				projectsCategoryRoot.SetActive(true);
			}

			if (projectsSortingRoot != null)
			{
				projectsSortingRoot.SetActive(false);
			}

			if (mobileSwitchButtonName != null)
			{
				mobileSwitchButtonName.text = LanguageManager.Instance.GetValue(mobileSwitchSortingyKey);
			}
		}
	}

	protected override void OnGuiUpdate()
    {
        base.OnGuiUpdate();

		if (viewsList == null)
		{
			return;
		}

		for (int i = 0; i < viewsList.Length; i++)
        {
            viewsList[i].UpdateMe();
		}
    }

	/// <summary>
	/// Clears project details first; because that call passes null, it hides the project panel
	/// without calling back here, so the two methods do not recurse.
	/// </summary>
	public override void LoadIndustryProfileDetails(IndustryLevel industryLevel)
	{
		if (industryLevel != null)
		{
			LoadProjectDetails(null);
		}

		if (industryLevel == null)
		{
			SetObjectActive(industryDetailsView.gameObject, false);
		}
		else
		{
			SetObjectActive(industryDetailsView.gameObject, true);
			industryDetailsView.LoadIndustryLevel(industryLevel);
			industryDetailsView.UpdateMe();
		}
	}

	public override void LoadProjectDetails(Project project)
	{
		if (project != null)
		{
			LoadIndustryProfileDetails(null);
		}

		if (project == null)
		{
			SetObjectActive(detailsView.gameObject, false);
		}
		else
		{
			SetObjectActive(detailsView.gameObject, true);
			detailsView.LoadProject(project);
			detailsView.UpdateMe();
		}
	}

	/// <summary>
	/// Hides both detail panels.
	/// </summary>
	public void CloseDetails()
	{
		LoadProjectDetails(null);
		LoadIndustryProfileDetails(null);
	}

	protected override void LoadPrefabs()
    {
		base.LoadPrefabs();
		
		// Only when the base class made no industry-profile toggle.
		if (IndustryProfileToggle == null)
		{
			FindAndLoadIndustryProfileViews();
		}
    }

	private void FindAndLoadIndustryProfileViews()
	{
		// The true argument also collects views on inactive children.
		viewsList = GetComponentsInChildren<UiIndustryProfileView>(true);
		PlayerPrograms programsReference = GlobalManager.Instance.Player.Programs;

		for (int i = 0; i < viewsList.Length; i++)
		{
			var view = viewsList[i];

			view.OnIndustryProfileViewClick -= LoadIndustryProfileDetails;
			view.OnIndustryProfileViewClick += LoadIndustryProfileDetails;

            programsReference.OnProgramChange -= view.ProgramStateChange;
            programsReference.OnProgramChange += view.ProgramStateChange;

            view.UpdateMe();
		}
	}

	protected override void OnBeforeShowWindow()
	{
		base.OnBeforeShowWindow();

		TutorialManager tutorialReference = GlobalManager.Instance.tutorials;
		if (tutorialReference != null && !string.IsNullOrEmpty(tutorialToShow))
		{
			tutorialReference.SetCurrentTutorial(tutorialToShow);
		}
	}

	protected override void OnBeforeHideWindow()
	{
		base.OnBeforeHideWindow();
		LoadProjectDetails(null);
	}

	private void SetObjectActive(GameObject currentObject, bool isActive)
	{
		// SetActive is skipped when the object is already in that state.
		if (currentObject.activeSelf != isActive)
		{
			currentObject.SetActive(isActive);
		}
	}

	/// <summary>
	/// Starting from spawn (flag false), the first press hides categories, shows sorting, labels
	/// the button with the category key, and sets the flag; the button label always names the view
	/// the next press will show.
	/// </summary>
	public void MobileSwitchView()
	{
		if (projectsCategoryRoot != null)
		{
			projectsCategoryRoot.SetActive(mobileCategorySelect);
		}

		if (projectsSortingRoot != null)
		{
			projectsSortingRoot.SetActive(!mobileCategorySelect);
		}

		if (mobileSwitchButtonName != null)
		{
			if (mobileCategorySelect)
			{
				mobileSwitchButtonName.text = LanguageManager.Instance.GetValue(mobileSwitchSortingyKey);
			}
			else
			{
				mobileSwitchButtonName.text = LanguageManager.Instance.GetValue(mobileSwitchCategoryKey);
			}
		}

		mobileCategorySelect = !mobileCategorySelect;
	}
}
