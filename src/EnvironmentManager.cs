/*
 * Tracks a global environment damage value in 0..1 and maps it onto a ladder of EnvironmentState
 * thresholds whose effects apply to every country. OnStart registers for daily ticks, sorts the
 * states, links neighbours and picks the starting state. Each Tick may lower the damage. Every
 * damage write can move the state one step: the old state's effects end on all players and the new
 * state's effects start, then OnStateChanged is raised. Save data holds only the damage value, and
 * ActivateCurrentStateAfterLoad re-applies the current state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

public class EnvironmentManager : MonoBehaviour, ITick
{
	[HideInInspector]
	[SerializeField]
	private float currentEnvironmentDamage;
	[SerializeField]
	private int decreaseDamageInterval = 30;
	[SerializeField]
	private float decreaseDamageValue = 0.01f;
	[HideInInspector]
	[SerializeField]
	private List<EnvironmentState> environmentStateLevels = new List<EnvironmentState>();

	/// <summary>
	/// Null until SetStateReferences finds a state whose threshold the damage reaches; while it is
	/// null, UpdateStates does nothing.
	/// </summary>
	private EnvironmentState currentState;

	public event Action<EnvironmentState> OnStateChanged;

	public int DecreaseDamageInterval
	{
		get
		{
			return decreaseDamageInterval;
		}
		private set
		{
			decreaseDamageInterval = value;
		}
	}

	public float DecreaseDamageValue
	{
		get
		{
			return decreaseDamageValue;
		}
		private set
		{
			decreaseDamageValue = value;
		}
	}

	public List<EnvironmentState> EnvironmentStateLevels
	{
		get
		{
			return environmentStateLevels;
		}
		set
		{
			environmentStateLevels = value;
		}
	}

	public float CurrentEnvironmentDamage
	{
		get
		{
			return currentEnvironmentDamage;
		}
		// A value of 1.3 is stored as 1. State changes are evaluated only while the stage is
		// actualyGame, so writes made at other times just store the value.
		set
		{
			currentEnvironmentDamage = Mathf.Clamp(value, 0f, 1f);

			if (GlobalManager.Instance != null &&
				GlobalManager.Instance.gameStage == GlobalManager.GameStage.actualyGame)
			{
				UpdateStates();
			}
		}
	}

	public EnvironmentState CurrentState
	{
		get
		{
			return currentState;
		}
		private set
		{
			currentState = value;
		}
	}

	public void Tick()
	{
		// With the defaults of 30 and 0.01, damage 0.5 drops to 0.49 each time the interval is
		// hit.
		if (GlobalManager.Instance.timer.IsIntervalueHit(DecreaseDamageInterval))
		{
			CurrentEnvironmentDamage -= DecreaseDamageValue;
		}
	}

	/// <summary>
	/// SortStates must run before SetStateReferences, which relies on ascending thresholds to link
	/// neighbours and to pick the highest threshold reached.
	/// </summary>
	public void OnStart()
	{
		GlobalManager.Instance.timer.AddObjectToUpdate(this, TimerLoop.Type.DailyUpdate);
		SortStates();
		SetStateReferences();
		UpdateStates();
	}

	public void ReleaseManager()
	{
		if (GlobalManager.Instance != null && GlobalManager.Instance.timer)
		{
			GlobalManager.Instance.timer.ReleaseObjectToUpdate(this, TimerLoop.Type.DailyUpdate);
		}
	}

	public void SortStates()
	{
		environmentStateLevels.Sort(CompareStates);
	}

	/// <summary>
	/// Gives a player who joins later the effects of the state already in force.
	/// </summary>
	public void OnNewPlayer(GlobalPlayer newPlayer)
	{
		if (CurrentState != null)
		{
			ActivateEffects(newPlayer, CurrentState.Effects, CurrentState.StateName, CurrentState.StateIcon, CurrentState);
		}
	}

	public void LoadManageSaveState(EnvironmentManagerState saveState)
	{
		CurrentEnvironmentDamage = saveState.CurrentEnvironmentDamage;
	}

	public EnvironmentManagerState GetManagerSaveState()
	{
		return new EnvironmentManagerState()
		{
			CurrentEnvironmentDamage = CurrentEnvironmentDamage,
		};
	}

	/// <summary>
	/// Starts the effects with the false flag used for loads, and raises OnStateChanged without
	/// replacing CurrentState.
	/// </summary>
	public void ActivateCurrentStateAfterLoad()
	{
		if (CurrentState == null)
		{
			return;
		}

		if (CurrentEnvironmentDamage >= CurrentState.DamageValueToActivate)
		{
			TogglePlayerEffects(CurrentState, ActivateEffectsAfterLoad);
			CurrentState = CurrentState;
			NotifyStateChanged();
		}
	}

	/// <summary>
	/// Moves at most one step per call. Damage above the current threshold tries NextState, damage
	/// below tries PreviousState, and damage exactly equal tries neither.
	/// </summary>
	private void UpdateStates()
	{
		if (CurrentState == null)
		{
			return;
		}

		EnvironmentState stateToTry = null;

		if (CurrentEnvironmentDamage > CurrentState.DamageValueToActivate)
		{
			stateToTry = CurrentState.NextState;
		}
		else if (CurrentEnvironmentDamage < CurrentState.DamageValueToActivate)
		{
			stateToTry = CurrentState.PreviousState;
		}

		TryToActivate(stateToTry);
	}

	/// <summary>
	/// Take thresholds 0, 0.3 and 0.6 with the current state at 0.3. Damage 0.45 tries 0.6 and
	/// stays put, while damage 0.2 tries 0 and moves down. A jump past several thresholds advances
	/// only one state per write.
	/// </summary>
	private void TryToActivate(EnvironmentState stateToUse)
	{
		if (stateToUse == null)
		{
			return;
		}

		if (CurrentEnvironmentDamage >= stateToUse.DamageValueToActivate)
		{
			TogglePlayerEffects(CurrentState, DeactivateEffects);
			TogglePlayerEffects(stateToUse, ActivateEffects);
			CurrentState = stateToUse;
			NotifyStateChanged();
		}
	}

	/// <summary>
	/// A state with no effects returns before the loop, and null players are skipped.
	/// </summary>
	private void TogglePlayerEffects(EnvironmentState state, EffectsHandle effectsHandler)
	{
		List<GlobalPlayer> players = GlobalManager.Instance.Countries.Gplayers;

		if (state.Effects.Count == 0)
		{
			return;
		}

		for (int i = 0; i < players.Count; i++)
		{
			GlobalPlayer player = players[i];

			if (player != null)
			{
				effectsHandler(player, state.Effects, state.StateName, state.StateIcon, state);
			}
		}
	}

	private void ActivateEffects(GlobalPlayer player, List<EffectValue> effectsList, string text, Sprite icon, IElementWithEffects debugElement)
	{
		foreach (EffectValue effect in effectsList)
		{
			effect.AppyCreate(player, null, 0, null, null, text, null, icon, null, debugElement);
			effect.ApplyStart(player, null, null, true);
		}
	}

	private void ActivateEffectsAfterLoad(GlobalPlayer player, List<EffectValue> effectsList, string text, Sprite icon, IElementWithEffects debugElement)
	{
		foreach (EffectValue effect in effectsList)
		{
			effect.AppyCreate(player, null, 0, null, null, text, null, icon, null, debugElement);
			effect.ApplyStart(player, null, null, false);
		}
	}

	private void DeactivateEffects(GlobalPlayer player, List<EffectValue> effectsList, string text, Sprite icon, IElementWithEffects debugElement)
	{
		foreach (EffectValue effect in effectsList)
		{
			effect.ApplyEnd(player);
		}
	}

	private int CompareStates(EnvironmentState currentState, EnvironmentState nextState)
	{
		return currentState.DamageValueToActivate.CompareTo(nextState.DamageValueToActivate);
	}

	/// <summary>
	/// Every state whose threshold is reached overwrites CurrentState, so the highest one wins. The
	/// last state gets a null NextState.
	/// </summary>
	private void SetStateReferences()
	{
		int stateNumber = EnvironmentStateLevels.Count;

		for (int s = 0; s < stateNumber; s++)
		{
			EnvironmentState currentState;
			EnvironmentState nextState = null;

			currentState = EnvironmentStateLevels[s];

			if (CurrentEnvironmentDamage >= currentState.DamageValueToActivate)
			{
				CurrentState = currentState;
			}

			if (s < stateNumber - 1)
			{
				nextState = EnvironmentStateLevels[s + 1];

				if (nextState != null)
				{
					nextState.PreviousState = currentState;
				}
			}

			currentState.NextState = nextState;
		}
	}

	private void NotifyStateChanged()
	{
		if (OnStateChanged != null)
		{
			OnStateChanged(currentState);
		}
	}

	private delegate void EffectsHandle(GlobalPlayer player, List<EffectValue> effects, string text, Sprite icon, IElementWithEffects debugElement);

	[Serializable]
	public class EnvironmentManagerState : ISerializable
	{
		private const string ENVIRONMENT_DAMAGE = "ENVIRONMENT_DAMAGE";

		public EnvironmentManagerState()
		{

		}

		public EnvironmentManagerState(SerializationInfo info, StreamingContext context)
		{
			CurrentEnvironmentDamage = info.GetSingle(ENVIRONMENT_DAMAGE);
		}

		public float CurrentEnvironmentDamage { get; set; }

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(ENVIRONMENT_DAMAGE, CurrentEnvironmentDamage);
		}
	}
}
