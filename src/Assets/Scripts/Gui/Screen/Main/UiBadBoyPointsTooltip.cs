/*
 * Builds the warmonger-points tooltip for an attacker and defender pair. It adds one line for the
 * points of declaring war, picked by UN resolution, casus belli rules and core provinces. While a
 * peace between the two players runs, it adds a second line for breaking that peace, with the
 * peace's end date.
 */
using UnityEngine;

public class UiBadBoyPointsTooltip : UiBasicView 
{
  #region Fields

  [SerializeField]
  private string badBoyKey = "BAD_BOY";

  [SerializeField]
  private string noCasusBelliKey = "WARMONGER_TOOLTIP_NO_CASUS_BELLI";

  [SerializeField]
  private string warDeclarationKey = "WARMONGER_TOOLTIP_FOR_DECLARATION";

  [SerializeField]
  private string runningPeaceKey = "WARMONGER_TOOLTIP_RUNNING_PEACE";

  #endregion


  #region Variables

  private GlobalPlayer attacker;
  private GlobalPlayer defender;

  #endregion


  #region Accessors

  public GlobalPlayer Attacker
  {
    get { return attacker; }
    set { attacker = value; }
  }

  public GlobalPlayer Defender
  {
    get { return defender; }
    set { defender = value; }
  }

  #endregion


  #region Overrides

  protected override bool SetupTooltip()
  {
    if (attacker == null || defender == null)
    {
      // Nothing is added while either player is unset.
      return false;
    }

    WarManager war = GlobalManager.Instance.war;
    LanguageManager lang = LanguageManager.Instance;
    CurrTooltip.SetLine(lang.GetValue(badBoyKey));
    // With a UN resolution, the flat declaration points apply. If the attacker's political system
    // does not require a casus belli and the attacker holds no core province of the defender, the
    // points come from the defender. Every other case uses the flat declaration points.
    if (war.CountryHaveUNResolution(attacker, defender))
    {
      int noCasusWarrmongerPoints = war.badBoyPointFromBeginingOfWar;
      CurrTooltip.AddLineValueText(noCasusWarrmongerPoints, lang.GetValue(warDeclarationKey));
    }
    else if (attacker.PoliticSystem.warRequireCasusBelli == false && war.CountryHaveCoreProvince(attacker, defender) == false)
    {
      int noCasusWarrmongerPoints = war.GetWarmongerPointsForAttackWithoutCasusBelli(defender);
      CurrTooltip.AddLineValueText(noCasusWarrmongerPoints, lang.GetValue(noCasusBelliKey));
    }
    else
    {
      int hasCasusWarrmongerPoints = war.badBoyPointFromBeginingOfWar;
      CurrTooltip.AddLineValueText(hasCasusWarrmongerPoints, lang.GetValue(warDeclarationKey));
    }

    PeaceHandler.Peace peace = war.peaceHandler.GetPeaceBetween(attacker, defender);
    if (peace != null)
    {
      int peaceWarmongerPoints = war.badBoyForWarAfterPeace;
      string dateString = GlobalManager.Instance.timer.GetDateInSpecificDay(peace.EndDay);
      // The localized running-peace text receives the peace's end day, formatted as a date.
      CurrTooltip.AddLineValueText(peaceWarmongerPoints, string.Format(lang.GetValue(runningPeaceKey), dateString));
    }

    return true;
  }

  #endregion
}
