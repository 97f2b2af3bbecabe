/*
 * Confirmation popup for proposing a resolution: ShowConfirmPopup fills in the name, text and
 * costs, stores the confirm and cancel callbacks and shows the window. The two click handlers run
 * the matching callback and then hide it. Costs appear in a grid where each cost entry hides
 * itself when its value is zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiResolutionConfirmPopup : UiBaseWindow
{
	[Serializable]
	public class CostObject
	{
		// --------------------------------------------
		public GameObject MainObject { get { return mainObject; } }

		public Text CostLabel { get { return costLabel; } }

		// --------------------------------------------
		public void SetCost(int cost)
		{
			// A zero cost hides the whole entry, so the label is written only for nonzero values.
			bool objectActive = cost != 0f;
			mainObject.SetActive(objectActive);

			if (objectActive)
			{
				costLabel.text = cost.ToString();
			}
		}

		// --------------------------------------------
		[SerializeField]
		private GameObject mainObject;

		[SerializeField]
		private Text costLabel;
	}

	[SerializeField]
	private Text resolutionNameLabel;
	[SerializeField]
	private Text resolutionTextLabel;
	[SerializeField]
	private GameObject costsGrid;
	[SerializeField]
	private CostObject moneyObject;
	[SerializeField]
	private CostObject actionPointsObject;

	private Action confirmAction;
	private Action cancelAction;

	// ------------------------------------
	public override void OnSpawn()
	{
		UnityUiRoot.Instance.ResolutionConfirmPopup = this;
	}

	// ------------------------------------
	public void ShowConfirmPopup(ResolutionDefinition resolution, Action confirmAction = null, Action cancelAction = null)
	{
		// A null resolution returns before any label is filled or the window shown.
		if (resolution == null)
		{
			confirmAction = null;
			cancelAction = null;
			return;
		}
		this.confirmAction = confirmAction;
		this.cancelAction = cancelAction;

		LanguageManager lm = LanguageManager.Instance;

		resolutionNameLabel.text = resolution.ResolutionName;
		resolutionTextLabel.text = resolution.ResolutionText;

		LoadCosts(resolution);

		Show();
	}

	// ------------------------------------
	public void OnConfirmClick()
	{
		// The callback runs before the window hides; with no callback the click only hides it.
		if (confirmAction != null)
		{
			confirmAction();
		}
		HideWindow();
	}

	// ------------------------------------
	public void OnCancelClick()
	{
		if (cancelAction != null)
		{
			cancelAction();
		}
		HideWindow();
	}

	// ------------------------------------
	private void LoadCosts(ResolutionDefinition resolution)
	{
		// The grid is hidden when both costs are zero; otherwise each entry hides itself if zero.
		// Example: money 50 and action points 0 show only the money entry, reading "50".
		if (resolution == null || (resolution.ActionPointsPropositionCost == 0 && resolution.PropositionCost == 0))
		{
			costsGrid.SetActive(false);
			return;
		}
		costsGrid.SetActive(true);
		moneyObject.SetCost(resolution.PropositionCost);
		actionPointsObject.SetCost(resolution.ActionPointsPropositionCost);
	}
}
