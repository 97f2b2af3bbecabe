/*
 * Builds the first-run language picker. Start creates one flag entry under the list root for each
 * language in the manager's collection and gives each its array index. SelectLanguage hides the
 * window, shows the start menu if one was assigned, stores the chosen index and reloads the main
 * menu.
 */
using UnityEngine;

public class UiFirstRunLanguageSelect : UiBaseWindow {

		[SerializeField]
		private GameObject
				langListRoot;
	
		[SerializeField]
		private UiLanguageFlag
				flagPrefab;

		private System.Collections.Generic.List<UiLanguageFlag>
				flags = new System.Collections.Generic.List<UiLanguageFlag> ();

		public UiStartMenu StartMenu
		{
				get;
				set;
		}

		void Start ()
		{
				Language[] langArray = LanguageManager.Instance.LanguageCollection;
				for (int i = 0; i < langArray.Length; i++) {
						UiLanguageFlag currFlag = GameObject.Instantiate (flagPrefab) as UiLanguageFlag;
						currFlag.transform.SetParent (langListRoot.transform);
						currFlag.transform.localScale = Vector3.one;
						currFlag.Setup (langArray [i], this, i);
						flags.Add (currFlag);
				}			

		}

		public void SelectLanguage (int langIdx)
		{
				HideWindow ();
				if (StartMenu != null) {
						StartMenu.ShowMenu ();
				}
				LanguageManager.Instance.SetLanguageSetting (langIdx);
				LoadingManager.Instance.ReloadMainMenu ();
		}
}
