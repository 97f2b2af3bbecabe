/*
 * Row in a scrolling list for one project definition: it shows the localized name and icon and
 * tints its background from the player's matching project state. LoadProject binds a new
 * definition and moves the OnStateChange subscription from the old project to the new one.
 * LoadElement with null re-subscribes and refreshes the existing binding instead. Clicking hides
 * an optional window and asks the registered projects window to show this project.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UiSimplifiedProjectView : UiScrollingElement<UiProjectDefinitionContainer>
{
	[SerializeField] private Text projectNameLabel;
	[SerializeField] private Image projectImageIcon;
	[SerializeField] private Color readyColor;
	[SerializeField] private Color disabledColor;
	[SerializeField] private Color activeColor;
	[SerializeField] private Image backgroundImage;

	private List<ParameterProvider.ParameterMappingType> availableEffects = new List<ParameterProvider.ParameterMappingType>();

	public ProjectDefinition CurrentProjectDefinition { get; private set; }
	public Project CurrentProject { get; private set; }

	public UiBaseWindow WindowToHideOnClick { get; private set; }

	public void LoadProject(UiProjectDefinitionContainer projectToLoad, UiBaseWindow windowToHide = null)
	{
		SetupFonts(transform, false);

		WindowToHideOnClick = windowToHide;
		
		CurrentProjectDefinition = projectToLoad.Definition;

		// Detaches from the previous project so its state events no longer recolour this row.
		if (CurrentProject != null)
		{
			CurrentProject.OnStateChange -= SetState;
			CurrentProject = null;
		}

		CurrentProject = GlobalManager.Instance.Player.Programs.GetProject(CurrentProjectDefinition.name);

		if (CurrentProject != null)
		{
			CurrentProject.OnStateChange += SetState;
			SetState(CurrentProject.State);
		}

		// The localization key is preferred; when it is empty, the plain display name goes through
		// the same lookup.
		string projectDisplayName = string.IsNullOrEmpty(CurrentProjectDefinition.displayNameLocKey) ? CurrentProjectDefinition.displayName : CurrentProjectDefinition.displayNameLocKey;
		projectNameLabel.text = LanguageManager.Instance.GetValue(projectDisplayName);

		projectImageIcon.sprite = CurrentProjectDefinition.iconSprite;
	}

	public void ReloadProject()
	{
		if (CurrentProject != null)
		{
			CurrentProject.OnStateChange -= SetState;
			// Removing before adding keeps the handler registered exactly once.
			CurrentProject.OnStateChange += SetState;
			SetState(CurrentProject.State);
		}

		if (CurrentProjectDefinition != null)
		{
			string projectDisplayName = string.IsNullOrEmpty(CurrentProjectDefinition.displayNameLocKey) ? CurrentProjectDefinition.displayName : CurrentProjectDefinition.displayNameLocKey;
			projectNameLabel.text = LanguageManager.Instance.GetValue(projectDisplayName);

			projectImageIcon.sprite = CurrentProjectDefinition.iconSprite;
		}
	}

	public void OnClick()
	{
		if (WindowToHideOnClick != null)
		{
			WindowToHideOnClick.HideWindow();
		}

		if (CurrentProjectDefinition != null)
		{
			UnityUiRoot.Instance.ProjectsWindow.ShowProject(CurrentProjectDefinition.name);
		}
	}

	public override void LoadElement(UiProjectDefinitionContainer newElement)
	{
		if (newElement != null)
		{
			LoadProject(newElement);
		}
		else
		{
			ReloadProject();
		}
	}

	public override void Reload()
	{
		base.Reload();
	}

	private void OnEnable()
	{
		Reload();
	}

	/// <summary>
	/// True when any of the current project's effects maps to the given parameter; false without a
	/// project.
	/// </summary>
	private bool IsEffectAvailable(ParameterProvider.ParameterMappingType propertyType)
	{
		if (CurrentProject == null)
		{
			return false;
		}

		foreach (EffectValue v in CurrentProject.Effects)
		{
			if (v.ParameterMapping == propertyType)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Greys the row when there is no project, or it is locked, its AP cost exceeds the player's
	/// points, or the HDI, required-project or forbidden checks fail, unless the state is Active,
	/// which still shows the active colour.
	/// </summary>
	private void SetState(Program.ProgramState state)
	{
		GlobalPlayer globalPlayer = GlobalManager.Instance.Player;

		if (CurrentProject == null || !CurrentProject.Unlock || CurrentProject.GetProjectAPCost(globalPlayer) > globalPlayer.ActionPoints.ParameterValue || !CurrentProject.CheckHDILevel(globalPlayer) || !CurrentProject.CheckRequiredProjects() || CurrentProject.IsProjectForbidden())
		{
			if (state != Program.ProgramState.Active)
			{
				backgroundImage.color = disabledColor;
				return;
			}
		}

		// Ready and Inplementing use the ready colour, Disable and Cooldown the disabled colour,
		// and Active the active colour; any other state leaves the colour as it was.
		switch (state)
		{
			case Program.ProgramState.Ready:
				backgroundImage.color = readyColor;
				break;
			case Program.ProgramState.Disable:
				backgroundImage.color = disabledColor;
				break;
			case Program.ProgramState.Cooldown:
				backgroundImage.color = disabledColor;
				break;
			case Program.ProgramState.Inplementing:
				backgroundImage.color = readyColor;
				break;
			case Program.ProgramState.Active:
				backgroundImage.color = activeColor;
				break;
			default:
				break;
		}
	}
}
