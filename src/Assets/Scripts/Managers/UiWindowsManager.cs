/*
 * Queues game windows and popups and shows them one at a time from Update, pausing the game timer
 * and disabling the time-control buttons for entries that ask for it, then restoring both on
 * close. Windows and popups live in linked lists whose Last node is the next one dequeued, so
 * AddFirst sends an entry to the back of the line and AddLast makes it next. AddWindowToShow
 * places a window by its own type and the visible window's type. DequeueWindow and DequeuePopup
 * show the entry and hand over OnWindowClose or OnPopupClose as the close callback, which clear
 * the current slot so Update can dequeue the next entry. Update also handles the Space, Escape and
 * F1 shortcuts every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class manage showing windows to player.
/// It will track the time when window should be shown and decide if is right time to do it, or should wait for other
/// window to be closed befor do it.
/// </summary>
public class UiWindowsManager : MonoBehaviour
{
	/// <summary>
	/// Only a window shown through DequeueWindow is tracked here; windows shown as second windows
	/// never set it.
	/// </summary>
	private UiBaseWindow currentVisibleWindow = null;
	private PopupDescription currentVisiblePopup = null;

	/// <summary>
	/// DequeueWindow takes the Last node, so AddLast queues a window to show next and AddFirst
	/// queues it behind everything already waiting.
	/// </summary>
	private LinkedList<UiBaseWindow> windowsToShow = new LinkedList<UiBaseWindow>();
	/// <summary>
	/// In this class popups are added only with AddFirst and taken from Last, which makes this a
	/// first-in, first-out queue.
	/// </summary>
	private LinkedList<PopupDescription> popupToShow = new LinkedList<PopupDescription>();
	private UnityUiRoot uiRoot = null;

	/// <summary>
	/// While true, AddWindowToShow drops every incoming window; DequeueWindow sets it from the
	/// shown window's DontQueueOtherWindowWhenVisible and OnWindowClose clears it.
	/// </summary>
	private bool blockWindowsQueqing = false;

	[SerializeField]
	private float scrollSensivity = 1f;

	// ----------------------------------------------------------------
	public bool BlockWindowsQueqing
	{
		set { blockWindowsQueqing = value; }
		get { return blockWindowsQueqing; }
	}
	// ----------------------------------------------------------------
	public float ScrollSensivity { get { return scrollSensivity; } }

	// ----------------------------------------------------------------
	private UiPopup PopupWindow { get { return UnityUiRoot.Instance.PopupWindow; } }

	// ----------------------------------------------------------------
	public UiBaseWindow CurrentVisibleWindow
	{
		get { return currentVisibleWindow; }
		private set { currentVisibleWindow = value; }
	}

	// ----------------------------------------------------------------
	public PopupDescription CurrentVisiblePopup
	{
		get { return currentVisiblePopup; }
		private set { currentVisiblePopup = value; }
	}

	// ----------------------------------------------------------------
	//check if any window is visible
	public bool WindowIsVisible
	{
		get { return CurrentVisibleWindow != null; }
	}

	// ----------------------------------------------------------------
	//check if any popup is visible
	public bool PopupIsVisible
	{
		get { return CurrentVisiblePopup != null; }
	}

	// ----------------------------------------------------------------
	public bool PopupsArentQuered
	{
		// True only when no popup is on screen and none is waiting.
		get { return !PopupIsVisible && popupToShow.Count == 0; }
	}

	// ----------------------------------------------------------------
	public bool EventWindowIsVisible
	{
		get
		{
			if (CurrentVisibleWindow != null && CurrentVisibleWindow.WindowType == UiBaseWindow.WindowsType.ImportantMainWindow)
				return true;
			else
				return false;
		}
	}

	// ----------------------------------------------------------------
	public bool AlowProvinceSelect()
	{
		bool result = true;
		UiPeaceNegotiationWindow peaceWindow = UnityUiRoot.Instance.PeaceNegotiationWindow;
		UiPeaceNegotiationProvinceMenu provinceMenu = UnityUiRoot.Instance.PeaceNegotiationProvinceMenu;

		bool provinceSelectAlowed = peaceWindow != null && provinceMenu != null &&
			CurrentVisibleWindow == peaceWindow && provinceMenu.IsWindowVisible;

		// Because result is fixed at true, this returns true when no tracked window is visible, or
		// when the peace negotiation window is the visible one and its province menu is open.
		return CurrentVisibleWindow == null || provinceSelectAlowed == result;
	}

	// ----------------------------------------------------------------
	//Add window to show list and hide last visible window
	public void AddWindowToShow(UiBaseWindow window)
	{
		// Blocaded
		if (blockWindowsQueqing)
			return;

		// Windows allowed as second windows are shown at once on top of the current one, bypassing
		// both the queue and CurrentVisibleWindow.
		if (CurrentVisibleWindow != null && window.AlowToShowAsSecondWindow)
		{
			window.ShowWindow();
			return;
		}

		// With nothing visible, or for an info popup, the window goes to the back of the queue.
		if (CurrentVisibleWindow == null || window.WindowType == UiBaseWindow.WindowsType.InfoPopup)
		{
			windowsToShow.AddFirst(window);
		}
		else if (CurrentVisibleWindow.WindowType == UiBaseWindow.WindowsType.ImportantMainWindow)
		{
			// Over an important main window, ordinary windows wait at the back, while another
			// important window is queued to show next.
			if (window.WindowType != UiBaseWindow.WindowsType.ImportantMainWindow)
			{
				windowsToShow.AddFirst(window);
			}
			else
			{
				windowsToShow.AddLast(window);
			}
		}
		else
		{
			// Over an ordinary window, an incoming important window puts the current window back
			// in the queue, then the current window is hidden and the new one is placed at Last,
			// ahead of it. Example: current A, incoming important B leaves the list ending A, B,
			// so B shows first and A returns after it. An incoming non-important window replaces
			// the current one without re-queuing it.
			if (window.WindowType == UiBaseWindow.WindowsType.ImportantMainWindow)
				windowsToShow.AddLast(CurrentVisibleWindow);

			CurrentVisibleWindow.HideWindow();
			windowsToShow.AddLast(window);
		}
	}

	// ----------------------------------------------------------------
	public void CloseAllWindows()
	{
		// Hides only windows still waiting in the queue; the currently visible window is not
		// touched.
		while (windowsToShow.Count > 0)
		{
			var window = windowsToShow.First.Value;
			windowsToShow.RemoveFirst();

			if(window != null)
				window.HideWindow();
		}
	}

	// ----------------------------------------------------------------
	public void AddPopupToShow(PopupDescription popup)
	{
		popupToShow.AddFirst(popup);
	}

	// ----------------------------------------------------------------
	public void CloseCurrentWindow(UiBaseWindow window)
	{
		// Ignored unless the given window is the tracked one, so closing an untracked window does
		// not free the slot.
		if (CurrentVisibleWindow == window)
		{
			OnWindowClose();
		}
	}

	// ----------------------------------------------------------------
	public bool IsWindowNextToShow(UiBaseWindow baseWindow)
	{
		// Compares with Last because that is the node DequeueWindow takes next.
		return baseWindow != null && windowsToShow.Count > 0 && windowsToShow.Last.Value == baseWindow;
	}

	// ----------------------------------------------------------------
	private void OnWindowClose()
	{
		if (CurrentVisibleWindow != null)
		{
			// ShouldUnpauseGame is read before the slot is cleared; the time-control buttons are
			// re-enabled whenever a tracked window closes.
			if (CurrentVisibleWindow.ShouldUnpauseGame)
				GlobalManager.Instance.timer.Unpause();

			// Unpause controll buttons
			if (UiTimeControlView.Instance != null)
				UiTimeControlView.Instance.SetButtonsActive(true);
		}

		// Windows that pause the game on show get their background blend closed here.
		if (CurrentVisibleWindow != null && CurrentVisibleWindow.PauseGameOnShow && uiRoot != null && uiRoot.BackgroundBlend != null)
		{
			uiRoot.BackgroundBlend.CloseStacked();
		}

		CurrentVisibleWindow = null;
		// Reopens the queue to windows that a DontQueueOtherWindowWhenVisible window was blocking.
		blockWindowsQueqing = false;
	}

	// ----------------------------------------------------------------
	private void OnPopupClose()
	{
		if (CurrentVisiblePopup != null)
		{
			// Resumes the timer only if this popup paused a running game; see ShouldUnpauseGame.
			if (CurrentVisiblePopup.ShouldUnpauseGame)
				GlobalManager.Instance.timer.Unpause();

			// Unpause controll buttons
			if (UiTimeControlView.Instance != null)
				UiTimeControlView.Instance.SetButtonsActive(true);
		}
		// Closes the stacked background blend that DequeuePopup opened for a pausing popup.
		if (CurrentVisiblePopup.ShouldPause && uiRoot != null && uiRoot.BackgroundBlend != null)
		{
			uiRoot.BackgroundBlend.CloseStacked();
		}

		CurrentVisiblePopup = null;
	}

	// ----------------------------------------------------------------
	private void Awake()
	{
		// Cached once here; methods that use this field check it for null, while others read
		// UnityUiRoot.Instance directly.
		uiRoot = UnityUiRoot.Instance;
	}

	// ----------------------------------------------------------------
	private void Update()
	{
		// Check if event window should be closed
		if (windowsToShow.Count > 0
			&& windowsToShow.First.Value == UnityUiRoot.Instance.TaskCompletPopup
			&& CurrentVisibleWindow != null
			&& CurrentVisibleWindow == UnityUiRoot.Instance.RunningTheatreWindow)
		{
			// When the task-complete popup sits at the back of the queue while the running theatre
			// window is shown, the theatre window is hidden, the queue's next entry is shown, and
			// the theatre window is queued again through AddWindowToShow. The early return skips
			// the normal dequeue and popup step for this frame, so the shortcuts are handled here
			// as well.
			var windowToHide = CurrentVisibleWindow;
			CurrentVisibleWindow.HideWindow();
			DequeueWindow();
			AddWindowToShow(windowToHide);

			HandleChangeTimeShortcut();
			HandleCloseWindowShortcut();
			HandleMenuShortcut();
			return;
		}

		// take first order for window show if none is shown currently
		if (CurrentVisibleWindow == null && windowsToShow.Count > 0)
			DequeueWindow();

		// The popup queue is left alone while the cached root is null.
		if (uiRoot != null)
		{
			// Popups wait while the event window is the tracked visible window.
			bool eventWindowNotActive = uiRoot.EventWindow == null || CurrentVisibleWindow != uiRoot.EventWindow;
			// if no popup is visible show next one from the list.
			if (CurrentVisiblePopup == null && popupToShow.Count > 0 && eventWindowNotActive)
				DequeuePopup();
		}

		HandleChangeTimeShortcut();
		HandleCloseWindowShortcut();
		HandleMenuShortcut();
	}

	private void HandleChangeTimeShortcut()
	{
		// Space toggles pause only while the time-control view exists, its pause button is enabled
		// and CanChangeTimeByShortcut allows it.
		if (Input.GetKeyDown(KeyCode.Space))
		{
			var timeControlView = UiTimeControlView.Instance;

			if (timeControlView == null || !timeControlView.PauseButton.CurrentButton.enabled || !CanChangeTimeByShortcut())
				return;
			var timer = GlobalManager.Instance.timer;
			if (timer.IsPaused)
				timer.Unpause();
			else
				timer.Pause();
		}
	}

	private bool CanChangeTimeByShortcut()
	{
		var uiRoot = UnityUiRoot.Instance;

		// Any of these windows being visible blocks the Space shortcut.
		if (uiRoot.ProjectsWindow.IsWindowVisible || uiRoot.PauseMenu.IsWindowVisible ||
			uiRoot.SaveWindow.IsWindowVisible || uiRoot.BackgroundBlend.IsWindowVisible)
		{
			return false;
		}

		return true;
	}

	// ----------------------------------------------------------------
	// close current window by ESC
	private void HandleCloseWindowShortcut()
	{
		// Uses key-up, unlike the key-down Space and F1 shortcuts.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (this.PopupWindow.IsWindowVisible)
			{
				// A visible popup takes the Escape press: a plain popup is confirmed as if OK were
				// clicked, a yes/no popup is left for the player to answer, and no window is
				// hidden in either case.
				if (!this.PopupWindow.IsYesNoType)
					this.PopupWindow.ClickOk();

				return;
			}

			// Only windows flagged CanBeHiddenByShortcut close on Escape.
			if (CurrentVisibleWindow != null && CurrentVisibleWindow.CanBeHiddenByShortcut)
			{
				CurrentVisibleWindow.HideWindow();
			}
		}
	}
	// ----------------------------------------------------------------
	void HandleMenuShortcut()
	{
		if (Input.GetKeyDown(KeyCode.F1))
		{
			var menu = UnityUiRoot.Instance.PauseMenu;
			if (menu == null)
				return;

			var uiRoot = UnityUiRoot.Instance;
			// F1 hides the pause menu unless the options window is open over it, and opens it only
			// when no event, popup or create-theatre window is visible.
			if (menu.IsWindowVisible)
			{
				if (!uiRoot.OptionsWindow.IsWindowVisible)
					menu.HideWindow();
			}
			else
			{
				if (uiRoot.EventWindow.IsWindowVisible || uiRoot.PopupWindow.IsWindowVisible || uiRoot.CreateTheatreWindow.IsWindowVisible)
				{
					return;
				}
				else
				{
					menu.Show();
					return;
				}
			}
		}
	}

	// ----------------------------------------------------------------
	// dequeue last window from list, and show it
	private void DequeueWindow()
	{
		// Last is removed afterwards even when it holds null, so a null entry is discarded without
		// being shown.
		UiBaseWindow windowToShow = windowsToShow.Last.Value;

		if (windowToShow != null)
		{
			//show window
			windowToShow.ShowWindow(OnWindowClose);
			// OnWindowClose, handed to the window above as its callback, is what clears this slot
			// again.
			CurrentVisibleWindow = windowToShow;
			blockWindowsQueqing = windowToShow.DontQueueOtherWindowWhenVisible;

			Timer timer = GlobalManager.Instance.timer;
			// Info popups never pause the game, even with PauseGameOnShow set.
			if (windowToShow.WindowType != UiBaseWindow.WindowsType.InfoPopup && windowToShow.PauseGameOnShow)
			{
				timer.Pause();

				if (UiTimeControlView.Instance != null)
					UiTimeControlView.Instance.SetButtonsActive(false);

				if (uiRoot != null && uiRoot.BackgroundBlend != null)
				{
					uiRoot.BackgroundBlend.Show(windowToShow);
				}
			}
		}

		windowsToShow.RemoveLast();
	}

	// ----------------------------------------------------------------
	//dequeue the last element and show new popup window
	private void DequeuePopup()
	{
		var popup = popupToShow.Last.Value;

		if (popup != null)
		{

			UiPopup window = PopupWindow;

			// Records the timer state before this popup may pause it, so ShouldUnpauseGame later
			// resumes only a game that was running.
			popup.GameWasPaused = GlobalManager.Instance.timer.IsPaused;

			window.SetupWindow(popup, OnPopupClose);

			CurrentVisiblePopup = popup;

			Timer timer = GlobalManager.Instance.timer;
			if (popup.ShouldPause)
			{
				timer.Pause();

				if (UiTimeControlView.Instance != null)
					UiTimeControlView.Instance.SetButtonsActive(false);

				if (uiRoot != null && uiRoot.BackgroundBlend != null)
				{
					uiRoot.BackgroundBlend.ShowStacked();
				}
			}
		}

		// As in DequeueWindow, Last is removed even when it holds null.
		popupToShow.RemoveLast();
	}

	/// <summary>
	/// Data for one popup: texts, icon, callbacks for the OK and No answers, pause flags, and
	/// optional project, effects, target player and sound.
	/// </summary>
	public class PopupDescription
	{
		// -------------------------------------------------
		public PopupDescription(string popupTitle, string popupText, Action popupActionOk, Action popupActionNo, bool yesNoType, bool popupPause, Sprite popupIcon, UiPopupSetupManager.PopupType type, Project projectId = null, string otherText = null, List<EffectValue> effects = null, GlobalPlayer player = null, string soundName = null)
		{
			Title = popupTitle;
			Text = popupText;
			Icon = popupIcon;
			ShouldPause = popupPause;

			ActionAtPopupOk = popupActionOk;
			ActionAtPopupNo = popupActionNo;

			IsYesNoPopupType = yesNoType;
			ProjectID = projectId;

			OtherButtonText = otherText;
			Effects = effects;

			TargetPlayer = player;

			SoundName = soundName;

			// should have icon
			if (type != UiPopupSetupManager.PopupType.empty)
			{
				// A popup type other than empty can supply a default icon from its setting, used
				// only when the setting has an icon and none was passed in.
				UiPopupSetupManager.PopupSetting setting = UiPopupSetupManager.Instance.GetPopupSetting(type);

				if (setting != null && setting.HaveIcon && (Icon == null))
					Icon = setting.icon;
			}
		}

		// -------------------------------------------------
		public bool GameWasPaused { get; set; }

		public string Title { get; private set; }
		public string Text { get; private set; }
		public Sprite Icon { get; private set; }
		public bool ShouldPause { get; private set; }
		/// <summary>
		/// GameWasPaused is set by DequeuePopup just before showing. Example: a pausing popup shown
		/// while the game runs has GameWasPaused false, so this is true and closing it resumes the
		/// game; if the player had already paused, it is false and the game stays paused.
		/// </summary>
		public bool ShouldUnpauseGame
		{
			get
			{
				if (!ShouldPause)
					return false;

				return !GameWasPaused;
			}
		}

		public Action ActionAtPopupOk { get; set; }
		public Action ActionAtPopupNo { get; set; }

		public bool IsYesNoPopupType { get; private set; }
		public Project ProjectID { get; private set; }

		public string OtherButtonText { get; private set; }

		public List<EffectValue> Effects { get; private set; }
		public GlobalPlayer TargetPlayer { get; private set; }
		public string SoundName { get; private set; }
		public string EffectNoEffect { get; set; }
	}
}
