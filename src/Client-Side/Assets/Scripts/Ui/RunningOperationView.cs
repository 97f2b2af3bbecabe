/*
 * Drives the details panel for one theatre operation, refreshed by repeated calls to
 * UpdateOperation. Setup must run first: it builds three unit icons per side and caches the war
 * manager, localizer and close-confirmation text that the refresh and modifier methods read. Each
 * refresh sets who sits on the left or right and whether the quit button shows. It then draws one
 * of two layouts: a started operation shows the signed battle state, terrain, weather, transport
 * and operation modifiers and unit icons, while one not yet started shows only its preparation
 * progress. Closing goes through a yes/no popup whenever a human-controlled side is involved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View with details when player clicks to operation icon on map.
/// </summary>
public class UiRunningOperationView : UiBasicView
{
	private const string titleFormat = "{0}, {1}";

	#region SerializeFields
	/// <summary>
	/// condition causing that we changing structure of views, by default left player is attacker
	/// </summary>
	[SerializeField]
	private bool leftPlayerAdDefender;
	#endregion

	#region SerializeFields UI
	[Space]
	[SerializeField]
	private Text title;

	[SerializeField]
	private Image operationIcon;

	[SerializeField]
	private Slider progress;

	[SerializeField]
	private Image progressBackground;

	[SerializeField]
	private Image progressForeground;

	[SerializeField]
	private Text pogressValue;

	[SerializeField]
	private Text pogressChange;

	[SerializeField]
	private UnityEngine.UI.Button quitButton;

	[SerializeField]
	private GameObject attackerUnits;

	[SerializeField]
	private GameObject defenderUnits;

	[SerializeField]
	private GameObject operationOtherGraphics;

	/// <summary>
	/// Header icons for the project, operation and missing-transport modifier panels.
	/// </summary>
	[SerializeField]
	private Sprite projectAttackIcon;

	[SerializeField]
	private Sprite operationAttackIcon;

	[SerializeField]
	private Sprite noTransportAttackIcon;

	/// <space>
	/// team modificator view for right side
	/// </space>
	[Space]
	[SerializeField]
	private UiOperationModificator rightSideTerrain;

	[SerializeField]
	private UiOperationModificator rightSideWeather;

	[SerializeField]
	private UiOperationModificator rightSideNoTransport;

	[SerializeField]
	private UiOperationModificator rightSideProject;

	[SerializeField]
	private UiOperationModificator rightSideOperationModificators;

	/// <space>
	/// team modificator view for left side
	/// </space>
	[Space]
	[SerializeField]
	private UiOperationModificator leftSideTerrain;

	[SerializeField]
	private UiOperationModificator leftSideWeather;

	[SerializeField]
	private UiOperationModificator leftSideNoTransport;

	[SerializeField]
	private UiOperationModificator leftSideProject;

	[SerializeField]
	private UiOperationModificator leftSideOperationModificators;

	/// <space>
	/// Waiting components
	/// </space>
	[Space]
	[SerializeField]
	private GameObject waitingSprite;

	[SerializeField]
	private Image leftPlayerFlags;

	[SerializeField]
	private Image leftPlayerOperationFlags;

	[SerializeField]
	private Image rightPlayerFlags;

	[SerializeField]
	private Image rightPlayerOperationFlags;
	#endregion

	#region Privates
	/// <summary>
	/// Resolved once in Setup from confirmCloseOpertaionKey and reused as the popup body text.
	/// </summary>
	private string confirmCloseOpertaionText;
	#endregion

	#region Localization keys
	[SerializeField]
	private string confirmCloseOpertaionKey = "CONFIRM_CLOSE_THEATRE_OPERATION";

	[SerializeField]
	private string projectsTooltipKey = "UNIT_PROJECT_ATTACK_TOOLTIP_TITLE";

	[SerializeField]
	private string operationAttackModificatorTooltipKey = "UNIT_OPERATION_ATTACK_TOOLTIP_TITLE";
	#endregion

	public GameObject leftSideModifiers;

	public GameObject rightSideModifiers;

	/// <summary>
	/// Views to disable when a static operation is running
	/// </summary>
	public List<GameObject> hideOnStatic;

	/// <summary>
	/// Views to enable when a static operation is running
	/// </summary>
	public List<GameObject> showOnStatic;

	[SerializeField]
	private UiOperationNeededUnit unitInOparationPrefab;

	[Space]
	[SerializeField]
	private GameObject actonImagesRoot;

	[SerializeField]
	private UiOperationImageSlideshow actonImagesShow;

	#region Privates for right/left Player
	/// <space>
	/// Left/right player
	/// </space>
	[Space]
	private TheatreParticipator leftSidePlayer;

	private TheatreParticipator rightSidePlayer;

	/// <summary>
	/// When true, UpdateOperation puts the operation initiator on the left side. Otherwise the
	/// initiator goes on the right and its opponent on the left.
	/// </summary>
	private bool initializedByLeftSidePlayer;
	private bool initializedByRightSidePlayer;
	#endregion

	/// <summary>
	/// Number of icons created per side in Setup. Forces needed beyond this count are not shown.
	/// </summary>
	private static int unitsSlots = 3;
	private List<UiOperationNeededUnit> unitsAttack = new List<UiOperationNeededUnit>();
	private List<UiOperationNeededUnit> unitsDefend = new List<UiOperationNeededUnit>();

	private OperationOfWar currOperation;
	private Operation operation;
	/// <summary>
	/// Started flag from the previous refresh, kept so UpdateOperation can detect the moment an
	/// operation starts.
	/// </summary>
	private bool prevOperationWasStarted;

	public OperationOfWar CurrOperation
	{
		get
		{
			return currOperation;
		}

		// Assigning an operation refreshes the static-operation views at once and routes its end
		// callback here. Assignment replaces any handler already stored in OnOperationEnd, and
		// assigning null leaves the views untouched.
		set
		{
			currOperation = value;
			UpdateViewsForStaticOperation();

			if (currOperation != null)
			{
				currOperation.OnOperationEnd = OnOperationWasEnd;
			}
		}
	}

	public Operation Operation
	{
		get
		{
			return operation;
		}

		set
		{
			operation = value;
		}
	}

	public bool PrevOperationWasStarted
	{
		get
		{
			return prevOperationWasStarted;
		}

		set
		{
			prevOperationWasStarted = value;
		}
	}

	public Action CloseSliderWindowAction { get; set; }

	private WarManager CurrentWarManager { get; set; }

	private LanguageManager Localizer { get; set; }

	/// <summary>
	/// Instantiate asset and initialize components.
	/// </summary>
	public void Setup()
	{
		// Unit icons are instantiated here and not in Unity's own Awake, so this must be called
		// once before any UpdateOperation or CloseOperation. A second call would add three more
		// icons per grid.
		base.Awake();

		// create icons
		AddUnitsIconList(this.unitsAttack, this.attackerUnits);
		AddUnitsIconList(this.unitsDefend, this.defenderUnits);

		this.CurrentWarManager = GlobalManager.Instance.war;
		this.Localizer = LanguageManager.Instance;
		this.confirmCloseOpertaionText = this.Localizer.GetValue(this.confirmCloseOpertaionKey);
	}

	/// <summary>
	/// Updates active operation values.
	/// </summary>
	public void UpdateOperation()
	{
		// Does nothing without an operation, or when either side or its player is missing. In that
		// case the previous layout and quit button state stay as they were.
		if (this.CurrOperation == null)
		{
			return;
		}

		GlobalPlayer humanPayer = GlobalManager.Instance.Player;
		TheatreParticipator hostSide = this.CurrOperation.OperationInitiator;
		TheatreParticipator targetSide = this.CurrOperation.OperationOponent;

		if (hostSide != null
			&& targetSide != null
			&& hostSide.Player != null
			&& targetSide.Player != null)
		{
			// check if human player something about it
			bool isHuman = hostSide.Player == humanPayer || (hostSide.Player.IsRiotPlayer && hostSide.IsRiotControlledByHuman);
			bool isEnemy = targetSide.Player == humanPayer || (targetSide.Player.IsRiotPlayer && targetSide.IsRiotControlledByHuman);
			bool isStaticOperation = this.CurrOperation.OperationDefinition.isStaticOperation == true;

			// The quit button always shows for a human initiator. A human opponent sees it only
			// once a non-static operation has started, and it is hidden when no human takes part.
			if (isHuman || isEnemy)
			{
				if (isHuman)
				{
					this.quitButton.gameObject.SetActive(true);
				}
				else
				{
					this.quitButton.gameObject.SetActive(!isStaticOperation && this.CurrOperation.WasStarted);
				}
			}
			else
			{
				this.quitButton.gameObject.SetActive(false);
			}

			if (this.initializedByLeftSidePlayer == true)
			{
				this.leftSidePlayer = this.CurrOperation.OperationInitiator;
				this.rightSidePlayer = this.leftSidePlayer.Opponent;
			}
			else
			{
				this.rightSidePlayer = this.CurrOperation.OperationInitiator;
				this.leftSidePlayer = this.rightSidePlayer.Opponent;
			}

			// play ambient, if needed
			SoundsManager soundsManager = GlobalManager.Instance.SoundManager;
			// Ambient plays only on the refresh where WasStarted first turns true, and never for
			// static operations.
			if (this.CurrOperation.WasStarted == true && this.PrevOperationWasStarted == false && this.CurrOperation.OperationDefinition.isStaticOperation == false)
			{
				soundsManager.PlayAmbitentSound(soundsManager.OperationTheatreAmbientSound);
			}

			if (this.CurrOperation.WasStarted == true)
			{
				this.HandleActiveOperation();
			}
			else
			{
				this.HandleInactiveOperation();
			}

			// Stored after both handlers run, so the start transition above fires once per start.
			this.PrevOperationWasStarted = this.CurrOperation.WasStarted;
		}
	}

	/// <summary>
	/// Layout for a running operation: shows the units, modifiers, extra graphics and slideshow
	/// that HandleInactiveOperation hides, then fills them in.
	/// </summary>
	private void HandleActiveOperation()
	{
		this.ObjectActive(this.waitingSprite, false);
		this.ObjectActive(this.attackerUnits.gameObject, true);

		this.ObjectActive(this.defenderUnits.gameObject, true);
		this.ObjectActive(this.pogressChange.gameObject, true);
		this.ObjectActive(this.leftSideModifiers.gameObject, true);

		this.ObjectActive(this.rightSideModifiers.gameObject, true);
		this.ObjectActive(this.operationOtherGraphics, true);
		this.ObjectActive(this.actonImagesRoot, true);

		this.title.text = this.CurrOperation.OperationDefinition.interialName;
		this.operationIcon.sprite = this.CurrOperation.OperationDefinition.icon;

		this.progressForeground.color = Color.green;
		this.progressBackground.color = Color.red;

		float state = this.CurrOperation.State;
		// State is taken to be from the initiator's point of view and is negated when the left
		// player did not start, so positive values always favour the left side.
		if (this.CurrOperation.IsTheatreLeftPlayrStartOperation() == false)
		{
			state *= -1;
		}

		// Maps a state of -100..100 onto the slider's 0..1 range. For example, state 40 gives
		// (40+100)*0.005 = 0.7 and the label "40%", and state -30 gives 0.35 and "-30%".
		this.progress.value = (state + 100) * 0.005f;
		this.pogressValue.text = string.Format("{0}%", state.ToString("F0"));

		PlayerProvince operatedProvince = this.CurrOperation.OperatingProvince;
		this.pogressChange.text = operatedProvince != null ? operatedProvince.Prov.interialName : string.Empty;

		Operation operationDef = this.CurrOperation.OperationDefinition;

		TheatreParticipator attackerSide = this.CurrOperation.AttackerSide;
		TheatreParticipator defenderSide = this.CurrOperation.DefenderSide;

		// select order of modificator side views
		bool attackSide = true;
		bool defenceSide = false;
		if (this.leftPlayerAdDefender == true)
		{
			attackSide = !attackSide;
			defenceSide = !defenceSide;
		}

		// terrains
		this.HandleTerrainModifiers(this.leftSideTerrain, operationDef, attackSide);
		this.HandleTerrainModifiers(this.rightSideTerrain, operationDef, defenceSide);

		// weather
		this.HandleWeatherModifiers(this.leftSideWeather, operationDef, attackSide);
		this.HandleWeatherModifiers(this.rightSideWeather, operationDef, defenceSide);

		// no transport
		this.HandleNoTransportModifiers(this.leftSideNoTransport, attackerSide.CurrentArmy, operationDef, attackSide);
		this.HandleNoTransportModifiers(this.rightSideNoTransport, defenderSide.CurrentArmy, operationDef, defenceSide);

		// operations atack modificator
		this.HandleOperationModifiers(this.leftSideOperationModificators, operationDef, attackSide, true);
		this.HandleOperationModifiers(this.rightSideOperationModificators, operationDef, defenceSide, false);

		// The attack icon grid always lists the attack force requirements. When the initiator is
		// not the attacker side, the defender side's army is matched against them and the attacker
		// side's army against the defence requirements.
		bool initiatorIsAttacker = attackerSide == this.CurrOperation.OperationInitiator;
		if (initiatorIsAttacker == true)
		{
			// refresh unit icons for each player
			this.UpdateFightingUnits(attackerSide.CurrentArmy, operationDef.neededAttackForces, this.unitsAttack, this.attackerUnits);
			this.UpdateFightingUnits(defenderSide.CurrentArmy, operationDef.neededDefenceForces, this.unitsDefend, this.defenderUnits);
		}
		else
		{
			this.UpdateFightingUnits(defenderSide.CurrentArmy, operationDef.neededAttackForces, this.unitsAttack, this.attackerUnits);
			this.UpdateFightingUnits(attackerSide.CurrentArmy, operationDef.neededDefenceForces, this.unitsDefend, this.defenderUnits);
		}

		// show static operation things
		this.UpdateViewsForStaticOperation();

		if (this.actonImagesShow != null)
		{
			this.actonImagesShow.CurrOperation = this.CurrOperation.OperationDefinition;
		}
	}

	/// <summary>
	/// Layout for an operation still being prepared: only title, icon, waiting sprite and a
	/// blue-on-gray progress bar stay visible.
	/// </summary>
	private void HandleInactiveOperation()
	{
		this.ObjectActive(this.waitingSprite, true);

		this.title.text = this.CurrOperation.OperationDefinition.interialName;
		this.operationIcon.sprite = this.CurrOperation.OperationDefinition.icon;
		// This value is used directly as the slider value and is multiplied by 100 for the label,
		// so 0.25 shows a quarter-filled bar and "25%".
		float state = this.CurrOperation.GetInplementationState();
		this.progress.value = state;
		this.pogressValue.text = string.Format("{0}%", (state * 100f).ToString("F0"));

		// show some stuff here
		this.ObjectActive(this.attackerUnits.gameObject, false);
		this.ObjectActive(this.defenderUnits.gameObject, false);
		this.ObjectActive(this.leftSideModifiers.gameObject, false);
		this.ObjectActive(this.rightSideModifiers.gameObject, false);
		this.ObjectActive(this.pogressChange.gameObject, false);
		this.ObjectActive(this.operationOtherGraphics, false);
		this.ObjectActive(this.actonImagesRoot, false);

		// other progress setup
		this.progressForeground.color = Color.blue;
		this.progressBackground.color = Color.gray;
	}

	/// <summary>
	/// Icons are created once and then only shown, hidden and refreshed. Local scale is reset
	/// because SetParent keeps the world transform by default, which could leave the icon scaled by
	/// the grid.
	/// </summary>
	private void AddUnitsIconList(List<UiOperationNeededUnit> list, GameObject grid)
	{
		for (int i = 0; i < unitsSlots; ++i)
		{
			UiOperationNeededUnit newIcon = GameObject.Instantiate(this.unitInOparationPrefab);
			newIcon.transform.SetParent(grid.transform);
			newIcon.transform.localScale = Vector3.one;
			list.Add(newIcon);
		}
	}

	/// <summary>
	/// Fills the icons in the order of the needed forces, skipping any unit type the army does not
	/// have. For example, with four needed forces of which the army has two, icons 0 and 1 are
	/// refreshed and shown and icon 2 is hidden. Matches past the last icon are dropped.
	/// </summary>
	private void UpdateFightingUnits(TheatreArmy army, List<Operation.NeededForce> neededLists, List<UiOperationNeededUnit> views, GameObject grid)
	{
		if (views.Count == 0)
		{
			return;
		}

		int newViewIndex = 0;
		int maxElementsCount = views.Count;

		foreach (Operation.NeededForce items in neededLists)
		{
			TheatreUnits unitIndex = army.GetUnits(items.unitID);
			if (unitIndex == null)
			{
				continue;
			}

			OperationUnits operationUnits = unitIndex.GetUnitsForOperation(this.CurrOperation);
			if (newViewIndex < maxElementsCount)
			{
				UiOperationNeededUnit currentElement = views[newViewIndex];

				currentElement.RefreshRunningOperation(currOperation, unitIndex, items, operationUnits, leftPlayerAdDefender);
				currentElement.gameObject.SetActive(true);
				++newViewIndex;
			}
		}

		for (int i = newViewIndex; i < maxElementsCount; ++i)
		{
			views[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Reads leftSidePlayer and rightSidePlayer, which are only assigned by UpdateOperation, so at
	/// least one full refresh must come before this. Without an operation it does nothing.
	/// </summary>
	public void CloseOperation()
	{
		// we do not display pop-up when there is no human player involved or acknowldged in the operation, insta-closes it
		if (this.CurrOperation != null && this.leftSidePlayer.Player != null && this.rightSidePlayer.Player != null)
		{
			// If either side is a human player or a human-controlled riot, the player must confirm
			// through the popup. Otherwise the operation closes at once.
			if (this.leftSidePlayer.Player.IsHumanPlayer || this.leftSidePlayer.IsRiotControlledByHuman)
			{
				this.ShowOperationClosePopup();
			}
			else if (this.rightSidePlayer.Player.IsHumanPlayer || this.rightSidePlayer.IsRiotControlledByHuman)
			{
				this.ShowOperationClosePopup();
			}
			else
			{
				this.CloseOperationAction();
			}
		}
	}

	/// <summary>
	/// Locking the theatre window keeps a second popup from opening while one is pending. The
	/// request is silently dropped if the window is hidden or already locked. Both popup answers
	/// end by unlocking the window.
	/// </summary>
	private void ShowOperationClosePopup()
	{
		UiRunningTheatreView theatreView = UnityUiRoot.Instance.RunningTheatreWindow;

		if (theatreView.IsWindowVisible && !theatreView.IsLocked)
		{
			theatreView.IsLocked = true;
			string titleKey = LanguageManager.Instance.GetValue("WAR");
			UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(this.CloseOperationAction, this.CloseOperationNegativeAction, titleKey, this.confirmCloseOpertaionText, UiPopupSetupManager.PopupType.operationClose, true, null);
		}
	}

	/// <summary>
	/// Used as the popup's "no" answer and as the first step of the "yes" answer, so the window
	/// lock is released either way.
	/// </summary>
	private void CloseOperationNegativeAction()
	{
		UiRunningTheatreView theatreView = UnityUiRoot.Instance.RunningTheatreWindow;
		if (theatreView.IsWindowVisible)
		{
			theatreView.IsLocked = false;
		}
	}

	/// <summary>
	/// Unlocks first, so the theatre window is freed even if the operation has already gone.
	/// </summary>
	private void CloseOperationAction()
	{
		this.CloseOperationNegativeAction();

		if (this.CurrOperation == null)
		{
			return;
		}

		// A non-static operation ends by retreat when its initiator is the theatre's left player
		// or a human-controlled riot. In any other case WinOperation is called for the initiator
		// with false. A static operation is just stopped.
		if (!this.CurrOperation.OperationDefinition.isStaticOperation)
		{
			TheatreParticipator currParticipant = this.CurrOperation.OperationInitiator;
			TheatreParticipator leftPlayerTheathre = this.CurrOperation.CurrentTheatre.LeftSidePlayer;

			// left player is the staring participant
			if (currParticipant == leftPlayerTheathre)
			{
				this.CurrOperation.OperationRetreat(leftPlayerTheathre, true);
			}
			else if (currParticipant.IsRiotControlledByHuman)
			{
				this.CurrOperation.OperationRetreat(currParticipant, true);
			}
			else
			{
				this.CurrOperation.WinOperation(currParticipant, false);
			}
		}
		else
		{
			this.CurrOperation.StopOperation();
		}
	}

	/// <summary>
	/// Shows the province terrain as the header, then one line per needed force whose terrain bonus
	/// is non-zero, written with its sign, e.g. "+2" or "-1". The panel stays hidden when no unit
	/// line was added, including when there is no operating province.
	/// </summary>
	private void HandleTerrainModifiers(UiOperationModificator iconObject, Operation operationDefinition, bool attackSide)
	{
		int count = 0;
		iconObject.Clear();

		if (this.CurrOperation.OperatingProvince != null)
		{
			Terrain terrain = this.CurrOperation.OperatingProvince.ActualTerrain;
			iconObject.SetLine(terrain.interialName, terrain.sprite);

			var needed = attackSide ? operationDefinition.neededAttackForces : operationDefinition.neededDefenceForces;
			foreach (Operation.NeededForce force in needed)
			{
				MilitaryUnit unit = GlobalManager.Instance.WorldData.GetUnit(force.unitID);
				int mod = 0;
				mod += this.CurrOperation.GetUnitAttackFromTerrain(unit, attackSide);

				if (mod != 0)
				{
					string strMod = mod > 0 ? "+" + mod.ToString() : mod.ToString();
					iconObject.AddLine(string.Format("{0} {1}", unit.interialName, strMod), unit.UnitSprite);
					count++;
				}
			}
		}

		iconObject.gameObject.SetActive(count > 0);
	}

	/// <summary>
	/// Same pattern as the terrain panel, using the province's current weather and each unit's
	/// weather bonus.
	/// </summary>
	private void HandleWeatherModifiers(UiOperationModificator iconObject, Operation operationDefinition, bool attackSide)
	{
		int count = 0;
		iconObject.Clear();

		if (this.CurrOperation.OperatingProvince != null)
		{
			Weather weather = this.CurrOperation.OperatingProvince.CurrWeather;
			iconObject.SetLine(weather.interialName, weather.sprite);

			var needed = attackSide ? operationDefinition.neededAttackForces : operationDefinition.neededDefenceForces;
			foreach (Operation.NeededForce force in needed)
			{
				MilitaryUnit unit = GlobalManager.Instance.WorldData.GetUnit(force.unitID);
				int mod = 0;
				mod += this.CurrOperation.GetUnitAttackFromWeather(unit, attackSide);

				if (mod != 0)
				{
					string strMod = mod > 0 ? "+" + mod.ToString() : mod.ToString();
					iconObject.AddLine(string.Format("{0} {1}", unit.interialName, strMod), unit.UnitSprite);
					count++;
				}
			}
		}

		iconObject.gameObject.SetActive(count > 0);
	}

	/// <summary>
	/// The value comes from the army alone and does not depend on the unit, so every needed force
	/// gets a line or none does. Unlike terrain and weather, no operating province is required.
	/// </summary>
	private void HandleNoTransportModifiers(UiOperationModificator iconObject, TheatreArmy theatreArmy, Operation operationDefinition, bool attackSide)
	{
		int count = 0;

		iconObject.Clear();

		iconObject.SetLine(this.Localizer.GetValue(this.CurrentWarManager.lackOfTransportUnits), this.noTransportAttackIcon);

		var needed = attackSide ? operationDefinition.neededAttackForces : operationDefinition.neededDefenceForces;
		foreach (Operation.NeededForce force in needed)
		{
			MilitaryUnit u = GlobalManager.Instance.WorldData.GetUnit(force.unitID);
			int mod = 0;
			mod += theatreArmy.GetUnitAttackFromLackOfTransport();

			if (mod != 0)
			{
				string strMod = mod > 0 ? "+" + mod.ToString() : mod.ToString();
				iconObject.AddLine(string.Format("{0} {1}", u.interialName, strMod), u.UnitSprite);
				count++;
			}
		}

		iconObject.gameObject.SetActive(count > 0);
	}

	/// <summary>
	/// Same pattern, with each line's value taken from the given player army's effect attack for
	/// that unit.
	/// </summary>
	private void HandleProjectModifiers(UiOperationModificator iconObject, Army playerArmy, Operation operationDefinition, bool attackSide)
	{
		int count = 0;
		iconObject.Clear();
		iconObject.SetLine(this.Localizer.GetValue(this.projectsTooltipKey), this.projectAttackIcon);

		var needed = attackSide ? operationDefinition.neededAttackForces : operationDefinition.neededDefenceForces;
		foreach (Operation.NeededForce force in needed)
		{
			MilitaryUnit unit = GlobalManager.Instance.WorldData.GetUnit(force.unitID);
			int mod = 0;
			mod += playerArmy.GetUnitEffectAttack(unit);

			if (mod != 0)
			{
				string strMod = mod > 0 ? "+" + mod.ToString() : mod.ToString();
				iconObject.AddLine(string.Format("{0} {1}", unit.interialName, strMod), unit.UnitSprite);
				count++;
			}
		}

		iconObject.gameObject.SetActive(count > 0);
	}

	/// <summary>
	/// The first flag picks the attack or defence force list and the second picks whose army adds
	/// its bonus. Each line starts from the force's own modifier and adds
	/// AttackFromDeffensiveOperation when that army has the unit. For example, modifier 2 plus
	/// bonus -3 shows "-1". A total of zero adds no line.
	/// </summary>
	private void HandleOperationModifiers(UiOperationModificator iconObject, Operation operationDefinition, bool attackOperationDeffSide, bool attackThetreSide)
	{
		int count = 0;
		iconObject.Clear();
		iconObject.SetLine(this.Localizer.GetValue(this.operationAttackModificatorTooltipKey), this.operationAttackIcon);

		List<Operation.NeededForce> needed = attackOperationDeffSide ? operationDefinition.neededAttackForces : operationDefinition.neededDefenceForces;
		TheatreParticipator theatreSide = attackThetreSide ? this.CurrOperation.AttackerSide : this.currOperation.DefenderSide;
		foreach (Operation.NeededForce force in needed)
		{
			MilitaryUnit unit = GlobalManager.Instance.WorldData.GetUnit(force.unitID);
			int mod = force.modifier;

			var currUnit = theatreSide.CurrentArmy.GetUnits(unit);
			if (currUnit != null)
			{
				mod += currUnit.AttackFromDeffensiveOperation;
			}

			if (mod != 0)
			{
				string strMod = mod > 0 ? "+" + mod.ToString() : mod.ToString();
				iconObject.AddLine(string.Format("{0} {1}", unit.interialName, strMod), unit.UnitSprite);
				count++;
			}
		}

		iconObject.gameObject.SetActive(count > 0);
	}

	private void UpdateViewsForStaticOperation()
	{
		bool setActiueValue = true;

		if (this.CurrOperation != null)
		{
			// Static views switch on only for a static operation that has started. In every other
			// case showOnStatic is hidden and hideOnStatic shown. A null operation leaves both
			// lists unchanged.
			bool enabled = this.CurrOperation.OperationDefinition.isStaticOperation && this.CurrOperation.WasStarted == setActiueValue;
			this.SetActive(this.showOnStatic, enabled);
			this.SetActive(this.hideOnStatic, !enabled);
		}
	}

	/// <summary>
	/// SetActive is called only when the state actually differs, so repeated refreshes do not
	/// toggle objects that are already in the wanted state.
	/// </summary>
	public void ObjectActive(GameObject currentObject, bool setActive)
	{
		if (currentObject.activeSelf != setActive)
		{
			currentObject.SetActive(setActive);
		}
	}

	public void SetActive(List<GameObject> currentList, bool setActive)
	{
		foreach (GameObject obj in currentList)
		{
			if (obj.activeSelf != setActive)
			{
				obj.SetActive(setActive);
			}
		}
	}

	/// <summary>
	/// Runs through the OnOperationEnd hook set in the CurrOperation setter. It fires the optional
	/// close callback and switches the ambient back to the war theatre sound.
	/// </summary>
	private void OnOperationWasEnd()
	{
		if (this.CurrOperation != null)
		{
			if (this.CloseSliderWindowAction != null)
			{
				this.CloseSliderWindowAction();
			}

			SoundsManager soundsManager = GlobalManager.Instance.SoundManager;
			if (soundsManager != null)
			{
				soundsManager.PlayAmbitentSound(soundsManager.WarTheatreAmbientSound, true);
			}
		}
	}
}
