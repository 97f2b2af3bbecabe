/*
 * One row in the list of available operations. SetOperation stores the operation, participator and
 * owning window, then fills the title, time and score labels. It also rebuilds both needed-unit
 * grids from a prefab and toggles the static-operation mark. UpdateAdvantage shows the
 * forces-ratio advantage as a bar, a description and a floored percentage. OperationStarterAction
 * hides the owning window and starts the operation in the participator's current theatre.
 */
using System.Collections.Generic;
using UnityEngine;

public class OperationStarter : BaseGuiSpawnElement
{
	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel timeLabel;

	[SerializeField]
	private UILabel scoreLabel;

	[SerializeField]
	private UILabel textAdvantageLabel;

	[SerializeField]
	private UILabel percentageAdvantageLabel;

	[SerializeField]
	private UIGrid attackerUnitsGrid;

	[SerializeField]
	private UIGrid defenderUnitsGrid;

	[SerializeField]
	private GameObject neededUnitPrefab;

	[SerializeField]
	private UITexture revengeIcon;

	[SerializeField]
	private GameObject staticOperationMark;

	[SerializeField]
	private GameObject hideOnStaticOperation;

	[SerializeField]
	private UIProgressBar advantageProgressBar;

	private Operation currentOperation;

	private TheatreParticipator theatreParticipator;

	private AvailableOperationsView operationView;

	/// <summary>
	/// Multiplies the advantage value for display, e.g. 0.736 becomes 73.6 and is floored to "73%".
	/// </summary>
	private float percentageBase = 100f;

	public Operation CurrentOperation => currentOperation;

	private void Start()
	{
		SetupFonts(base.transform);
	}

	/// <summary>
	/// Must run before UpdateAdvantage or OperationStarterAction, which rely on the stored
	/// operation, participator and window.
	/// </summary>
	public void SetOperation(Operation newOperation, TheatreParticipator theatreParticipator, AvailableOperationsView choseOperationWindow)
	{
		currentOperation = newOperation;
		this.theatreParticipator = theatreParticipator;
		operationView = choseOperationWindow;
		SetBasicInformation();
		SetNeededUnits(attackerUnitsGrid, TheatreOfWar.ConflictSide.Attacker);
		SetNeededUnits(defenderUnitsGrid, TheatreOfWar.ConflictSide.Defender);
		ToggleViews();
	}

	public void OperationStarterAction()
	{
		operationView.HideWindow();
		theatreParticipator.CurrentTheatre.StartOperation(currentOperation, theatreParticipator);
	}

	public void UpdateAdvantage()
	{
		if (CurrentOperation.isStaticOperation)
		{
			textAdvantageLabel.gameObject.SetActive(value: false);
		}
		else
		{
			UpdateAdvantage(theatreParticipator);
		}
	}

	public void UpdateAdvantage(TheatreParticipator theatreParticipator)
	{
		// The ratio is computed for the given participator against its opponent. The bar is set
		// even when the pair is null; only the description and percentage labels are skipped then.
		Pair<int, int> pair = currentOperation.CalculateForcesRatio(theatreParticipator, theatreParticipator.Opponent);
		float advantagePercentage = currentOperation.GetAdvantagePercentage(pair);
		advantageProgressBar.value = advantagePercentage;
		Color color;
		string text = Mathf.Floor(advantagePercentage * percentageBase) + "%";
		if (pair != null)
		{
			textAdvantageLabel.gameObject.SetActive(value: true);
			textAdvantageLabel.text = GlobalManager.Instance.war.operationAdvantage.GetAdvantageDescription(advantagePercentage, out color);
			percentageAdvantageLabel.text = text;
		}
		else
		{
			textAdvantageLabel.gameObject.SetActive(value: false);
		}
	}

	public void SetRevenge(bool showRevengeIcon)
	{
		revengeIcon.gameObject.SetActive(showRevengeIcon);
	}

	private void SetBasicInformation()
	{
		titleLabel.text = currentOperation.interialName;
		timeLabel.text = currentOperation.timeToRun.ToString();
		scoreLabel.text = currentOperation.scoreToAddWhenWin.ToString();
	}

	private void ToggleViews()
	{
		bool flag = true;
		// For static operations, shows the static mark and hides the other content, and the
		// reverse otherwise; nothing changes without an operation.
		if (!(CurrentOperation == null))
		{
			bool flag2 = CurrentOperation.isStaticOperation == flag;
			staticOperationMark.SetActive(flag2);
			hideOnStaticOperation.SetActive(!flag2);
		}
	}

	private void SetNeededUnits(UIGrid gridToFill, TheatreOfWar.ConflictSide conflictSide)
	{
		List<Operation.NeededForce> list = null;
		// The attacker side reads neededAttackForces, and any other side reads
		// neededDefenceForces.
		list = ((conflictSide != TheatreOfWar.ConflictSide.Attacker) ? currentOperation.neededDefenceForces : currentOperation.neededAttackForces);
		ClearGrid(gridToFill);
		foreach (Operation.NeededForce item in list)
		{
			// Old rows are destroyed first, then each force gets a prefab child; a child lacking
			// NeededUnitView stays blank.
			GameObject gameObject = NGUITools.AddChild(gridToFill.gameObject, neededUnitPrefab);
			NeededUnitView component = gameObject.GetComponent<NeededUnitView>();
			if (component != null)
			{
				component.SetValues(item);
			}
		}
		gridToFill.repositionNow = true;
	}

	private void ClearGrid(UIGrid gridToClear)
	{
		// Copied to an array and destroyed from the end. Destroy is deferred, so the grid is
		// flagged for repositioning again after the new rows are added.
		Transform[] childList = gridToClear.GetChildList().ToArray();
		for (int num = childList.Length - 1; num >= 0; num--)
		{
			Object.Destroy(childList[num].gameObject);
		}
		gridToClear.repositionNow = true;
	}
}
