/*
 * Keeps one opponent view under opponentsPanel for each eligible war of the human player, and
 * swaps that panel with cooldown and preparation panels when nuclear-potential events arrive. Wars
 * whose theatre has not started yet wait in NewWarsList, and each GUI update turns them into views
 * once IsTheatreReady passes. The same update removes views whose theatre has ended or finished.
 * ViewsDictionary and ViewsList hold the same views, keyed by war and in creation order:
 * CreateNewAttackView adds to both and OnWarEnd removes from both. OnInitialize creates the
 * collections and attaches the handlers, so it must run before any handler fires, and OnDestroy
 * detaches the war, nuclear-potential and block handlers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UiNuclearAttackPanel : UiBasePanel
{
	[SerializeField]
	private UiNuclearAttackOpponentView opponentPrefab;

	[SerializeField]
	private GameObject cooldownPanel;

	[SerializeField]
	private Slider cooldownSlider;

	[SerializeField]
	private Text cooldownLabel;

	[SerializeField]
	private GameObject preparationPanel;

	[SerializeField]
	private Slider preparationSlider;

	[SerializeField]
	private Text preparationLabel;

	[SerializeField]
	private Transform opponentsPanel;

	/// <summary>
	/// Resolved through Language.GetValue in OnInitialize, then used as a format whose {0} is the
	/// remaining cooldown.
	/// </summary>
	[SerializeField]
	private string cooldownTextKey = "Cooldown: {0}";

	/// <summary>
	/// Resolved once in OnInitialize; {0} receives DaysToActivation and {1} the localized target
	/// country name.
	/// </summary>
	[SerializeField]
	private string preparationTextKey = "{0} days left to attack {1}";

	/// <summary>
	/// Keyed by war so that no war gets two views; ViewsList mirrors the values so that handlers
	/// can walk them by index.
	/// </summary>
	private Dictionary<War, UiNuclearAttackOpponentView> ViewsDictionary { get; set; }

	private List<UiNuclearAttackOpponentView> ViewsList { get; set; }

	private WarManager CurrentWarManager { get; set; }

	private string CooldownText { get; set; }

	private string PreparationText { get; set; }

	/// <summary>
	/// Wars that passed OnNewWar's filter while their theatre was missing or not yet started;
	/// OnGuiUpdate promotes them once ready.
	/// </summary>
	private List<War> NewWarsList { get; set; }

	/// <summary>
	/// The collections are created before any handler is attached, because every handler reads
	/// them. The format strings are resolved once and reused by the cooldown and preparation
	/// labels.
	/// </summary>
	protected override void OnInitialize()
	{
		ViewsDictionary = new Dictionary<War, UiNuclearAttackOpponentView>();
		ViewsList = new List<UiNuclearAttackOpponentView>();
		CurrentWarManager = GlobalManager.Instance.war;
		NewWarsList = new List<War>();
		CurrentWarManager.OnNewWarStarted += OnNewWar;
		CurrentWarManager.OnWarEnded += OnWarEnd;
		HumanPlayer.NuclearPotential.OnCooldownChanged += OnCooldownChanged;
		HumanPlayer.NuclearPotential.OnNuclearPreparationProgressChanged += OnPreparationChanged;
		HumanPlayer.OnPoliticalSystemChange += OnPoliticalSystemChange;
		CooldownText = Language.GetValue(cooldownTextKey);
		PreparationText = Language.GetValue(preparationTextKey);
		GlobalManager.Instance.blocks.OnBlockChanged += OnBlockChanged;
	}

	protected override void OnGuiUpdate()
	{
		// After RemoveAt the index steps back so the entry shifted into slot i is still checked:
		// with [A, B] and A ready, i goes 0, then -1, then 0, and B is tested. A ready war is
		// removed even if CreateNewAttackView made no view for it.
		for (int i = 0; i < NewWarsList.Count; i++)
		{
			War war = NewWarsList[i];
			if (IsTheatreReady(war))
			{
				CreateNewAttackView(war);
				NewWarsList.RemoveAt(i);
				i--;
			}
		}
		// Polls the human player's running wars each tick and tears down views whose theatre is
		// WasEnded or WasFinished, in addition to the OnWarEnded event.
		for (int j = 0; j < HumanPlayer.RunningWars.Count; j++)
		{
			War war2 = HumanPlayer.RunningWars[j];
			if (war2.Theatre.TheatreState == TheatreOfWar.State.WasEnded || war2.Theatre.TheatreState == TheatreOfWar.State.WasFinished)
			{
				OnWarEnd(war2);
			}
		}
		foreach (UiNuclearAttackOpponentView value in ViewsDictionary.Values)
		{
			value.UpdateGuiElements();
		}
	}

	/// <summary>
	/// Ignores a null block. First it adds views for the block leader's ready wars. Then it scans
	/// from the newest view for the first one whose Opponent is the changed player. It refreshes
	/// that view's opponent data and rebuilds it; break limits this to one view.
	/// </summary>
	private void OnBlockChanged(GlobalPlayer player, Block block)
	{
		if (block == null)
		{
			return;
		}
		for (int i = 0; i < block.Leader.RunningWars.Count; i++)
		{
			War war = block.Leader.RunningWars[i];
			if (IsTheatreReady(war))
			{
				CreateNewAttackView(war);
			}
		}
		for (int num = ViewsList.Count - 1; num >= 0; num--)
		{
			UiNuclearAttackOpponentView uiNuclearAttackOpponentView = ViewsList[num];
			if (!(uiNuclearAttackOpponentView == null) && uiNuclearAttackOpponentView.Opponent == player)
			{
				uiNuclearAttackOpponentView.NuclearOpponent.UpdateOpponent();
				War currentWar = uiNuclearAttackOpponentView.NuclearOpponent.CurrentWar;
				// Ending and re-adding the war destroys the old view and creates a fresh one, or
				// parks the war if its theatre is not started, so the view reflects the refreshed
				// opponent.
				OnWarEnd(currentWar);
				OnNewWar(currentWar);
				break;
			}
		}
	}

	/// <summary>
	/// The first pass refreshes conditions and attacks in place on every view. The second pass
	/// rebuilds each view by ending and re-adding its war through OnWarEnd and OnNewWar.
	/// </summary>
	private void OnPoliticalSystemChange(PoliticSystem.Type currentSystem)
	{
		for (int num = ViewsList.Count - 1; num >= 0; num--)
		{
			UiNuclearAttackOpponentView uiNuclearAttackOpponentView = ViewsList[num];
			if (!(uiNuclearAttackOpponentView == null))
			{
				uiNuclearAttackOpponentView.NuclearOpponent.UpdateOpponent();
				uiNuclearAttackOpponentView.UpdateConditionViews();
				uiNuclearAttackOpponentView.UpdateAttacks();
			}
		}
		for (int num2 = ViewsList.Count - 1; num2 >= 0; num2--)
		{
			UiNuclearAttackOpponentView uiNuclearAttackOpponentView2 = ViewsList[num2];
			if (!(uiNuclearAttackOpponentView2 == null))
			{
				uiNuclearAttackOpponentView2.NuclearOpponent.UpdateOpponent();
				War currentWar = uiNuclearAttackOpponentView2.NuclearOpponent.CurrentWar;
				OnWarEnd(currentWar);
				OnNewWar(currentWar);
			}
		}
	}

	/// <summary>
	/// Accepts only player wars that are neither internal nor terror wars and have both leaders. A
	/// war that already has a view is ignored, and the Contains check parks a war only once.
	/// NotifyAfterLoad runs whenever the war had no view yet, whether it was parked or shown.
	/// </summary>
	private void OnNewWar(War war)
	{
		if (war == null || !war.IsPlayerWar || war.IsInternalWar || war.IsTerrorWar || war.AttackersLider == null || war.DefendersLider == null)
		{
			return;
		}
		if (!ViewsDictionary.ContainsKey(war))
		{
			if (war.Theatre == null || war.Theatre.TheatreState != TheatreOfWar.State.WasStarted)
			{
				if (!NewWarsList.Contains(war))
				{
					NewWarsList.Add(war);
				}
			}
			else
			{
				CreateNewAttackView(war);
			}
			HumanPlayer.NuclearPotential.NotifyAfterLoad();
		}
	}

	/// <summary>
	/// Uses the same filter as OnNewWar, but does not check IsPlayerWar and also requires a started
	/// theatre.
	/// </summary>
	private bool IsTheatreReady(War war)
	{
		if (war == null || war.Theatre == null || war.Theatre.TheatreState != TheatreOfWar.State.WasStarted || war.IsInternalWar || war.IsTerrorWar || war.AttackersLider == null || war.DefendersLider == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Does nothing for a war that already has a view. No view is made when GetNuclearOpponent
	/// gives null or lacks Opponent or OpponentParticipator.
	/// </summary>
	private void CreateNewAttackView(War war)
	{
		UiNuclearAttackOpponentView value = null;
		if (!ViewsDictionary.TryGetValue(war, out value))
		{
			NuclearAttackOpponent nuclearOpponent = HumanPlayer.NuclearPotential.GetNuclearOpponent(war);
			if (nuclearOpponent != null && nuclearOpponent.Opponent != null && nuclearOpponent.OpponentParticipator != null)
			{
				UiNuclearAttackOpponentView uiNuclearAttackOpponentView = Object.Instantiate(opponentPrefab);
				uiNuclearAttackOpponentView.transform.SetParent(opponentsPanel);
				// SetParent keeps world scale by default, so the local scale is reset to one to
				// match the layout.
				uiNuclearAttackOpponentView.transform.localScale = Vector3.one;
				ViewsDictionary.Add(war, uiNuclearAttackOpponentView);
				uiNuclearAttackOpponentView.NuclearOpponent = nuclearOpponent;
				ViewsList.Add(uiNuclearAttackOpponentView);
			}
		}
	}

	/// <summary>
	/// A positive cooldown shows cooldownPanel and hides the opponents; zero hides it and brings
	/// the opponents back. The slider is inverted: percentage 0.25 gives 0.75.
	/// </summary>
	private void OnCooldownChanged(int currentCooldown, float percentage)
	{
		bool showFirstView = currentCooldown > 0;
		ToggleViews(showFirstView, cooldownPanel, opponentsPanel.gameObject);
		if (showFirstView)
		{
			cooldownLabel.text = string.Format(CooldownText, currentCooldown.ToString());
			cooldownSlider.value = 1f - percentage;
		}
	}

	/// <summary>
	/// The preparation panel shows while an attack is being prepared. When the attack becomes null
	/// the panel hides, but the opponents panel stays hidden because showSecondViewOnEnd is false.
	/// </summary>
	private void OnPreparationChanged(NuclearAttackBase nuclearAttack, float progress)
	{
		bool flag = nuclearAttack != null;
		ToggleViews(flag, preparationPanel, opponentsPanel.gameObject, showSecondViewOnEnd: false);
		if (flag)
		{
			UpdatePreparation(nuclearAttack);
			preparationSlider.value = 1f - progress;
		}
	}

	private void UpdatePreparation(NuclearAttackBase nuclearAttack)
	{
		// The target country's interialName serves as the localization key for its display name.
		string value = Language.GetValue(nuclearAttack.TargetPlayer.Country.interialName);
		preparationLabel.text = string.Format(PreparationText, nuclearAttack.DaysToActivation.ToString(), value);
	}

	/// <summary>
	/// Acts only when firstView's active state actually changes. For example, cooldown events 5
	/// then 4 toggle panels once, and the second event only updates the label and slider.
	/// </summary>
	private void ToggleViews(bool showFirstView, GameObject firstView, GameObject secondView, bool showSecondViewOnEnd = true)
	{
		bool activeSelf = firstView.activeSelf;
		if (showFirstView && !activeSelf)
		{
			firstView.SetActive(value: true);
			firstView.transform.localScale = Vector3.one;
			secondView.gameObject.SetActive(value: false);
		}
		else if (!showFirstView && activeSelf)
		{
			firstView.SetActive(value: false);
			if (showSecondViewOnEnd)
			{
				secondView.gameObject.SetActive(value: true);
				secondView.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Ignores wars that are not player wars. The view is detached before Destroy because Unity
	/// destroys objects at the end of the frame, and it would otherwise stay in opponentsPanel's
	/// layout until then. Removing from NewWarsList also drops a war that was only parked.
	/// </summary>
	private void OnWarEnd(War war)
	{
		if (!war.IsPlayerWar)
		{
			return;
		}
		if (ViewsDictionary.TryGetValue(war, out var value))
		{
			value.transform.SetParent(null);
			ViewsList.Remove(value);
			Object.Destroy(value.gameObject);
			ViewsDictionary.Remove(war);
		}
		NewWarsList.Remove(war);
	}

	/// <summary>
	/// Each source is null-checked because the manager, player or blocks may already be gone at
	/// teardown.
	/// </summary>
	private void OnDestroy()
	{
		if (CurrentWarManager != null)
		{
			CurrentWarManager.OnNewWarStarted -= OnNewWar;
			CurrentWarManager.OnWarEnded -= OnWarEnd;
		}
		if (HumanPlayer != null)
		{
			HumanPlayer.NuclearPotential.OnCooldownChanged -= OnCooldownChanged;
			HumanPlayer.NuclearPotential.OnNuclearPreparationProgressChanged -= OnPreparationChanged;
		}
		if (GlobalManager.Instance != null && GlobalManager.Instance.blocks != null)
		{
			GlobalManager.Instance.blocks.OnBlockChanged -= OnBlockChanged;
		}
	}
}
