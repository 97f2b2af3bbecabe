/*
 * Copies the game timer's current date string into the label on each refresh.
 */
using UnityEngine;

public class DateView : MenuItemView
{
	[SerializeField]
	UILabel textView;

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		textView.text = GlobalManager.Instance.timer.CurrentDateString;
	}
	#endregion
}
