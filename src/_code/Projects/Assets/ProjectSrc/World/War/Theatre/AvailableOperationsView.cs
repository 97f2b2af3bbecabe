/*
 * Window listing the operations a theatre participator can start. CreateAvailableOperations opens
 * the window, destroys old rows and builds one OperationStarter per available operation.
 * Operations the opponent has already won are marked with the revenge icon. Showing and hiding
 * play a tween forward or in reverse, and OnAnimationEnd sets the root's active state to match.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvailableOperationsView : MonoBehaviour
{
	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private GameObject operationStarterPrefab;

	[SerializeField]
	private UIScrollBar scrollBar;

	[SerializeField]
	private GameObject windowRoot;

	[SerializeField]
	private UITweener animationTween;

	private TheatreParticipator theatreParticipator;

	private List<OperationStarter> operationStartersList = new List<OperationStarter>();

	/// <summary>
	/// Tracks the requested state, which can differ from windowRoot's while the tween runs; the
	/// guards make repeated show or hide calls no-ops.
	/// </summary>
	private bool IsVisible { get; set; }

	private void Start()
	{
		IsVisible = windowRoot.activeInHierarchy;
	}

	public void CreateAvailableOperations(TheatreParticipator theatreParticipator)
	{
		ShowWindow();
		ClearGrid();
		this.theatreParticipator = theatreParticipator;
		List<Operation> availableOperations = theatreParticipator.GetAvailableOperations();
		List<Operation> operationsWon = theatreParticipator.Opponent.OperationsWon;
		// Cleared while ClearGrid's destroys are still deferred, so UpdateAdvantages reaches only
		// the new rows.
		operationStartersList.Clear();
		foreach (Operation item in availableOperations)
		{
			bool showRevengeIcon = operationsWon.Contains(item);
			CreateStarter(item, showRevengeIcon);
		}
		grid.repositionNow = true;
		scrollBar.value = 0f;
	}

	public void UpdateAdvantages()
	{
		foreach (OperationStarter operationStarters in operationStartersList)
		{
			operationStarters.UpdateAdvantage();
		}
	}

	public void ShowWindow()
	{
		if (!IsVisible)
		{
			IsVisible = true;
			windowRoot.SetActive(value: true);
			animationTween.PlayForward();
		}
	}

	public void HideWindow()
	{
		if (IsVisible)
		{
			IsVisible = false;
			// The root stays active here, and OnAnimationEnd later sets it to match IsVisible.
			animationTween.PlayReverse();
		}
	}

	public void OnAnimationEnd()
	{
		windowRoot.SetActive(IsVisible);
	}

	private void ClearGrid()
	{
		Transform[] childList = grid.GetChildList().ToArray();
		for (int num = childList.Length - 1; num >= 0; num--)
		{
			Object.Destroy(childList[num].gameObject);
		}
	}

	private void CreateStarter(Operation operation, bool showRevengeIcon)
	{
		GameObject gameObject = NGUITools.AddChild(grid.gameObject, operationStarterPrefab);
		OperationStarter component = gameObject.GetComponent<OperationStarter>();
		if (component != null)
		{
			component.SetOperation(operation, theatreParticipator, this);
			component.SetRevenge(showRevengeIcon);
			component.UpdateAdvantage();
			operationStartersList.Add(component);
		}
	}
}
