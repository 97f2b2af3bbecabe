/*
 * A list entry that shows one language's flag sprite and name key. Setup stores the language, its
 * index and the owning selection window, and a click sends that index back to the window's
 * SelectLanguage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiLanguageFlag : UiBasicView
{
		[SerializeField]
		private Image
				langFlag;
	
		[SerializeField]
		private Text
				langText;

		private Language
				currLanguage;

		private int
				currLanguageIdx;

		private UiFirstRunLanguageSelect
				parentWindow;





	
		public void Setup (Language lang, UiFirstRunLanguageSelect parent, int idx)
		{
				currLanguage = lang;
				currLanguageIdx = idx;
				langFlag.sprite = lang.LanguageFlag;
				langText.text = lang.LanguageNameKey;
		
				parentWindow = parent;
		}

		public void ClickChooseLanguage ()
		{
				if (parentWindow != null) {
						parentWindow.SelectLanguage (currLanguageIdx);
				}
		}


}
