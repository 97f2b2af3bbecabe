/*
 * Picks which players an effect targets. CalculateTargets takes the candidate pool from
 * SetupReferences: all countries, the receiver's block, or nothing. It optionally skips the event
 * receiver and keeps each player that passes the neighbour filter and the chained conditions. It
 * may then cut the list down to one random entry. The result is left in SelectedTargets for the
 * caller to read.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TargetRandomizer
{
	[SerializeField]
	private bool requiresTarget;

	[SerializeField]
	private bool randomizeOneTarget;

	[SerializeField]
	private bool useOnlyBlockMembers;

	[SerializeField]
	private bool useOnlyNeighbours;

	[SerializeField]
	private bool eventReceiverCanBeSelected;

	/// <summary>
	/// Overwritten by every CheckCondition call, so after a check it holds the last condition's
	/// output.
	/// </summary>
	private string temporaryTargetId;

	public List<PropertyCondition> targetPlayerConditions = new List<PropertyCondition>();

	public List<PropertyCondition> TargetPlayerConditions
	{
		get
		{
			return targetPlayerConditions;
		}
		set
		{
			targetPlayerConditions = value;
		}
	}

	public List<EffectTarget> SelectedTargets { get; set; }

	protected GlobalManager CurrentGlobalManager { get; private set; }

	protected GlobalPlayer HumanPlayer { get; private set; }

	protected List<GlobalPlayer> PlayersList { get; private set; }

	public bool RequiresTarget
	{
		get
		{
			return requiresTarget;
		}
		set
		{
			requiresTarget = value;
		}
	}

	public bool RandomizeOneTarget
	{
		get
		{
			return randomizeOneTarget;
		}
		set
		{
			randomizeOneTarget = value;
		}
	}

	public bool UseOnlyBlockMembers
	{
		get
		{
			return useOnlyBlockMembers;
		}
		set
		{
			useOnlyBlockMembers = value;
		}
	}

	public bool UseOnlyNeighbours
	{
		get
		{
			return useOnlyNeighbours;
		}
		set
		{
			useOnlyNeighbours = value;
		}
	}

	public bool EventReceiverCanBeSelected
	{
		get
		{
			return eventReceiverCanBeSelected;
		}
		set
		{
			eventReceiverCanBeSelected = value;
		}
	}

	public void CalculateTargets(GlobalPlayer eventReceiverPlayer)
	{
		SetupReferences(eventReceiverPlayer);
		// SelectedTargets is always a new list here, so an empty condition list yields an empty
		// list, not null.
		SelectedTargets = new List<EffectTarget>();
		temporaryTargetId = null;
		if (TargetPlayerConditions == null || TargetPlayerConditions.Count == 0)
		{
			return;
		}
		foreach (GlobalPlayer player in PlayersList)
		{
			if ((EventReceiverCanBeSelected || !(player == eventReceiverPlayer)) && HandleSinglePlayer(eventReceiverPlayer, player))
			{
				EffectTarget item = new EffectTarget(player);
				SelectedTargets.Add(item);
			}
		}
		if (randomizeOneTarget)
		{
			SetRandomTarget();
		}
	}

	/// <summary>
	/// Copies the flags and a new list of the same EffectTarget items into another randomizer.
	/// TargetPlayerConditions is not copied here.
	/// </summary>
	protected void FillSettings(TargetRandomizer result)
	{
		result.RequiresTarget = RequiresTarget;
		result.RandomizeOneTarget = RandomizeOneTarget;
		result.UseOnlyBlockMembers = UseOnlyBlockMembers;
		result.UseOnlyNeighbours = UseOnlyNeighbours;
		result.EventReceiverCanBeSelected = EventReceiverCanBeSelected;
		result.SelectedTargets = ((SelectedTargets == null) ? null : new List<EffectTarget>(SelectedTargets));
	}

	private void SetupReferences(GlobalPlayer eventReceiver)
	{
		CurrentGlobalManager = GlobalManager.Instance;
		HumanPlayer = GlobalManager.Instance.Player;
		if (!UseOnlyBlockMembers)
		{
			// This assigns the game's own Gplayers list, not a copy.
			PlayersList = GlobalManager.Instance.Countries.Gplayers;
		}
		else if (eventReceiver != null && eventReceiver.MemberOfBlock != null)
		{
			PlayersList = eventReceiver.MemberOfBlock.PlayersInBlock;
		}
		else
		{
			PlayersList = new List<GlobalPlayer>();
		}
	}

	private void SetRandomTarget()
	{
		if (SelectedTargets != null && SelectedTargets.Count > 0)
		{
			int index = Random.Range(0, SelectedTargets.Count);
			EffectTarget item = SelectedTargets[index];
			SelectedTargets.Clear();
			SelectedTargets.Add(item);
		}
	}

	/// <summary>
	/// Conditions fold left to right with no precedence, and each condition's Conjunction decides
	/// how the next result joins. For example, A(AND), B(OR), C gives (A &amp;&amp; B) || C. Every
	/// condition is evaluated even after the result is settled. UseOnlyNeighbours needs a non-null
	/// eventReceiverPlayer.
	/// </summary>
	private bool HandleSinglePlayer(GlobalPlayer eventReceiverPlayer, GlobalPlayer currentTargetPlayer)
	{
		bool result = true;
		temporaryTargetId = null;
		PropertyCondition propertyCondition = null;
		if (UseOnlyNeighbours && !eventReceiverPlayer.HasAdjacentProvinces(currentTargetPlayer))
		{
			return false;
		}
		foreach (PropertyCondition targetPlayerCondition in TargetPlayerConditions)
		{
			bool flag = targetPlayerCondition.CheckCondition(currentTargetPlayer, out temporaryTargetId);
			if (propertyCondition == null)
			{
				result = flag;
			}
			else if (propertyCondition.ConditionConjunction == PropertyCondition.Conjunction.AND)
			{
				result = result && flag;
			}
			else
			{
				result = result || flag;
			}
			propertyCondition = targetPlayerCondition;
		}
		return result;
	}
}
