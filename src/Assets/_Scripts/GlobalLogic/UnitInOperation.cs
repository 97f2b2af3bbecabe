/*
 * Forwards tooltip hover events for one unit entry to its owning operation indicator. Entering
 * shows the tooltip for munit with the attacker flag, and leaving hides it. Nothing happens while
 * operation is unset.
 */
using UnityEngine;

public class UnitInOperation : MonoBehaviour {

  	public UITexture unitIcon;
  	public UILabel unitNumber;
  
  	[HideInInspector]
  	public OperationIndicator operation;
  	[HideInInspector]
  	public MilitaryUnit munit;
  	[HideInInspector]
  	public bool isAttacker;
  
    void OnTooltip (bool onIt)
    {
        if (operation)
        {          
            if (onIt)
            {
                operation.ShowTooltips(munit, isAttacker);
            }
            else
            {
                operation.TooltipsHide();
            }
        }
    }
}
