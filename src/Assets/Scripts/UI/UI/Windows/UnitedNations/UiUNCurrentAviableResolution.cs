/*
 * Fills the detail panel for a resolution definition picked from the available list and lets the
 * current player propose it. UpdateMe shows texts, effect icons, and the money and action point
 * costs against what the player has. For resolutions whose target the player chooses, it also
 * shows the country selected on the map. A propose click passes through CanPropose and the
 * confirmation popup. Propose then builds a proposition from the definition with the current
 * player as proposer and the chosen target, hands it to the resolutions manager and selects it in
 * the voting list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Detail panel of the resolution selected in the list of available resolutions: its text, effects,
// costs, and the button that proposes it. A resolution whose target the proposer chooses targets
// the country selected on the map.
public class UiUNCurrentAviableResolution : UiUNBasicView
{
	[SerializeField]
	private Text resolutionName;
	[SerializeField]
	private Text resolutionText;
	[SerializeField]
	private GameObject targetObject;
	[SerializeField]
	private Text targetName;
	[SerializeField]
	private Text moneyCost;
	[SerializeField]
	private Text actionPointsCost;
	[SerializeField]
	private Button proposeButton;
	[SerializeField]
	private Transform effectListRoot;
	[SerializeField]
	private UiEffectIcon effectPrafab;

	private List<UiEffectIcon> effects = new List<UiEffectIcon>();

	// ------------------------------------------------
	private GlobalPlayer SelectedTarget
	{
		get
		{
			// Read from the map selection each time, so it follows the player's clicks on
			// countries. It returns null when there is no selector, when the selected player is
			// NoneExist, or when the player's own country is selected and the resolution does not
			// allow selecting the proposer.
			GlobalPlayer target = GlobalManager.Instance.camSelector != null ? GlobalManager.Instance.camSelector.SelectedPlayer : null;
			if (target == null || target.NoneExist || (!CurrentResolution.ProposerCanBeSelected && target == CurrentPlayer))
			{
				return null;
			}
			return target;
		}
	}

	// ------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		proposeButton.onClick.AddListener(ProposeResolution);
	}

	// ------------------------------------------------
	public bool SelectResolutionView(UiUNBasicView resolutionView)
	{
		// A null view, or one with no resolution definition, returns false and leaves the panel
		// texts unchanged.
		CurrentResolution = resolutionView != null ? resolutionView.CurrentResolution : null;
		if (CurrentResolution == null)
		{
			return false;
		}

		UpdateMe();
		return true;
	}

	// ------------------------------------------------
	public override void UpdateMe()
	{
		if (CurrentResolution == null)
		{
			return;
		}

		GlobalPlayer player = CurrentPlayer;
		resolutionName.text = CurrentResolution.ResolutionName;
		resolutionText.text = CurrentResolution.ResolutionText;
		UpdateEffectsIcons(CurrentResolution.EffectsToDisplay, effects, effectPrafab, effectListRoot);

		// Costs are compared with the player's current money and action points; a cost of zero
		// hides its label.
		SetCost(moneyCost, CurrentResolution.PropositionCost, player.Economy.Money.ParameterValue);
		SetCost(actionPointsCost, CurrentResolution.ActionPointsPropositionCost, player.ActionPoints.ParameterValue);

		bool selectTarget = CurrentResolution.TargetSelectedByPlayer;
		targetObject.SetActive(selectTarget);
		if (selectTarget)
		{
			GlobalPlayer target = SelectedTarget;
			// A dash is shown while no valid target is selected, and CanPropose keeps the button
			// disabled in that case.
			targetName.text = target != null ? target.Country.interialName : "-";
		}

		proposeButton.interactable = CanPropose();
	}

	// ------------------------------------------------
	public void ProposeResolution()
	{
		if (!CanPropose())
		{
			return;
		}

		ResolutionDefinition resolution = CurrentResolution;
		// The target is read before the popup opens and captured with the definition, so the
		// confirmed proposal uses the country selected at click time.
		GlobalPlayer target = resolution.TargetSelectedByPlayer ? SelectedTarget : null;
		UnityUiRoot.Instance.ResolutionConfirmPopup.ShowConfirmPopup(resolution, () => Propose(resolution, target));
	}

	// ------------------------------------------------
	private void Propose(ResolutionDefinition resolution, GlobalPlayer target)
	{
		// A new proposition is made from the definition; the target is added only when one was
		// captured.
		ResolutionProposition proposition = resolution.GetResolutionProposition();
		proposition.Proposer = CurrentPlayer;
		if (target != null)
		{
			proposition.DefinedTargetPlayers.Add(target);
		}

		GlobalManager.Instance.resolutionsManager.AddResolutionProposition(proposition);
		UnityUiRoot.Instance.UnityNationsWindow.VotingList.SelectSpecificResolution(proposition);
	}

	// ------------------------------------------------
	private bool CanPropose()
	{
		if (CurrentResolution == null)
		{
			return false;
		}

		ResolutionsManager resolutionsManager = GlobalManager.Instance.resolutionsManager;
		GlobalPlayer player = CurrentPlayer;
		// Checks run in order: the player may propose and can pay, the resolution is neither
		// active nor already proposed, and if it needs a target, a valid one is selected.
		if (!resolutionsManager.CheckIfCanPropose(player) || !CurrentResolution.CanAffordToPropose(player))
		{
			return false;
		}

		if (resolutionsManager.ResoutionIsActive(CurrentResolution) || resolutionsManager.CheckIfResolutionProposed(CurrentResolution))
		{
			return false;
		}

		return !CurrentResolution.TargetSelectedByPlayer || SelectedTarget != null;
	}

	// ------------------------------------------------
	private void SetCost(Text label, int needed, int have)
	{
		label.gameObject.SetActive(needed > 0);
		// The shown amount is capped at the cost. With 30 money against a cost of 50 it reads
		// "30/50" in red; with 80 it reads "50/50" in white.
		label.text = string.Format("{0}/{1}", Mathf.Min(have, needed).ToString(), needed.ToString());
		label.color = have >= needed ? Color.white : Color.red;
	}
}
