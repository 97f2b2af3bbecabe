/*
 * Circular-menu button for one province building. LoadBuilding sets the building, its name, icon
 * and first-effect icon, and caches the localized texts. Each state update fetches the selected
 * province through GetProvince, which returns it only when a building is loaded and the human
 * player is the selected player and owns it. The update then sets visibility, enabled state,
 * remaining time and the complete and missing-project marks. The tooltip adds lines for unmet
 * costs. A click opens the build window, or the refund window while a process exists.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI circle building.
/// 
/// Representa el boton que contendra la informacion sobre las construcciones realizables en una provincia.
/// </summary>
public class UiCircleBuildingAtProvince : UiCircleMenuButton {

	// Variables
	[SerializeField]
	private Text dateLabel;
    [SerializeField]
    private string dateLabelTextKey;

	[SerializeField]
	private Image effectIcon;

	[SerializeField]
	private GameObject alreadyCompleteMark;
	[SerializeField]
	private GameObject missingProjectMark;

	[Header("Tooltip settings")]
	[SerializeField]
	private string actionPointsKey = "ACTION_POINTS";
    [SerializeField]
    private string resourcesKey = "RESOURCES";
    [SerializeField]
    private string alreadyBuildingKey = "ALREADY_BUILDING";
    [SerializeField]
    private string missingProjectKey = "MISSING_PROJECT_BUILDING";
    /// <summary>
    /// Appended after each localized cost label in LoadTexts, so the combined text is itself a
    /// format string that receives the current value and the cost.
    /// </summary>
    [SerializeField]
    private string valueFormat = "{0} / {1}";

	// Propiedades
	public ProvinceBuilding Building { get; private set; }
	public ProvinceBuildingProcess BuildingProcess { get; private set; }
	
	private GlobalPlayer HumanPlayer
	{
		get
		{
			return GlobalManager.Instance.Player;
		}
	}
	
	private string DateTextToUse { get; set; }
	private string TextToUse { get; set; }
	private string ActionPointsText { get; set; }
	private string ResourcesText { get; set; }
	private string AlreadyBuildingText { get; set; }
	private string MissingProjectText { get; set; }


	/// <summary>
	/// Metodo lanzado cuando pulsamos el boton
	/// </summary>
	public override void ButtonAction()
	{
		// Comprobamos si podemos lanzar la contruccion
		base.ButtonAction();
		
		PlayerProvince prov = GetProvince();
        if (prov != null && Building != null)
        {
			// Miramos si hemos acabado la construccion o asta de spues de finalizarla el tiempo

			BuildingProcess = prov.GetBuildingInProcess(Building.BuildingId);
			bool isBuildingActive = prov.IsBuildingActive(Building.BuildingId);

            // With no process and the building not active, the build window opens. An active
            // building with no process does nothing and leaves the menu open.
            if (BuildingProcess == null)
            {
                if (!isBuildingActive)
                {
                    // Mostramos la ventana para la construccion de edificios
                    UnityUiRoot.Instance.ProvinceBuildingWindow.ShowWindow(prov, Building);
                    CurrentMenu.HideMenu();
                }
			}
            else
            {				
				// Ya tenemos un procesos de construccion de este edificio, miramos si queremos cancelar dicho proceso
				UnityUiRoot.Instance.ProvinceBuildingWindow.ShowRefundWindow(BuildingProcess);
				CurrentMenu.HideMenu();
			}
		}
	}
	
	public void LoadBuilding(ProvinceBuilding building)
	{
		// Cleared before the force-disabled check, so a force-disabled button drops its process
		// but keeps its old building and texts.
		BuildingProcess = null;

		if (IsForceDisabled)
		{
			return;
		}
		
		if (building != null)
		{
			Building = building;
			
			LanguageManager langManager = LanguageManager.Instance;
			TextToUse = langManager.GetValue(building.BuildingNameKey);
			icon.sprite = Building.BuildingIcon;
			
			// Ponemos el icono del primer efecto que tengamos
			if (Building.BuildingEffects.Count > 0)
			{
				// Only the first effect's icon is used. With no effects, or no settings for that
				// effect, the previous effect icon stays.
				ProvinceBuildingEffect firstEffect = Building.BuildingEffects[0];
				ProvinceBuildingEffectSettings effectSettings = GlobalManager.Instance.Buildings.GetEffectSettings(firstEffect.Effect);
				if (effectSettings != null)
				{
					effectIcon.sprite = effectSettings.EffectIcon;
				}
			}
			
			// Actualizamos el texto basico del tooltip a este edificio
			TooltipBasicText = TextToUse;
		}
		else
		{
			Building = null;
			TextToUse = string.Empty;
			icon.sprite = null;
		}

        LoadTexts();
	}

    private void LoadTexts()
    {
        LanguageManager langManager = LanguageManager.Instance;
        DateTextToUse = langManager.GetValue(dateLabelTextKey);

        // Textos del tooltip
        ActionPointsText = GetFormat(langManager.GetValue(actionPointsKey), valueFormat);
        ResourcesText = GetFormat(langManager.GetValue(resourcesKey), valueFormat);
        AlreadyBuildingText = langManager.GetValue(alreadyBuildingKey);
        MissingProjectText = langManager.GetValue(missingProjectKey);
    }


    private string GetFormat(string text, string format)
    {
        return string.Format("{0} {1}", text, format);
    }
	
	protected override void UpdateButtonState()
	{
		PlayerProvince provinceOfUs = GetProvince();
		// Hidden whenever GetProvince rejects the selection, such as a province the human player
		// does not own.
		ShowInMenu = provinceOfUs != null;

		// Reset to true on each update before the checks below decide it.
		IsEnabled = true;
		
		if (ShowInMenu)
		{
			bool isBuildingEnabled = provinceOfUs.CanStartBuilding(Building, true);
			bool isBuildingComplete = provinceOfUs.IsBuildingActive(Building.BuildingId);

			// Marcas
			bool missingProject = Building.IsMissingProject(HumanPlayer);

			// The missing-project mark is hidden once the building is complete.
			SetObjectActive(missingProjectMark, missingProject && !isBuildingComplete);
			SetObjectActive(alreadyCompleteMark, isBuildingComplete);

			if (isBuildingComplete)
			{
				ShowInMenu = true;
				IsEnabled = false;
			}

			// When the building cannot be started, a running process shows the remaining time and
			// disables the button. Otherwise another building in progress or a missing project
			// disables it.
			if (!isBuildingEnabled)
			{
				// Miramos si estamos mostrando un proceso en marcha
				BuildingProcess = provinceOfUs.GetBuildingInProcess(Building.BuildingId);
				bool isInProcess = BuildingProcess != null;

				SetObjectActive(dateLabel.gameObject, isInProcess);


				// Ponemos el tiempo que le queda
				if (isInProcess)
				{
					int timeToEnd = BuildingProcess.TimeToEnd;
					// DateTextToUse is a localized format whose {0} receives the remaining time.
					dateLabel.text = string.Format(DateTextToUse, timeToEnd.ToString());
					IsEnabled = false;
				}
				else if (provinceOfUs.BuildingProcessList.Count > 0 || missingProject)
				{					
					// Deshabilitamos este boton si tenemos otro edificio en marcha o falta el proyecto
					ShowInMenu = true;
					IsEnabled = false;
				}
			}
			else
			{
				// Comprobamos los recursos
				IsEnabled = Building.CanAfford(HumanPlayer);
                // When the building can be started, affordability alone decides the enabled state,
                // and the date label is hidden.
                SetObjectActive(dateLabel.gameObject, false);
			}

			// Status
			ToggleEnabled();		
		}
	}

	protected override void UpdateButtonTooltip ()
	{
		if (ShowInMenu)
		{
			PlayerProvince provinceOfUs = GetProvince();
			if (provinceOfUs == null)
			{
				return;
			}

			// Configuramos el tooltip de este boton
			BuildingProcess = provinceOfUs.GetBuildingInProcess(Building.BuildingId);
			// Cost lines are added only when nothing of this building is in process and it is not
			// yet active. They follow a separator placed after the tooltip's first line.
			if (BuildingProcess == null)
			{
				if (provinceOfUs != null)
				{
					if (!provinceOfUs.IsBuildingActive(Building.BuildingId))
					{
						// Separamos esta linea con una separacion
						CurrTooltip.AddSeparator(CurrTooltip.GetFirstLine());
						
						SetAlreadyBuilding();
						SetMissingProject();
						SetApTooltip();
						SetResourcesAp();
					}
				}
			}
		}
	}
	
	private void SetMissingProject()
	{
		Project missingProject = Building.GetMissingProject(HumanPlayer);
		if (missingProject != null)
		{
            CurrTooltip.AddLine(string.Format(MissingProjectText, missingProject.Name), null, true);
		}
	}
	
	private void SetAlreadyBuilding()
	{
		PlayerProvince provinceOfUs = GetProvince();
		if (provinceOfUs != null && provinceOfUs.BuildingProcessList.Count > 0)
		{
			CurrTooltip.AddLine(AlreadyBuildingText, null, true);
		}
	}
	
	// Comprobaciones de cada tipo de coste
	private void SetResourcesAp()
	{
		bool resourcesAvailable = Building.AreResourcesAvailable(HumanPlayer);
		if (!resourcesAvailable)
		{
			// Ponemos la informacion al tooltip
			int cost = Building.ResourcesCost;
			// A zero resource cost adds no line, even when resources are reported unavailable.
			if (cost == 0)
			{
				return;
			}
			
			int currValue = HumanPlayer.Economy.NaturalResources.AvailableResources;
			// Clamped to 0..cost, e.g. 12 available for cost 20 gives "12 / 20", and -4 gives "0 /
			// 20".
			currValue = Mathf.Clamp(currValue, 0, cost);
			
			string resourcesCostText = string.Format(ResourcesText, currValue, cost);
			
			CurrTooltip.AddLine(resourcesCostText, null, true);
		}
	}
	
	private void SetApTooltip()
	{
		bool apAvailable = Building.AreActionPointsAvailable(HumanPlayer);
		if (!apAvailable)
		{
			// Ponemos la informacion al tooltip
			int cost = Building.ActionPointsCost;
			if (cost == 0)
			{
				return;
			}
			
			int currValue = HumanPlayer.ActionPoints.ParameterValue;
			currValue = Mathf.Clamp(currValue, 0, cost);
			
			string actionPointsCostText = string.Format(ActionPointsText, currValue, cost);
			
			CurrTooltip.AddLine(actionPointsCostText, null, true);
		}
	}
	
	private PlayerProvince GetProvince()
	{
		PlayerProvince prov = GlobalManager.Instance.camSelector.SelectedPlayerProvince;
		// All four conditions must hold. Otherwise callers get null and treat the button as having
		// no province.
		bool prepared = Building != null && SelectedPlayer == HumanPlayer && prov != null && prov.Owner == HumanPlayer;
		return (prepared) ? prov : null;
	}
	
	private void SetObjectActive(GameObject currentObject, bool setActive)
	{
		// Calls SetActive only when the state actually changes.
		if (currentObject.activeSelf != setActive)
		{
			currentObject.SetActive(setActive);
		}
	}
}
