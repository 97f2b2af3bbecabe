/*
 * Shows one country pin in the country choice menu with the country's flag and name. For
 * non-tutorial scenarios it asks DemoOptions whether the country is playable and tints the flag
 * with the demo button colour if not. A click passes the country id to the parent menu.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Widok pinezek z nazwami krajów rozpoczynających kampanię w grze.
/// </summary>
public class UiCountryToChoose : UiBasicView
{

  [SerializeField]
  private Image flag;

  private bool notAviableInDemo;

  public UiChooseCountryMenu ParentMenu { get; set; }

  public Country CurrentCountry { get; private set; }

  public void SetupCountry(Country country, Scenario currentScenario)
  {
    this.CurrentCountry = country;

    if (this.CurrentCountry != null)
    {
      this.Label.text = CurrentCountry.interialName;
      this.flag.sprite = CurrentCountry.flagSprite;
    }

    DemoOptions dOps = GlobalManager.Instance.DemoOptions;
    // Tutorial scenarios skip the demo check and always show the flag in white.
    if (!currentScenario.isTutorial && !dOps.IsCountryAvailable(this.CurrentCountry.id, currentScenario.id))
    {
      notAviableInDemo = true;
      flag.color = GlobalManager.Instance.DemoOptions.ButtonColor;
    }
    else
    {
      notAviableInDemo = false;
      flag.color = Color.white;
    }
  }

  /// <summary>
  /// Nothing happens until both a parent menu and a country are set.
  /// </summary>
  public void SelectCountry()
  {
    if (this.ParentMenu != null)
    {
      if (this.CurrentCountry != null)
      {
        this.ParentMenu.SelectCountryButton(this.CurrentCountry.id);
      }
    }
  }
}
