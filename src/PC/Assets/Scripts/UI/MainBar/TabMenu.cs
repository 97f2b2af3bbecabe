/*
 * Switches between tabs, each pairing a button with a scroll view. Awake wires every tab to this
 * menu, applies the scroll sensitivities and shows the first tab. A click on any tab button calls
 * SwitchTab, which activates that tab's scroll view and hides the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TabMenu : MonoBehaviour
{
	public UILabel tabName;
	TabCoutainer currTab;
	public float mouseWheelSensivity = 1f;
	public float dragScrollSensivity = 35;
	public List<TabCoutainer> tabs = new List<TabCoutainer>();
	
	#region -----------------------------[ Properties ]--------------------------
	public TabButton CurrTabButton
	{
		get { return currTab.button; }
	}
	#endregion

	#region ------------------------[ Unity Event Function ]-------------------------
	void Awake()
	{
		foreach (var item in tabs)
		{
			item.menu = this;
			item.Setup();
			item.scrollView.scrollWheelFactor = mouseWheelSensivity;
			item.scrollView.momentumAmount = dragScrollSensivity;
		}

		// Requires at least one tab, because the first one is shown at start.
		currTab = tabs[0];
		SwitchTab(currTab.button);
	}
	#endregion

	/// <summary>
	/// Only the matching tab's view is activated and reset to its start position. A button that
	/// matches no tab hides every view and leaves currTab unchanged.
	/// </summary>
	public void SwitchTab(TabButton button)
	{
		foreach (var item in tabs)
		{
			if (item.button == button)
			{
				currTab = item;
				item.button.Active = true;
				item.scrollView.gameObject.SetActive(true);
				item.scrollView.ResetPosition();
				tabName.text = item.tabName;
			}
			else
			{
				item.button.Active = false;
				item.scrollView.gameObject.SetActive(false);
			}
		}
	}


	[Serializable]
	public class TabCoutainer
	{
		public TabButton button;
		public UIScrollView scrollView;
		public string tabName;
		public string tabNameKey;

		[HideInInspector]
		public TabMenu menu;

		public void Setup()
		{
			// The handler captures this container's button, so each click switches to its own tab.
			button.GetComponent<UIButton>().onBntClick = (id) =>
			{
				menu.SwitchTab(button);
			};
			// A localized name replaces the inspector's tabName only when a key is set.
			if (tabNameKey != string.Empty)
			{
				tabName = LanguageManager.Instance.GetValue(tabNameKey);
			}
		}
	}
}
