/*
 * Shows one row of the save/load list: SaveSave data drives the labels, and the row's buttons
 * either act locally or forward cloud actions to ParentWindow. UiSaveWindow.AddEntry sets
 * ParentWindow when it creates the row, and ShowSaveEntry must run first because every action
 * reads currentSave and inSaveMode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiSaveEntry : UiBasicView
{
	[SerializeField]
	private Text title;

	[SerializeField]
	private Text scenario;

	[SerializeField]
	private Text country;

	[SerializeField]
	private Text saveDate;

	[SerializeField]
	private Text gameDate;

	[SerializeField]
	private Text actionButtonText;

	[Space]
	[SerializeField]
	private Button standardLoadButton;

	[SerializeField]
	private Button standardDeleateButton;

	[SerializeField]
	private Button cloudSaveButton;

	[SerializeField]
	private Button cloudLoadButton;

	[SerializeField]
	private Button cloudDeleteButton;

	[SerializeField]
	private string loadKey = "LOAD";

	[SerializeField]
	private string saveKey = "SAVE";

	[SerializeField]
	private string deleteFileKey = "DELETE_FILE";

	[SerializeField]
	private string deleteFileWarningKey = "DELETE_FILE_WARNING";

	[SerializeField]
	private string overrideFileKey = "OVERRIDE_FILE";

	[SerializeField]
	private string overrideFileWarinigKey = "OVERRIDE_FILE_WARNING";

	private GameSaver.SaveEntry currentSave;

	private bool inSaveMode;

	public GameSaver.SaveEntry CurrentSave => currentSave;

	public UiSaveWindow ParentWindow
	{
		get;
		set;
	}

	public void ShowSaveEntry(GameSaver.SaveEntry save, bool saveMode)
	{
		currentSave = save;
		inSaveMode = saveMode;
		// A null save stores null and returns early, so the labels keep whatever an earlier call
		// wrote.
		if (currentSave == null)
		{
			return;
		}
		GameSaver saver = GlobalManager.Instance.saver;
		// The two autosave slots get localized titles instead of their raw file names.
		if (currentSave.FileName == saver.AutosaveFileName)
		{
			title.text = LanguageManager.Instance.GetValue("AUTOSAVE");
		}
		else if (currentSave.FileName == saver.PreviousAutosaveFileName)
		{
			title.text = LanguageManager.Instance.GetValue("PREVIOUS_AUTOSAVE");
		}
		else
		{
			title.text = currentSave.FileName;
		}
		if (currentSave.CloudStoreState != GameSaver.SaveEntry.CloudState.CloudOny)
		{
			scenario.text = $"{save.ScenarioName}, {currentSave.PlayerCountryName}, {currentSave.ScenarioDate}";
		}
		else
		{
			scenario.text = string.Empty;
		}
		country.text = string.Empty;
		gameDate.text = string.Empty;
		saveDate.text = currentSave.Time;
		if (saveMode)
		{
			actionButtonText.text = LanguageManager.Instance.GetValue(saveKey);
		}
		else
		{
			actionButtonText.text = LanguageManager.Instance.GetValue(loadKey);
		}
	}

	public void LoadSaveEntry()
	{
		// The main button saves over this entry in save mode and loads it in load mode, matching
		// the label that ShowSaveEntry sets.
		if (inSaveMode)
		{
			SaveAction();
		}
		else
		{
			LoadAction();
		}
	}

	public void DeleteEntry()
	{
		// The delete popup opens only when PopupsArentQuered is true; otherwise the click is
		// ignored.
		if (UnityUiRoot.Instance.WindowsManager.PopupsArentQuered)
		{
			string value = LanguageManager.Instance.GetValue(deleteFileKey);
			string value2 = LanguageManager.Instance.GetValue(deleteFileWarningKey);
			UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(ConfirmDelete, null, value, value2, UiPopupSetupManager.PopupType.saveDelete);
		}
	}

	private void ConfirmDelete()
	{
		if (currentSave != null)
		{
			GlobalManager.Instance.saver.DeleteSaveFile(currentSave.FileName);
			if (ParentWindow != null)
			{
				// The window refreshes after a local delete so that the deleted row disappears.
				ParentWindow.RefreshSaves();
			}
		}
	}

	private void LoadAction()
	{
		if (currentSave != null)
		{
			if (ParentWindow != null)
			{
				// The window is hidden and the waiting screen shown before the load starts.
				ParentWindow.HideWindow();
			}
			UiWaitingScreen.Instance.Show();
			GlobalManager.Instance.saver.LoadedSavedGame(currentSave);
		}
	}

	private void SaveAction()
	{
		// Saving over an existing entry always asks for confirmation; the write happens in
		// ConfirmSaveOverride.
		string value = LanguageManager.Instance.GetValue(overrideFileKey);
		string value2 = LanguageManager.Instance.GetValue(overrideFileWarinigKey);
		UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(ConfirmSaveOverride, null, value, value2, UiPopupSetupManager.PopupType.saveOverwrite);
	}

	private void ConfirmSaveOverride()
	{
		if (currentSave != null)
		{
			LoadingManager.Instance.StarAutoSave(currentSave);
		}
		if (ParentWindow != null)
		{
			ParentWindow.HideWindow();
		}
	}

	public void CloudSave()
	{
		// Each cloud button passes this row to the window, which handles it; on the base
		// UiSaveWindow these calls do nothing.
		if (ParentWindow != null)
		{
			ParentWindow.CloudSave(this);
		}
	}

	public void CloudLoad()
	{
		if (ParentWindow != null)
		{
			ParentWindow.CloudLoad(this);
		}
	}

	public void CloudDelete()
	{
		if (ParentWindow != null)
		{
			ParentWindow.CloudDelete(this);
		}
	}

	public void SetCloudSaveButtonState(bool active)
	{
		if (cloudSaveButton != null)
		{
			cloudSaveButton.interactable = active;
		}
	}

	public void SetCloudLoadButtonState(bool active)
	{
		if (cloudLoadButton != null)
		{
			cloudLoadButton.interactable = active;
		}
	}
}
