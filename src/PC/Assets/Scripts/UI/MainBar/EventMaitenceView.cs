/*
 * Menu item view holding an event maintenance label, whose text UpdateMe sets.
 */
using UnityEngine;

public class EventMaitenceView : MenuItemView {
	public UILabel eventMaintence;
	
	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe() {
	    eventMaintence.text = "TODO";
	}
	#endregion
}
