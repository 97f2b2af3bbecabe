/*
 * Opens the statistics window on click, but only when CheckIfActive accepts the current map
 * context.
 */
using UnityEngine;

public class StatisticWindowButton : UiContextLockedButton
{
	#region Methods
	public void ShowStatisticsWindow()
    {
		if (CheckIfActive())
		{
			UiStatisticsWindow window = UnityUiRoot.Instance.WindowStatistics;
			window.Show();
		}
	}
    #endregion
}
