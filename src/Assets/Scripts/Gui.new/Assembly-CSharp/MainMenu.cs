/*
 * Central hub of the in-game GUI, published through a static accessor in Awake and holding
 * references to many windows, which spawned elements can fill in from their OnSpawn callbacks.
 * OnStart creates the stage-two prefabs at anchored screen places and subscribes to province
 * selection, which drives the circular menus. Windows and info popups wait in two linked lists
 * ordered by importance level. Dequeuing shows the head and pauses the timer on request, and the
 * close callbacks unpause or re-enable the time controls. It also colours requirement labels by
 * whether a player can meet a cost.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour {
	/// <summary>
	/// Values index placesOnScreen in SpawnGuiPrefabOnPosition, so that array must list the nine
	/// places in this order, starting at UpperLeft = 0.
	/// </summary>
	public enum ScreenAnchor
	{
		UpperLeft = 0,
		UpperCentre,
		UpperRight,
		MiddleLeft,
		Centre,
		MiddleRight,
		LowerLeft,
		LowerCentre,
		LowerRight
	}


	/// <summary>
	/// Pairs an anchor with the widget that spawned prefabs become children of; lookup uses only
	/// the array position, not this anchor field.
	/// </summary>
	[System.Serializable]
	public class PlaceOnScreen
	{
		public ScreenAnchor anchor;
		public UIWidget place;
	}

	public Transform worldRoot;
	public UIRoot nguiRoot;
	public Camera guicameraGame;



	private SideMenu sideMenu;

	private CircularMenu circularMenu;
	private UiChooseCountryMenu choseCountryMenu;
	private ProjectPopupWindow programPopup;
	private UiBlockJoinWindow blockWindowJoin;
	private VoitingResutWindow votingResultWindow;
	private MilitaryUnitWindow militaryUnitWindow;
	private MilitaryUnitBuyWindow militaryUnitBuyWindow;
	private DeclarateWarWindow declarateWarWindow;
	private PeaceNegotiationView peaceNegotiation;
	private PayDebtWindow payDebtWindow;
	private StatisticsWindow statisticsWindow;
	private EventWindow eventWindow;
	private TaskWindow taskWindow;
	private UiBlockIntegrationWindow blockIntegrationWindow;
	private PopupWindow okPopup;
	private PopupWindow yesNoPopup;
	private ModificatorSimulationWindow modificatorSimulationWindow;
	private MakeCoreProvinceMode makeCoreProvince;

	public PlayerSelector playerSelector;

	private TooltipsWidget toolTips;

	private CreateTheatryView createTheatreNewWindow;
	private RunningTheatreView runningTheatreNewWindow;
	private AvailableOperationsView availableOperationsView;
	private UnitedNationsWindow unitedNationsWindow;

	private RequiredProgramPopup requiredProgramWindow;
	private ProvinceLiberationView provinceLiberation;
	private StockExchangePlayerSelectionView stockExchangePlayerSelectionView;
	private StockExchangeWindow stockExchangeWindow;

	/// <summary>
	/// Set in Awake, so Instance is null before any MainMenu wakes, and the last one to wake
	/// replaces the earlier one.
	/// </summary>
	private static MainMenu instance;



	public SideMenu SideMenu {
		get {
			return sideMenu;
		}
		set {
			sideMenu = value;
		}
	}
	public CircularMenu CircularMenu {
		get {
			return circularMenu;
		}

		set {
			circularMenu = value;
		}
	}

	/// <summary>
	/// Separate circular menu, shown instead of CircularMenu when the selected player is the local
	/// player.
	/// </summary>
	public CircularMenu HumanPlayercircularMenu {
		get;
		set;
	}

	public ContexViewMenu ContexMenu {
		get {
			return contexMenu;
		}

		set {
			contexMenu = value;
		}
	}

	public UIContextViewMenu ContextMenu {
		get;
		set;
	}

	public UiChooseCountryMenu ChoseCountryMenu {
		get {
			return choseCountryMenu;
		}

		set {
			choseCountryMenu = value;
		}
	}

	public ProjectPopupWindow ProgramPopup {
		get {
			return programPopup;
		}

		set {
			programPopup = value;
		}
	}

	public UiBlockJoinWindow BlockWindowJoin {
		get {
			return blockWindowJoin;
		}

		set {
			blockWindowJoin = value;
		}
	}

	public VoitingResutWindow VotingResultWindow {
		get {
			return votingResultWindow;
		}

		set {
			votingResultWindow = value;
		}
	}

	public MilitaryUnitWindow MilitaryUnitWindow {
		get {
			return militaryUnitWindow;
		}

		set {
			militaryUnitWindow = value;
		}
	}

	public MilitaryUnitBuyWindow MilitaryUnitBuyWindow {
		get {
			return militaryUnitBuyWindow;
		}

		set {
			militaryUnitBuyWindow = value;
		}
	}

	public DeclarateWarWindow DeclarateWarWindow {
		get {
			return declarateWarWindow;
		}

		set {
			declarateWarWindow = value;
		}
	}

	public PeaceNegotiationView PeaceNegotiation {
		get {
			return peaceNegotiation;
		}

		set {
			peaceNegotiation = value;
		}
	}

	public PayDebtWindow PayDebtWindow {
		get {
			return payDebtWindow;
		}

		set {
			payDebtWindow = value;
		}
	}

	public StatisticsWindow StatisticsWindow {
		get {
			return statisticsWindow;
		}

		set {
			statisticsWindow = value;
		}
	}

	public EventWindow EventWindow {
		get {
			return eventWindow;
		}

		set {
			eventWindow = value;
		}
	}

	public TaskWindow TaskWindow {
		get {
			return taskWindow;
		}

		set {
			taskWindow = value;
		}
	}

	public TutorialWindow Tutorials {
		get;
		set;
	}

	public UiBlockIntegrationWindow BlockIntegrationWindow {
		get {
			return blockIntegrationWindow;
		}

		set {
			blockIntegrationWindow = value;
		}
	}

	public PopupWindow OkPopup {
		get {
			return okPopup;
		}

		set {
			okPopup = value;
		}
	}

	public PopupWindow YesNoPopup {
		get {
			return yesNoPopup;
		}

		set {
			yesNoPopup = value;
		}
	}

	public ModificatorSimulationWindow ModificatorSimulationWindow {
		get {
			return modificatorSimulationWindow;
		}

		set {
			modificatorSimulationWindow = value;
		}
	}

	public TooltipsWidget ToolTips {
		get {
			return toolTips;
		}

		set {
			toolTips = value;
		}
	}

	public CreateTheatryView CreateTheatreNewWindow {
		get {
			return createTheatreNewWindow;
		}

		set {
			createTheatreNewWindow = value;
		}
	}

	public RunningTheatreView RunningTheatreNewWindow {
		get {
			return runningTheatreNewWindow;
		}

		set {
			runningTheatreNewWindow = value;
		}
	}

	public AvailableOperationsView AvailableOperationsView {
		get {
			return availableOperationsView;
		}

		set {
			availableOperationsView = value;
		}
	}

	public UnitedNationsWindow UnitedNationsWindow {
		get {
			return unitedNationsWindow;
		}

		set {
			unitedNationsWindow = value;
		}
	}

	/// <summary>
	/// Window currently shown from windowsToShow; null means none, which is also what
	/// AlowProvinceSelect checks.
	/// </summary>
	public PopupWidget VisibleWindow {
		get {
			return visibleWindow;
		}
		private set {
			visibleWindow = value;
		}
	}

	public PopupWidget VisiblePopup {
		get {
			return visiblePopup;
		}
		private set {
			visiblePopup = value;
		}
	}

	public static MainMenu Instance {
		get {
			return instance;
		}
	}

	public RequiredProgramPopup RequiredProgramWindow {
		get {
			return requiredProgramWindow;
		}
		set {
			requiredProgramWindow = value;
		}
	}

	public ProvinceLiberationView ProvinceLiberation {
		get {
			return provinceLiberation;
		}

		set {
			provinceLiberation = value;
		}
	}

	public StockExchangePlayerSelectionView StockExchangePlayerSelectionView {
		get {
			return stockExchangePlayerSelectionView;
		}

		set {
			stockExchangePlayerSelectionView = value;
		}
	}

	public StockExchangeWindow StockExchangeWindow {
		get {
			return stockExchangeWindow;
		}

		set {
			stockExchangeWindow = value;
		}
	}

	public MakeCoreProvinceMode MakeCoreProvince {
		get {
			return makeCoreProvince;
		}

		set {
			makeCoreProvince = value;
		}
	}

	public UiNuclearWindow NuclearWindow {
		get;
		set;
	}

	public UiFundingWindow FundingWindow {
		get;
		set;
	}

	private ContexViewMenu contexMenu;

	public BaseGuiSpawnElement[] elementToSpawn;

	/// <summary>
	/// Prefabs created by OnStart; null entries are skipped.
	/// </summary>
	public List<BaseGuiSpawnElement> stageTwoToSpawn = new List<BaseGuiSpawnElement>();

	public MainMenu.PlaceOnScreen[] placesOnScreen;

	/// <summary>
	/// Instances created from stageTwoToSpawn; each one's ChooseCountryStateElement flag sets
	/// whether it starts active.
	/// </summary>
	private List<BaseGuiSpawnElement> spawnedElements = new List<BaseGuiSpawnElement>();

	private PopupWidget visibleWindow = null;
	private PopupWidget visiblePopup = null;

	/// <summary>
	/// Pending main windows: the head is shown next, so important windows are pushed to the front
	/// and ordinary ones to the back.
	/// </summary>
	private LinkedList<PopupWidget> windowsToShow = new LinkedList<PopupWidget>();
	/// <summary>
	/// Pending info popups, shown in arrival order.
	/// </summary>
	private LinkedList<PopupWidget> popupToShow = new LinkedList<PopupWidget>();

	private bool importenetWindowHideCurrentWindow = false;

	[SerializeField]
	private Color requireLableAllow = Color.white;
	[SerializeField]
	private Color requireLabelBlock = Color.red;

	private UiBackgroundBlend guiBackgroundLocker;

	/// <summary>
	/// Looked up from UnityUiRoot on first access and cached; Unity's overloaded null check fetches
	/// it again if the cached component was destroyed.
	/// </summary>
	public UiBackgroundBlend GuiBackgroundLocker {
		get {
			if (guiBackgroundLocker == null) {
				guiBackgroundLocker = UnityUiRoot.Instance.BackgroundBlend;
			}
			return guiBackgroundLocker;
		}
	}

	public Color RequireLableAllow {
		get {
			return requireLableAllow;
		}
	}

	public Color RequireLabelBlock {
		
		get {
			return requireLabelBlock;
		}
	}

	/// <summary>
	/// Needs placesOnScreen filled and GlobalManager ready; a second call would spawn duplicates
	/// and subscribe SelectProvince twice.
	/// </summary>
	public void OnStart () {
		foreach (var item in stageTwoToSpawn) {
			if (item != null) {
				spawnedElements.Add(SpawnGuiPrefabOnPosition(item));
			}
		}

		foreach (var spawned in spawnedElements) {
			// Elements flagged for the country-choice stage start inactive and all others start
			// active.
			if (!spawned.ChooseCountryStateElement) {
				spawned.gameObject.SetActive(true);
			} else {
				spawned.gameObject.SetActive(false);
			}
		}

		GlobalManager.Instance.camSelector.OnSelectProvince += SelectProvince;
	}

	/// <summary>
	/// Does nothing while the background blend reports a visible window. The menu opens at the
	/// mouse position converted to the GUI camera's viewport, which runs 0..1 on each axis.
	/// </summary>
	public void ShowCircularMenu(bool hideBeforeOpen, bool isHumanPlayer ) {
		if (GuiBackgroundLocker.IsWindowVisible) {
			return;
		}

		if (hideBeforeOpen) {
			CircularMenu.HideAllMenus();
		}
		// Hidden whether or not hideBeforeOpen is set, so an open human-player menu does not stay
		// up when the other menu opens.
		HumanPlayercircularMenu.HideMenu ();
		
		Vector3 screenSpaceGuiPoint = guicameraGame.ScreenToViewportPoint(Input.mousePosition);
		if (!isHumanPlayer) {
			circularMenu.ShowMenu(screenSpaceGuiPoint, true);
		} else {
			HumanPlayercircularMenu.ShowMenu(screenSpaceGuiPoint, true);
		}
	}


	public bool AlowProvinceSelect() {
		return visibleWindow == null;
	}

	/// <summary>
	/// Routes by importance: InfoPopup and MainWindow go to the back of their queues, while
	/// ExtraSeparatedWindow and ImportantMainWindow go to the front. A visible ImportantMainWindow
	/// is not interrupted. Any other visible window is hidden, and for ImportantMainWindow it is
	/// queued again behind the new one; e.g. queue [A], visible B, adding important C gives [C, B,
	/// A]. Levels not listed here are ignored.
	/// </summary>
	public void AddWindowToShow(PopupWidget window) {
		if (window.WindowImportantLevel == PopupWidget.ImportantLevel.InfoPopup) {
			popupToShow.AddLast(window);
		} else if (window.WindowImportantLevel == PopupWidget.ImportantLevel.MainWindow) {
			windowsToShow.AddLast(window);
		} else if (window.WindowImportantLevel == PopupWidget.ImportantLevel.ExtraSeparatedWindow) {
			if (VisibleWindow != null) {
				if (VisibleWindow.WindowImportantLevel == PopupWidget.ImportantLevel.ImportantMainWindow) {
						windowsToShow.AddFirst(window);
				} else {
					VisibleWindow.Hide();
					windowsToShow.AddFirst(window);
					// The window hidden here is not queued again, so an ExtraSeparatedWindow drops
					// it.
					VisibleWindow = null;
				}
			} else {
				windowsToShow.AddFirst(window);
			}
		} else if (window.WindowImportantLevel == PopupWidget.ImportantLevel.ImportantMainWindow) {
			if (VisibleWindow != null) {
				if (VisibleWindow.WindowImportantLevel == PopupWidget.ImportantLevel.ImportantMainWindow) {
					windowsToShow.AddFirst(window);
				} else {
					VisibleWindow.DontExecuteCloseCallback();
					VisibleWindow.Hide();
					// Added to the front first, then pushed back one place by the next AddFirst,
					// so the interrupted window shows again straight after the new one.
					windowsToShow.AddFirst(VisibleWindow);
					windowsToShow.AddFirst(window);
					VisibleWindow = null;
				}
			} else {
				windowsToShow.AddFirst(window);
			}
		}
	}

	/// <summary>
	/// Writes 'available/needed' with available capped at the need: 500 money against 300 needed
	/// shows 300/300 in the allow colour, and 120 against 300 shows 120/300 in the block colour.
	/// </summary>
	public void SetupResourcesLabels(GlobalPlayer player, UILabel moneyResources, UILabel apResources, int neededMoney, int neededAp) {
		int availableMoney = Mathf.Min(player.Economy.Money.ParameterValue, neededMoney);
		int availableAp = Mathf.Min(player.ActionPoints.ParameterValue, neededAp);

		if (player.ActionPoints.ParameterValue < neededAp) {
			apResources.color = requireLabelBlock;
		} else {
			apResources.color = requireLableAllow;
		}
			
		if (player.Economy.Money.ParameterValue < neededMoney) {
			moneyResources.color = requireLabelBlock;
		} else {
			moneyResources.color = requireLableAllow;
		}

		apResources.text = string.Format("{0}/{1}",availableAp.ToString(), neededAp.ToString());
		moneyResources.text = string.Format("{0}/{1}",availableMoney.ToString(), neededMoney.ToString());
	}

	public void SetupRequireLabel(UILabel label, bool allow) {
		if (allow) {
			label.color = requireLableAllow;
		} else {
			label.color = requireLabelBlock;
		}
		
	}

	/// <summary>
	/// Passed to ShowWindow by DequeueWindow. It unpauses when the closing window asks for it;
	/// otherwise it re-enables the time buttons only when both queues are empty, so they stay
	/// disabled while more windows wait.
	/// </summary>
	private void OnWindowClose() {
		if (VisibleWindow != null) {
			if (VisibleWindow.ShouldUnpauseGame) {
				GlobalManager.Instance.timer.Unpause();
				UiTimeControlView.Instance.SetButtonsActive(true);
			} else if ((popupToShow.Count == 0) && (windowsToShow.Count == 0)) {
				UiTimeControlView.Instance.SetButtonsActive(true);
			}
		}

		VisibleWindow = null;
	}

	/// <summary>
	/// Popup counterpart of OnWindowClose with the same rules; it clears VisiblePopup.
	/// </summary>
	private void OnPopupClose() {
		if (VisiblePopup != null) {
			if (VisiblePopup.ShouldUnpauseGame) {
				GlobalManager.Instance.timer.Unpause();
				UiTimeControlView.Instance.SetButtonsActive(true);
			} else if ((popupToShow.Count == 0) && (windowsToShow.Count == 0)) {
				UiTimeControlView.Instance.SetButtonsActive(true);
			}
		}
		
		VisiblePopup = null;
	}


	void Awake() {
		instance = this;
	}

	/// <summary>
	/// F6 starts an autosave, and cheat input is polled every frame.
	/// </summary>
	void Update() {
		if (Input.GetKeyUp(KeyCode.F6)) {
			GlobalManager.Instance.saver.AutoSaveGame();
		}

		GlobalManager.Instance.Cheats.HandleCheats();
	}


	/// <summary>
	/// The queue must not be empty, because First is null on an empty LinkedList and reading Value
	/// would throw. The head is removed only after it is shown and the timer has been paused when
	/// the window asks for it.
	/// </summary>
	private void DequeueWindow() {
		PopupWidget show = windowsToShow.First.Value;
		show.ShowWindow(OnWindowClose);
		VisibleWindow = show;
		Timer timeManager = GlobalManager.Instance.timer;
		if (show.PauseGame) {
			timeManager.Pause();
			UiTimeControlView.Instance.SetButtonsActive(false);
		}
		windowsToShow.RemoveFirst();
	}

	/// <summary>
	/// Same steps as DequeueWindow, using popupToShow and OnPopupClose.
	/// </summary>
	private void DequeuePopup() {
		PopupWidget show = popupToShow.First.Value;
		show.ShowWindow(OnPopupClose);
		VisiblePopup = show;
		Timer timeManager = GlobalManager.Instance.timer;
		if (show.PauseGame) {
			timeManager.Pause();
			UiTimeControlView.Instance.SetButtonsActive(false);
		}
		popupToShow.RemoveFirst();
	}

	/// <summary>
	/// Instantiates the prefab under the widget at its anchor, then calls OnSpawn so the new
	/// element can register itself on this menu. The prefab must carry a BaseGuiSpawnElement,
	/// otherwise GetComponent returns null and OnSpawn throws.
	/// </summary>
	private BaseGuiSpawnElement SpawnGuiPrefabOnPosition(BaseGuiSpawnElement prefab) {
		ScreenAnchor anchor = prefab.PalceToSpawn;
		UIWidget targetWidget = placesOnScreen[(int)anchor].place;

		GameObject spawnedGameObject = NGUITools.AddChild(targetWidget.gameObject, prefab.gameObject);

		BaseGuiSpawnElement spawnElement = spawnedGameObject.GetComponent<BaseGuiSpawnElement>();

		spawnElement.OnSpawn(this);

		return spawnElement;
	}

	/// <summary>
	/// Opens a menu only during the actual game stage, with a player selected and no window visible
	/// to UiWindowsManager; the human menu is chosen when the selected player is the local player.
	/// </summary>
	private void TryShowCircularMenu(bool hideMenuBefore) {
		GlobalManager globalManager = GlobalManager.Instance;
		UiWindowsManager windowManager = UnityUiRoot.Instance.WindowsManager;

		if (globalManager.gameStage == GlobalManager.GameStage.actualyGame) {
			if (globalManager.camSelector.SelectedPlayer != null) {
				if (!windowManager.WindowIsVisible) {
					bool isHuman = globalManager.camSelector.SelectedPlayer == globalManager.Player;
					ShowCircularMenu(hideMenuBefore, isHuman);
				}
			}	
		}

	}

	/// <summary>
	/// Subscribed in OnStart. Every selection closes the circular menus, and only a context-button
	/// selection opens one again, without hiding first.
	/// </summary>
	private void SelectProvince(ProvinceOnMap province, bool contexButton) {
		CircularMenu.HideAllMenus();
		if (contexButton) {
			TryShowCircularMenu(false);
		}
	}
}
