/*
 * Fills the declare-war button tooltip for the pair given to Setup. It clears the first line and
 * passes the tooltip to the declare-war window to fill, only while ShowTooltips is set.
 */
using UnityEngine;

public class UiDeclarateWarButtonTooltip : UiBasicView
{
  #region Accessors

  public bool ShowTooltips
  {
    get;
    set;
  }

  #endregion


  #region Variables

  GlobalPlayer playerAttack;
  GlobalPlayer playerDefend;

  #endregion


  public void Setup(GlobalPlayer attacker, GlobalPlayer defender)
  {
    playerAttack = attacker;
    playerDefend = defender;
  }

  protected override bool SetupTooltip()
  {
    if (!ShowTooltips)
    {
      return false;
    }

    // With either player unset, the method still returns true but adds no lines.
    if (playerAttack != null && playerDefend != null)
    {
      CurrTooltip.SetLine(string.Empty);
      var war = GlobalManager.Instance.war;
      var playerAttackPolitics = playerAttack.PoliticSystem;
      UnityUiRoot.Instance.CircleDeclarateWarWindow.CanDeclarateWarTooltip(CurrTooltip, war, playerAttackPolitics, playerAttack, playerDefend);
    }
    return true;
  }
}
