/*
 * Scenario option panel for the player selected through the camera controller. Update shows or
 * hides the panel, and when the selection changes LoadPlayer fills a pool of toggles, one per
 * non-null additional task manager of that country. Toggles are instantiated from a prefab into
 * one ToggleGroup and reused by reactivating hidden ones. OnOptionValueChange takes the first
 * visible toggle that is on, shows its localized title and description and writes its id to the
 * country's AdditionalTasksId; if none is on, it clears the id and shows the default scenario
 * text. A separate default toggle, kept out of the pool, stands for the plain scenario.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class UiScenarioSettings : MonoBehaviour
{
	[SerializeField]
	private GameObject mainPanel;

	[SerializeField]
	private Transform optionsPanel;

	[SerializeField]
	private Text descriptionText;

	[SerializeField]
	private Text titleText;

	[SerializeField]
	private ToggleGroup toggleGroup;

	[SerializeField]
	private UiScenarioOptionToggle togglePrefab;

	[SerializeField]
	private Scrollbar slider;

	private List<UiScenarioOptionToggle> togglesList = new List<UiScenarioOptionToggle>();

	private UiScenarioOptionToggle DefaultToggle { get; set; }

	private CameraController CamSelector { get; set; }

	private GlobalPlayer CurrentPlayer { get; set; }

	private CountryTaskManager CurrentTaskManager { get; set; }

	public void OnOptionValueChange()
	{
		// With no player there is no country to write to, so nothing changes.
		if (!(CurrentPlayer == null))
		{
			Country country = null;
			CountryTaskManager countryTaskManager = null;
			for (int i = 0; i < togglesList.Count; i++)
			{
				UiScenarioOptionToggle uiScenarioOptionToggle = togglesList[i];
				// Hidden pooled toggles are skipped so that ones left over from an earlier country
				// are ignored.
				if ((bool)uiScenarioOptionToggle && uiScenarioOptionToggle.gameObject.activeSelf && uiScenarioOptionToggle.CurrentToggle.isOn)
				{
					country = uiScenarioOptionToggle.CurrentCountry;
					countryTaskManager = uiScenarioOptionToggle.CurrentTasksManager;
					break;
				}
			}
			// No task toggle is on, for example when the default toggle is chosen.
			if (countryTaskManager != null)
			{
				LanguageManager instance = LanguageManager.Instance;
				titleText.text = instance.GetValue(countryTaskManager.ManagerTitleKey);
				descriptionText.text = instance.GetValue(countryTaskManager.ManagerDescriptionKey);
				CurrentPlayer.Country.AdditionalTasksId = countryTaskManager.ManagerId;
				CurrentTaskManager = countryTaskManager;
			}
			else
			{
				CurrentPlayer.Country.AdditionalTasksId = string.Empty;
				LoadDefaultScenarioText();
				CurrentTaskManager = null;
			}
		}
	}

	private void Start()
	{
		GlobalManager instance = GlobalManager.Instance;
		CamSelector = instance.camSelector;
		// Demo mode gets no default toggle, so the DefaultToggle checks in LoadPlayer skip.
		if (!GlobalManager.Instance.DemoOptions.IsDemoMode)
		{
			// Passing false keeps the default toggle out of togglesList, so pooling and
			// OnOptionValueChange never see it.
			DefaultToggle = GetNewOptionToggle(false);
			DefaultToggle.LoadEndGameSettings(instance.Scenario.GameEndSettings, GlobalManager.Instance.Scenario);
		}
	}

	public void ClickAdditionalFirstToggle()
	{
		if (0 < togglesList.Count)
		{
			UiScenarioOptionToggle uiScenarioOptionToggle = togglesList[0];
			uiScenarioOptionToggle.CurrentToggle.isOn = true;
			// Applies the choice at once instead of waiting for another call.
			OnOptionValueChange();
		}
	}

	private void Update()
	{
		if (CamSelector != null)
		{
			GlobalPlayer selectedPlayer = CamSelector.SelectedPlayer;
			bool flag = selectedPlayer != null;
			// Outside demo mode, or in a tutorial, the panel follows whether anyone is selected.
			// In demo mode it is shown only for countries that DemoOptions allows in this
			// scenario, and it is left as it is when nothing is selected.
			if (!GlobalManager.Instance.DemoOptions.IsDemoMode || GlobalManager.Instance.Scenario.isTutorial)
			{
				SetObjectActive(mainPanel, flag);
			}
			else if (flag)
			{
				SetObjectActive(mainPanel, GlobalManager.Instance.DemoOptions.IsCountryAvailable(selectedPlayer.Country.id, GlobalManager.Instance.Scenario.id));
			}
			// LoadPlayer runs only when the selection moves to a different non-null player, so
			// reselecting keeps the current option, and deselecting keeps CurrentPlayer.
			if (flag && selectedPlayer != CurrentPlayer)
			{
				CurrentPlayer = selectedPlayer;
				LoadPlayer();
			}
		}
	}

	private void LoadPlayer()
	{
		if (CurrentPlayer == null)
		{
			return;
		}
		Country country = CurrentPlayer.Country;
		// The choice is reset on every load, so switching countries drops the previous one.
		country.AdditionalTasksId = string.Empty;
		// All pooled toggles are hidden first, then GetEmptyToggle reactivates one per non-null
		// manager.
		SetAllTogglesActive(false);
		List<CountryTaskManager> additionalTasks = country.AdditionalTasks;
		for (int i = 0; i < additionalTasks.Count; i++)
		{
			CountryTaskManager countryTaskManager = additionalTasks[i];
			if ((bool)countryTaskManager)
			{
				UiScenarioOptionToggle emptyToggle = GetEmptyToggle();
				emptyToggle.LoadTaskManager(countryTaskManager, country, this, GlobalManager.Instance.Scenario);
			}
		}
		bool isTutorial = GlobalManager.Instance.Scenario.isTutorial;
		bool isDemoMode = GlobalManager.Instance.DemoOptions.IsDemoMode;
		// True when at least one non-null manager exists; the default toggle is shown only when
		// there is something to choose besides it.
		bool flag = additionalTasks.FindAll((CountryTaskManager obj) => obj != null).Count > 0;
		if ((bool)DefaultToggle)
		{
			SetObjectActive(DefaultToggle.gameObject, flag);
		}
		if (!isTutorial)
		{
			LoadDefaultScenarioText();
			if (!flag)
			{
				return;
			}
			UiScenarioOptionToggle uiScenarioOptionToggle = DefaultToggle;
			// In demo mode, the first toggle in togglesList whose NotAviable is false is preferred
			// over the default toggle.
			UiScenarioOptionToggle uiScenarioOptionToggle2 = togglesList.Find((UiScenarioOptionToggle obj) => !obj.NotAviable);
			if ((bool)uiScenarioOptionToggle2 && isDemoMode && (bool)uiScenarioOptionToggle2.CurrentToggle)
			{
				uiScenarioOptionToggle = uiScenarioOptionToggle2;
			}
			if ((bool)uiScenarioOptionToggle && (bool)uiScenarioOptionToggle.CurrentToggle)
			{
				Toggle currentToggle = uiScenarioOptionToggle.CurrentToggle;
				currentToggle.isOn = true;
				// NotifyToggleOn makes the group turn the other toggles off.
				currentToggle.group.NotifyToggleOn(currentToggle);
			}
			// Outside demo mode the default toggle is picked, and AdditionalTasksId is already
			// empty from the reset above.
			if (isDemoMode)
			{
				OnOptionValueChange();
			}
		}
		else
		{
			if (!flag)
			{
				return;
			}
			// In a tutorial the default toggle is hidden, and the first visible task toggle is
			// forced on and applied.
			if ((bool)DefaultToggle)
			{
				SetObjectActive(DefaultToggle.gameObject, false);
			}
			UiScenarioOptionToggle uiScenarioOptionToggle3 = togglesList.Find((UiScenarioOptionToggle obj) => obj.gameObject.activeSelf);
			if ((bool)uiScenarioOptionToggle3)
			{
				Toggle currentToggle2 = uiScenarioOptionToggle3.CurrentToggle;
				currentToggle2.isOn = true;
				currentToggle2.group.NotifyToggleOn(currentToggle2);
				OnOptionValueChange();
			}
		}
		if ((bool)slider)
		{
			slider.value = 1f;
		}
	}

	private void LoadDefaultScenarioText()
	{
		EndGameSettings gameEndSettings = GlobalManager.Instance.Scenario.GameEndSettings;
		Country country = CurrentPlayer.Country;
		// Scenario texts are used as given, while a country's custom texts are keys looked up
		// through LanguageManager.
		if (!country.UseCustomScenarioDescription)
		{
			descriptionText.text = gameEndSettings.ScenarioDescription;
			titleText.text = gameEndSettings.ScenarioTitle;
			return;
		}
		LanguageManager instance = LanguageManager.Instance;
		descriptionText.text = instance.GetValue(country.CustomDescriptionDefaultScenario);
		titleText.text = instance.GetValue(country.CustomTitleDefaultScenario);
	}

	private UiScenarioOptionToggle GetEmptyToggle()
	{
		// Reuses the first hidden toggle; a new one is created and added only when every pooled
		// toggle is in use.
		UiScenarioOptionToggle uiScenarioOptionToggle = togglesList.Find((UiScenarioOptionToggle obj) => !obj.gameObject.activeSelf);
		if ((bool)uiScenarioOptionToggle)
		{
			SetObjectActive(uiScenarioOptionToggle.gameObject, true);
			return uiScenarioOptionToggle;
		}
		return GetNewOptionToggle(true);
	}

	private UiScenarioOptionToggle GetNewOptionToggle(bool addToList)
	{
		UiScenarioOptionToggle uiScenarioOptionToggle = UnityEngine.Object.Instantiate(togglePrefab);
		uiScenarioOptionToggle.transform.SetParent(optionsPanel);
		uiScenarioOptionToggle.transform.localScale = Vector3.one;
		if (addToList)
		{
			togglesList.Add(uiScenarioOptionToggle);
		}
		Toggle currentToggle = uiScenarioOptionToggle.CurrentToggle;
		// Assigning the group and registering the toggle makes the toggles exclusive, so turning
		// one on turns the others off.
		currentToggle.group = toggleGroup;
		toggleGroup.RegisterToggle(currentToggle);
		return uiScenarioOptionToggle;
	}

	private void SetAllTogglesActive(bool isActive)
	{
		for (int i = 0; i < togglesList.Count; i++)
		{
			UiScenarioOptionToggle uiScenarioOptionToggle = togglesList[i];
			if ((bool)uiScenarioOptionToggle)
			{
				SetObjectActive(uiScenarioOptionToggle.gameObject, isActive);
			}
		}
	}

	private void SetObjectActive(GameObject currentObject, bool isActive)
	{
		// Null objects are ignored, and SetActive is called only when the state actually changes.
		if (!(currentObject == null) && currentObject.activeSelf != isActive)
		{
			currentObject.SetActive(isActive);
		}
	}
}
