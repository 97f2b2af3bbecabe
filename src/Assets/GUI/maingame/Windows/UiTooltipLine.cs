/*
 * Tooltip row view that adds an Image for its optional icon.
 */
using UnityEngine;
using UnityEngine.UI;


public class UiTooltipLine : UiBasicView
{
    #region scene fields and pork

    public Image icon;

    #endregion

}
