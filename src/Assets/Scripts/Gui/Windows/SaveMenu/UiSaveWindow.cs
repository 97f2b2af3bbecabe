/*
 * Runs the shared save/load window: ShowSaveWindow sets the mode and the saver, then fills a
 * scrolling list of UiSaveEntry rows from the saver's entries. Rows are pooled by FillGuiList,
 * which creates rows only when more are needed and hides the spare ones. In save mode a name
 * field, cleaned of path and special characters as the user types, creates a new save, and an
 * existing name asks for an overwrite confirmation first. The cloud methods are empty virtual
 * hooks for UiCloudSaveWindow.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class UiSaveWindow : UiBaseWindow
{
	[SerializeField]
	protected Text title;

	[SerializeField]
	protected GameObject newFileWindowElement;

	[SerializeField]
	protected InputField newFileName;

	[SerializeField]
	protected UiSaveEntry entryPrefab;

	[SerializeField]
	protected GameObject entryRoot;

	[SerializeField]
	protected Scrollbar scroll;

	[SerializeField]
	protected string loadKey = "LOAD";

	[SerializeField]
	protected string saveKey = "SAVE";

	[SerializeField]
	protected string overrideFileKey = "OVERRIDE_FILE";

	[SerializeField]
	protected string overrideFileWarinigKey = "OVERRIDE_FILE_WARNING";

	protected GameSaver currentSaver;

	protected List<UiSaveEntry> entryList = new List<UiSaveEntry>();

	protected bool inSaveMode;

	/// <summary>
	/// Matches characters removed from typed file names; slashes and backslashes are stripped
	/// separately in TextFieldValueChanged.
	/// </summary>
	protected Regex pattern = new Regex("[~#%&*{}:<>?+|\0]");

	public virtual UiSaveEntry EntryPrefab => entryPrefab;

	public override void OnSpawn()
	{
		UnityUiRoot.Instance.SaveWindow = this;
	}

	public void CreateNewSave()
	{
		CreateNewSaveAction(false);
	}

	protected override void OnBeforeShowWindow()
	{
		if (inSaveMode && GlobalManager.Instance.Player != null)
		{
			string interialName = GlobalManager.Instance.Player.Country.interialName;
			Timer timer = GlobalManager.Instance.timer;
			string text = $"{timer.GetCurentDay()}_{timer.GetCurentMonth()}_{timer.GetCurentYear()}";
			// Prefills a name from the country and the in-game day, month and year, for example
			// country "X" on day 5, month 3, year 1936 gives "X_5_3_1936".
			newFileName.text = $"{interialName}_{text}";
		}
		StartCoroutine(ScrollUp());
	}

	protected IEnumerator ScrollUp()
	{
		// The scrollbar is set again after a second end of frame, so a layout pass over the
		// rebuilt list cannot leave it somewhere else.
		yield return new WaitForEndOfFrame();
		scroll.value = 1f;
		yield return new WaitForEndOfFrame();
		scroll.value = 1f;
	}

	private void CreateNewSaveAction(bool overrideFile)
	{
		// An existing name opens the overwrite popup, whose confirm calls back into this method
		// with overrideFile true.
		if (!overrideFile && currentSaver.IsSaveExist(newFileName.text))
		{
			OverrideConfirmPopupp();
			return;
		}
		GameSaver.SaveEntry newSave = currentSaver.CreateNewSaveFile(newFileName.text);
		if (newSave != null)
		{
			LoadingManager.Instance.StarAutoSave(newSave, OnEnd);
		}
	}

	private void OnEnd(GameSaver.SaveEntry saveEntry)
	{
		newFileName.text = string.Empty;
		currentSaver.RefreshSaves();
		// The saver's list is refreshed before the finished entry is filled and the GUI list
		// rebuilt, and then the window closes.
		saveEntry.FillWithCurrent();
		RefreshSaves();
		HideWindow();
	}

	protected void OverrideConfirmPopupp()
	{
		string value = LanguageManager.Instance.GetValue(overrideFileKey);
		string value2 = LanguageManager.Instance.GetValue(overrideFileWarinigKey);
		UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(ConfirmSaveOverride, DeclineSaveOverride, value, value2, UiPopupSetupManager.PopupType.saveOverwrite);
	}

	private void ConfirmSaveOverride()
	{
		CreateNewSaveAction(true);
	}

	private void DeclineSaveOverride()
	{
		newFileName.text = string.Empty;
	}

	protected override void OnBeforeHideWindow()
	{
		if ((bool)UnityUiRoot.Instance.BackgroundBlend)
		{
			UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
		}
	}

	public void TextFieldValueChanged(string currValue)
	{
		// For example "a/b\c:d" becomes "abcd"; the result is written back into the field.
		currValue = currValue.Replace("/", string.Empty);
		currValue = currValue.Replace("\\", string.Empty);
		currValue = pattern.Replace(currValue, string.Empty);
		newFileName.text = currValue;
	}

	public void ShowLoadWindow()
	{
		ShowSaveWindow(saveMode: false);
	}

	public void ShowSaveWindow()
	{
		ShowSaveWindow(saveMode: true);
	}

	protected void ShowSaveWindow(bool saveMode)
	{
		if ((bool)UnityUiRoot.Instance.BackgroundBlend)
		{
			UnityUiRoot.Instance.BackgroundBlend.ShowStacked();
		}
		// The saver must be set before RefreshSaves, which reads currentSaver.
		currentSaver = GlobalManager.Instance.saver;
		inSaveMode = saveMode;
		newFileWindowElement.gameObject.SetActive(inSaveMode);
		if (inSaveMode)
		{
			title.text = LanguageManager.Instance.GetValue(saveKey);
		}
		else
		{
			title.text = LanguageManager.Instance.GetValue(loadKey);
		}
		RefreshSaves();
		Show();
	}

	public virtual void RefreshSaves()
	{
		currentSaver.RefreshSaves();
		FillGuiList(entryRoot, currentSaver.Entries, EntryPrefab, entryList);
		StartCoroutine(ScrollUp());
	}

	protected void FillGuiList(GameObject root, List<GameSaver.SaveEntry> saves, UiSaveEntry prefab, List<UiSaveEntry> guiList)
	{
		// Rows are only added, never destroyed: with 5 saves and 3 rows, 2 rows are created; with
		// 2 saves and 3 rows, the third row is hidden.
		int num = saves.Count - guiList.Count;
		if (num > 0)
		{
			for (int i = 0; i < num; i++)
			{
				AddEntry(root, prefab, guiList);
			}
		}
		for (int j = 0; j < guiList.Count; j++)
		{
			UiSaveEntry uiSaveEntry = guiList[j];
			if (j < saves.Count)
			{
				uiSaveEntry.gameObject.SetActive(value: true);
				uiSaveEntry.ShowSaveEntry(saves[j], inSaveMode);
			}
			else
			{
				uiSaveEntry.gameObject.SetActive(value: false);
			}
		}
	}

	private void AddEntry(GameObject root, UiSaveEntry prefab, List<UiSaveEntry> guiList)
	{
		UiSaveEntry uiSaveEntry = Object.Instantiate(prefab);
		uiSaveEntry.transform.SetParent(root.transform);
		// The scale is reset to one after parenting, so the root's scale does not shrink or
		// enlarge the new row.
		uiSaveEntry.transform.localScale = Vector3.one;
		uiSaveEntry.ParentWindow = this;
		guiList.Add(uiSaveEntry);
	}

	public virtual void CloudSave(UiSaveEntry entry)
	{
	}

	public virtual void CloudLoad(UiSaveEntry entry)
	{
	}

	public virtual void CloudDelete(UiSaveEntry entry)
	{
	}
}
