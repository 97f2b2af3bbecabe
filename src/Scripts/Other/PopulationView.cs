/*
 * Menu item view that exposes a single public UILabel field for population display.
 */
using UnityEngine;

public class PopulationView : MenuItemView
{
    #region Constructors
    #endregion

    #region Fields
    /// <summary>
    /// Public, so Unity serializes it and it can be assigned in the inspector.
    /// </summary>
    public UILabel population;
    #endregion

    #region Properties
    #endregion

    #region Methods
    public override void UpdateMe()
    {
       
    }
    #endregion
}
