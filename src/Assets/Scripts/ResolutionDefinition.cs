/*
 * Holds a resolution's editor settings and builds proposals from them. GetResolutionProposition
 * copies every setting into a new ResolutionProposition: the proposal gets its own rating and
 * effect instances but shares the probability and displayed-effect objects. LoadLocalization
 * should run before proposing, because the proposal copies the localized name and text, not only
 * the keys. Costs come from the shared resolutions manager, and CanAffordToPropose checks them
 * against the proposer's money and action points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Definition of the U.N. resolution, set in the editor on the <see cref="ResolutionsManager"/>.
/// Each proposal works on its own copy - <see cref="ResolutionProposition"/>.
/// </summary>
[Serializable]
public class ResolutionDefinition
{
	[SerializeField]
	private string resolutionId;

	[SerializeField]
	private string resolutionNameKey;

	[SerializeField]
	private string resolutionTextKey;

	[SerializeField]
	private ResolutionRating rating;

	[SerializeField]
	private ResolutionProposeProbability proposeProbability = new ResolutionProposeProbability();

	[SerializeField]
	private List<ResolutionEffect> effects = new List<ResolutionEffect>();

	[SerializeField]
	private List<ResolutionCondition> conditions = new List<ResolutionCondition>();

	[SerializeField]
	private List<ResolutionEffectToDisplay> effectsToDisplay = new List<ResolutionEffectToDisplay>();

	/// <summary> Support (in percent of the members) needed to pass the resolution. </summary>
	[SerializeField, Range(0f, 100f)]
	private float requiredSupport = 50f;

	[SerializeField]
	private bool targetSelectedByPlayer;

	[SerializeField]
	private bool proposerCanBeSelected;

	[SerializeField]
	private bool hasTargetLimit;

	[SerializeField]
	private int targetLimit = 1;

	[SerializeField]
	private bool hasDuration;

	/// <summary> Effects duration in days, when <see cref="HasDuration"/>. </summary>
	[SerializeField]
	private int duration;

	[SerializeField]
	private bool cannotBeDisabled;

	[SerializeField]
	private bool hideInTutorial;

	#region Properties

	public string ResolutionId
	{
		get { return resolutionId; }
		set { resolutionId = value; }
	}

	/// <summary>
	/// Set by LoadLocalization or copied into a proposition; null until then.
	/// </summary>
	public string ResolutionName
	{
		get; private set;
	}

	public string ResolutionText
	{
		get; private set;
	}

	public ResolutionRating Rating
	{
		get { return rating; }
		set { rating = value; }
	}

	public ResolutionProposeProbability ProposeProbability
	{
		get { return proposeProbability; }
		set { proposeProbability = value; }
	}

	public List<ResolutionEffect> Effects
	{
		get { return effects; }
		set { effects = value; }
	}

	public List<ResolutionCondition> Conditions
	{
		get { return conditions; }
		set { conditions = value; }
	}

	public List<ResolutionEffectToDisplay> EffectsToDisplay
	{
		get { return effectsToDisplay; }
		set { effectsToDisplay = value; }
	}

	public float RequiredSupport
	{
		get { return requiredSupport; }
		set { requiredSupport = value; }
	}

	public bool TargetSelectedByPlayer
	{
		get { return targetSelectedByPlayer; }
		set { targetSelectedByPlayer = value; }
	}

	public bool ProposerCanBeSelected
	{
		get { return proposerCanBeSelected; }
		set { proposerCanBeSelected = value; }
	}

	public bool HasTargetLimit
	{
		get { return hasTargetLimit; }
		set { hasTargetLimit = value; }
	}

	public int TargetLimit
	{
		get { return targetLimit; }
		set { targetLimit = value; }
	}

	public bool HasDuration
	{
		get { return hasDuration; }
		set { hasDuration = value; }
	}

	public bool CannotBeDisabled
	{
		get { return cannotBeDisabled; }
		set { cannotBeDisabled = value; }
	}

	public bool HideInTutorial
	{
		get { return hideInTutorial; }
		set { hideInTutorial = value; }
	}

	/// <summary>
	/// True when any non-null effect is an attack-target effect; a null list or null entries count
	/// as no such effect.
	/// </summary>
	public bool HaveAttackTargetEffect
	{
		get
		{
			if (effects == null)
			{
				return false;
			}

			foreach (ResolutionEffect effect in effects)
			{
				if (effect != null && effect.CurrentEffectType == ResolutionEffect.EffectType.ATTACK_TARGET)
				{
					return true;
				}
			}

			return false;
		}
	}

	/// <summary> Money the proposer pays, the same for every resolution. </summary>
	public int PropositionCost
	{
		get { return CurrentResolutionsManager.PropositionCost; }
	}

	public int ActionPointsPropositionCost
	{
		get { return CurrentResolutionsManager.PropositionActionPointsCost; }
	}

	public ResolutionsManager CurrentResolutionsManager
	{
		get { return GlobalManager.Instance.resolutionsManager; }
	}

	#endregion

	#region Methods

	/// <summary>
	/// A null proposer cannot propose. Money and action points must each reach their cost; an
	/// amount exactly equal to the cost is enough.
	/// </summary>
	public bool CanAffordToPropose(GlobalPlayer proposer)
	{
		if (proposer == null)
		{
			return false;
		}

		return proposer.Economy.Money.ParameterValue >= PropositionCost && proposer.ActionPoints.ParameterValue >= ActionPointsPropositionCost;
	}

	/// <summary>
	/// Creates a new proposition of this resolution, with its own rating and effects.
	/// </summary>
	public ResolutionProposition GetResolutionProposition()
	{
		ResolutionProposition proposition = new ResolutionProposition();
		// ResolutionProposition derives from this class, so seen as a ResolutionDefinition it lets
		// this method write the private fields directly.
		ResolutionDefinition target = proposition;

		target.resolutionId = resolutionId;
		target.resolutionNameKey = resolutionNameKey;
		target.resolutionTextKey = resolutionTextKey;
		target.ResolutionName = ResolutionName;
		target.ResolutionText = ResolutionText;
		// The rating and each effect are instantiated so a proposal can change them without
		// touching the definition; a missing rating becomes a new default instance.
		target.rating = rating != null ? UnityEngine.Object.Instantiate(rating) : ScriptableObject.CreateInstance<ResolutionRating>();
		// Shared, not copied: the proposal and the definition use the same probability object.
		target.proposeProbability = proposeProbability;
		target.effects = new List<ResolutionEffect>();
		if (effects != null)
		{
			foreach (ResolutionEffect effect in effects)
			{
				// Null entries stay null, so the effect list keeps its positions.
				target.effects.Add(effect != null ? UnityEngine.Object.Instantiate(effect) : null);
			}
		}
		// A new list, but the condition objects themselves are shared with the definition.
		target.conditions = conditions != null ? new List<ResolutionCondition>(conditions) : new List<ResolutionCondition>();
		// Shared list: names localized later on the definition's displayed effects also show in
		// existing proposals.
		target.effectsToDisplay = effectsToDisplay;
		target.requiredSupport = requiredSupport;
		target.targetSelectedByPlayer = targetSelectedByPlayer;
		target.proposerCanBeSelected = proposerCanBeSelected;
		target.hasTargetLimit = hasTargetLimit;
		target.targetLimit = targetLimit;
		target.hasDuration = hasDuration;
		target.duration = duration;
		target.cannotBeDisabled = cannotBeDisabled;
		target.hideInTutorial = hideInTutorial;

		// The duration is copied into the proposal's running time whether or not hasDuration is
		// set.
		proposition.TimeDuration = duration;

		return proposition;
	}

	/// <summary>
	/// Proposals made before this call keep their old name and text. Null displayed effects are
	/// skipped.
	/// </summary>
	public void LoadLocalization()
	{
		LanguageManager lm = LanguageManager.Instance;

		ResolutionName = lm.GetValue(resolutionNameKey);
		ResolutionText = lm.GetValue(resolutionTextKey);

		if (effectsToDisplay != null)
		{
			foreach (ResolutionEffectToDisplay effect in effectsToDisplay)
			{
				if (effect != null)
				{
					effect.EffectNameText = lm.GetValue(effect.EffectNameKey);
				}
			}
		}
	}

	#endregion
}
