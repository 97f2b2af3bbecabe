/*
 * Arrow button of a side notification bar: Setup records the bar and the side and mirrors the
 * arrow horizontally for the right side, and each click asks the bar to shift its first visible
 * icon index toward that side.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiBarScrollingArrowButton : UiBasicView {
    [SerializeField]
    private Transform arrowPoint;
    private ArrowSide currSide;
    private UiSideNotificationBar currBar;

    #region public methods

    public void Setup(UiSideNotificationBar parentBar, ArrowSide side) {
        currBar = parentBar;
        currSide = side;
        
        if(currSide == ArrowSide.Right) {
            arrowPoint.localScale = new Vector3(-1, 1, 1);
        }
    }

    public void OnButtonClick() {
        if(currBar != null) {
            currBar.MoveFirstVisibleIconsIndex(currSide);
        }
    }

    #endregion

    #region Enum

    public enum ArrowSide { Left, Right }

    #endregion

}
