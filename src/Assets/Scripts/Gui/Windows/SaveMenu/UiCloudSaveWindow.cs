/*
 * Extends the save/load window with a second list of save-game entries kept in the iOS cloud
 * through the ISN_GameSaves plugin, and a button that switches between the local list and the
 * cloud list. On iOS and in the Windows editor, Awake subscribes to the plugin's fetch, save and
 * remove events, and OnDestroy unsubscribes from them. Cloud actions are asynchronous:
 * RefreshSaves, CloudSave and CloudDelete send requests, and the results arrive in
 * FetchCloudSaveList, OnSaveCloudFinish and OnDeleteCloudFinish, which rebuild the list. Downloads
 * go through CloudLoad, an optional overwrite popup and CloudLoadConfirm, and OnCloudSaveWasLoaded
 * writes the received bytes to the local save path.
 */
using SA.Common.Pattern;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UiCloudSaveWindow : UiSaveWindow
{
	[Space]
	[SerializeField]
	protected UiSaveEntry entryPrefabIOS;

	[SerializeField]
	protected UiSaveEntry entryPrefabCloudIOS;

	[Space]
	[SerializeField]
	protected GameObject cloudSpawnRoot;

	[SerializeField]
	protected Text cloudLocalShitchButtonLabel;

	[SerializeField]
	protected GameObject localShitchRoot;

	[SerializeField]
	protected GameObject cloudShitchRoot;

	[SerializeField]
	protected Scrollbar cloudScroll;

	[SerializeField]
	protected string localSwitchKey = "LOCAL_SAVES";

	[SerializeField]
	protected string cloudSwitchKey = "CLOUD_SAVES";

	/// <summary>
	/// True on iPhone and in the Windows editor, so the editor runs the cloud code paths; every
	/// cloud method returns early or does nothing when it is false.
	/// </summary>
	private bool onIOS;

	private UiCloudSaveWindow.ListViews currentView;

	/// <summary>
	/// Raw plugin records in fetch order, searched by name in GetCloudSaveByName; they stay
	/// unsorted, unlike cloudSaves, because lookups go by name and not by index.
	/// </summary>
	private List<GK_SavedGame> cloudGameSaves = new List<GK_SavedGame>();

	private List<GameSaver.SaveEntry> cloudSaves = new List<GameSaver.SaveEntry>();

	private List<UiSaveEntry> cloudGuiSaves = new List<UiSaveEntry>();

	/// <summary>
	/// File name remembered by CloudLoad so that CloudLoadConfirm, which runs later as a popup
	/// callback with no arguments, knows which save to download.
	/// </summary>
	private string cloudSaveToDownload;

	private UiSaveEntry currentSaveEntry;

	private UiSaveEntry currentLoadEntry;

	public override UiSaveEntry EntryPrefab
	{
		get
		{
			RuntimePlatform platform = Application.platform;
			// Uses the same platform test as onIOS in Awake, so the prefab choice and the cloud
			// behaviour always agree.
			if (platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.WindowsEditor)
			{
				return entryPrefabIOS;
			}
			return entryPrefab;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		RuntimePlatform platform = Application.platform;
		onIOS = (platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.WindowsEditor);
		if (onIOS)
		{
			ISN_GameSaves.ActionSavesFetched += FetchCloudSaveList;
			ISN_GameSaves.ActionGameSaved += OnSaveCloudFinish;
			ISN_GameSaves.ActionSaveRemoved += OnDeleteCloudFinish;
		}
		else
		{
			// On other platforms the switch button, the label's parent, is hidden, so the window
			// stays in the local view.
			Transform parent = cloudLocalShitchButtonLabel.transform.parent;
			if (parent != null)
			{
				parent.gameObject.SetActive(value: false);
			}
		}
	}

	protected override void OnBeforeShowWindow()
	{
		base.OnBeforeShowWindow();
		// Runs after the base setup, so each opening of the window starts in the local view and
		// refreshes that list.
		SetAsLocalSaves();
	}

	protected void OnDestroy()
	{
		if (onIOS)
		{
			ISN_GameSaves.ActionSavesFetched -= FetchCloudSaveList;
			ISN_GameSaves.ActionGameSaved -= OnSaveCloudFinish;
			ISN_GameSaves.ActionSaveRemoved -= OnDeleteCloudFinish;
		}
	}

	public override void RefreshSaves()
	{
		if (currentView == ListViews.Cloud)
		{
			if (onIOS)
			{
				// Only asks for the list; the entries are rebuilt when ActionSavesFetched calls
				// FetchCloudSaveList. In the cloud view off iOS nothing happens.
				Singleton<ISN_GameSaves>.Instance.FetchSavedGames();
			}
		}
		else
		{
			currentSaver.RefreshSaves();
			FillGuiList(entryRoot, currentSaver.Entries, EntryPrefab, entryList);
			StartCoroutine(ScrollUp());
		}
	}

	private void FetchCloudSaveList(GK_FetchResult res)
	{
		GameSaver saver = GlobalManager.Instance.saver;
		// Both lists are emptied even when the fetch fails, so after a failure GetCloudSaveByName
		// finds nothing while the GUI rows from the last success stay on screen.
		cloudGameSaves.Clear();
		cloudSaves.Clear();
		if (res.IsSucceeded)
		{
			for (int i = 0; i < res.SavedGames.Count; i++)
			{
				GK_SavedGame gK_SavedGame = res.SavedGames[i];
				cloudGameSaves.Add(gK_SavedGame);
				GameSaver.SaveEntry saveEntry = new GameSaver.SaveEntry();
				saveEntry.FileName = gK_SavedGame.Name;
				saveEntry.SaveTime = gK_SavedGame.ModificationDate;
				// Cloud records carry only a name and a modification date, so the entry is marked
				// CloudOny and UiSaveEntry leaves the scenario text blank for it.
				saveEntry.CloudStoreState = GameSaver.SaveEntry.CloudState.CloudOny;
				saveEntry.Time = $"{saveEntry.SaveTime.ToLongTimeString()} {saveEntry.SaveTime.ToShortDateString()}";
				cloudSaves.Add(saveEntry);
			}
			currentSaver.SortSaveEntries(cloudSaves);
			FillGuiList(cloudSpawnRoot, cloudSaves, entryPrefabCloudIOS, cloudGuiSaves);
			StartCoroutine(ScrollUpCloud());
		}
	}

	private void OnSaveCloudFinish(GK_SaveResult res)
	{
		if (res.IsSucceeded)
		{
			RefreshSaves();
		}
		if (currentSaveEntry != null)
		{
			// Re-enables the button that CloudSaveConfirm disabled, whether the upload succeeded
			// or not.
			currentSaveEntry.SetCloudSaveButtonState(active: true);
			currentSaveEntry = null;
		}
	}

	private void OnDeleteCloudFinish(GK_SaveRemoveResult res)
	{
		if (res.IsSucceeded)
		{
			RefreshSaves();
		}
	}

	public override void CloudSave(UiSaveEntry entry)
	{
		currentSaveEntry = entry;
		// If a cloud save with the same name exists, the user must confirm an overwrite first;
		// CloudSaveConfirm then reads the entry back from currentSaveEntry.
		GameSaver.SaveEntry saveEntry = cloudSaves.Find((GameSaver.SaveEntry saveFile) => saveFile.FileName == entry.CurrentSave.FileName);
		if (saveEntry != null)
		{
			string value = LanguageManager.Instance.GetValue(overrideFileKey);
			string value2 = LanguageManager.Instance.GetValue(overrideFileWarinigKey);
			UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(CloudSaveConfirm, null, value, value2, UiPopupSetupManager.PopupType.saveOverwrite);
		}
		else
		{
			CloudSaveConfirm();
		}
	}

	public void CloudSaveConfirm()
	{
		if (!onIOS || !(currentSaveEntry != null))
		{
			return;
		}
		UiSaveEntry uiSaveEntry = currentSaveEntry;
		GameSaver saver = GlobalManager.Instance.saver;
		string savePath = saver.GetSavePath(uiSaveEntry.CurrentSave.FileName);
		if (!File.Exists(savePath))
		{
			return;
		}
		try
		{
			using (FileStream fileStream = File.Open(savePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				if (fileStream != null)
				{
					byte[] array = new byte[fileStream.Length];
					int i;
					int num;
					// Reads until the whole length is filled or Read returns 0, since one Read may
					// return fewer bytes; for example, with 10 bytes where the first read gives 6,
					// num becomes 4 and the next read starts at offset 6.
					for (num = (int)fileStream.Length; num != 0; num -= i)
					{
						i = fileStream.Read(array, array.Length - num, num);
						if (i == 0)
						{
							break;
						}
					}
					if (array != null)
					{
						Singleton<ISN_GameSaves>.Instance.SaveGame(array, uiSaveEntry.CurrentSave.FileName);
					}
					fileStream.Close();
					array = null;
					// The button stays disabled until OnSaveCloudFinish handles the plugin's save
					// result.
					uiSaveEntry.SetCloudSaveButtonState(active: false);
				}
			}
		}
		catch (IOException ex)
		{
			UnityEngine.Debug.Log(ex.ToString());
		}
	}

	public override void CloudDelete(UiSaveEntry entry)
	{
		if (onIOS)
		{
			Singleton<ISN_GameSaves>.Instance.DeleteSavedGame(entry.CurrentSave.FileName);
		}
	}

	public override void CloudLoad(UiSaveEntry entry)
	{
		if (!onIOS)
		{
			return;
		}
		currentLoadEntry = entry;
		GameSaver saver = GlobalManager.Instance.saver;
		string fName = entry.CurrentSave.FileName;
		string savePath = saver.GetSavePath(fName);
		GK_SavedGame cloudSaveByName = GetCloudSaveByName(fName);
		// A name that is not in the last fetched cloud list cannot be downloaded, so the method
		// stops before any popup.
		if (cloudSaveByName == null)
		{
			return;
		}
		cloudSaveToDownload = fName;
		// A local file with the same name would be replaced, so the user is asked first; otherwise
		// the download starts at once.
		if (File.Exists(savePath))
		{
			string value = LanguageManager.Instance.GetValue(overrideFileKey);
			string value2 = LanguageManager.Instance.GetValue(overrideFileWarinigKey);
			UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(CloudLoadConfirm, null, value, value2, UiPopupSetupManager.PopupType.saveOverwrite);
		}
		else
		{
			CloudLoadConfirm();
		}
	}

	private void CloudLoadConfirm()
	{
		GK_SavedGame cloudSaveByName = GetCloudSaveByName(cloudSaveToDownload);
		if (cloudSaveByName != null)
		{
			// The handler is attached to this particular record, and OnCloudSaveWasLoaded detaches
			// it after a successful load.
			cloudSaveByName.ActionDataLoaded += OnCloudSaveWasLoaded;
			cloudSaveByName.LoadData();
			if (currentLoadEntry != null)
			{
				currentLoadEntry.SetCloudLoadButtonState(active: false);
			}
		}
	}

	private void OnCloudSaveWasLoaded(GK_SaveDataLoaded loaded)
	{
		if (loaded.IsSucceeded)
		{
			GK_SavedGame savedGame = loaded.SavedGame;
			byte[] data = savedGame.Data;
			string name = savedGame.Name;
			string savePath = GlobalManager.Instance.saver.GetSavePath(name);
			try
			{
				// File.Create truncates an existing file, so the downloaded bytes replace the
				// local save completely.
				using (FileStream fileStream = File.Create(savePath))
				{
					fileStream.Write(data, 0, data.Length);
					fileStream.Close();
				}
			}
			catch (IOException ex)
			{
				UnityEngine.Debug.Log(ex.ToString());
			}
			savedGame.ActionDataLoaded -= OnCloudSaveWasLoaded;
			RefreshSaves();
		}
		if (currentLoadEntry != null)
		{
			// Re-enables the load button whether the download succeeded or not.
			currentLoadEntry.SetCloudLoadButtonState(active: true);
			currentLoadEntry = null;
		}
	}

	private GK_SavedGame GetCloudSaveByName(string fName)
	{
		return cloudGameSaves.Find((GK_SavedGame csave) => csave.Name == fName);
	}

	public void ShitchSaveCloudLocalView()
	{
		if (currentView == ListViews.Local)
		{
			SetAsCloudSaves();
		}
		else
		{
			SetAsLocalSaves();
		}
	}

	private void SetAsLocalSaves()
	{
		currentView = ListViews.Local;
		// The label names the view the button switches to, so the local view shows the cloud key
		// and the cloud view shows the local key.
		cloudLocalShitchButtonLabel.text = LanguageManager.Instance.GetValue(cloudSwitchKey);
		localShitchRoot.SetActive(value: true);
		cloudShitchRoot.SetActive(value: false);
		newFileWindowElement.gameObject.SetActive(inSaveMode);
		RefreshSaves();
	}

	private void SetAsCloudSaves()
	{
		currentView = ListViews.Cloud;
		cloudLocalShitchButtonLabel.text = LanguageManager.Instance.GetValue(localSwitchKey);
		localShitchRoot.SetActive(value: false);
		cloudShitchRoot.SetActive(value: true);
		// New files can only be created in the local view; the cloud view always hides the
		// new-file field.
		newFileWindowElement.gameObject.SetActive(value: false);
		RefreshSaves();
	}

	protected IEnumerator ScrollUpCloud()
	{
		yield return new WaitForEndOfFrame();
		cloudScroll.value = 1f;
		yield return new WaitForEndOfFrame();
		cloudScroll.value = 1f;
	}

	private enum ListViews
	{
		Local,
		Cloud
	}
}
