/*
 * Shows one scenario pin in the start menu with its localised name, its graphic and its start
 * year, and forwards clicks to the parent menu's ChooseScenario. Fake scenarios are marked as not
 * available in the demo, which only changes the colours SetToggleState applies. The Toggle
 * component comes from the same GameObject and is exposed so the menu can drive it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Widok pinezki wyboru scenariusza rozpoczęcia gry.
/// </summary>
public class UiScenarioButton : UiBasicView
{
  [SerializeField]
  private Image scenarioGraphic;
  [SerializeField]
  private Image image;

  /// <summary>
  /// Not serialized; Awake fetches it from this GameObject, so Toggle is null before Awake runs.
  /// </summary>
  private Toggle toggle;
  [SerializeField]
  private Sprite activeSprite;
  [SerializeField]
  private Sprite inactiveSprite;
  [SerializeField]
  private Text dateOfBegining;
  private bool notAviableInDemo;

  public Toggle Toggle
  {
    get { return this.toggle; }
  }

  public UiChooseCountryMenu ParentMenu { get; set; }

  public Scenario CurrentScenario { get; private set; }

  public void SetupScenario(Scenario scenario)
  {
    this.CurrentScenario = scenario;

    this.Label.text = LanguageManager.Instance.GetValue(this.CurrentScenario.scenarioNameKey);
    this.scenarioGraphic.sprite = scenario.scenarioGraphic;
    if (!scenario.isTutorial)
    {
      // A start year of 1936 is shown as "(1936)"; tutorials hide the date field instead.
      this.dateOfBegining.text = string.Format("({0})", scenario.startYear.ToString());
    }
    else
    {
      this.dateOfBegining.gameObject.SetActive(false);
    }

    // Availability here depends only on isFakeSceneario, not on DemoOptions.
    if (scenario.isFakeSceneario)
    {
      notAviableInDemo = true;
    }
    else
    {
      notAviableInDemo = false;
    }
  }

  protected override void Awake()
  {
    base.Awake();

    this.toggle = GetComponent<Toggle>();
  }

  public void SelectScenario()
  {
    if (this.ParentMenu != null)
    {
      if (this.CurrentScenario != null)
      {
        this.ParentMenu.ChooseScenario(this.CurrentScenario);
      }
    }
  }

  /// <summary>
  /// Available scenarios turn green when active and white when not. Unavailable ones use the demo
  /// colours from DemoOptions.
  /// </summary>
  public void SetToggleState(bool active)
  {
    if (!notAviableInDemo)
    {
      if (active)
      {
        image.color = Color.green;
      }
      else
      {
        image.color = Color.white;
      }
    }
    else
    {
      DemoOptions dOps = GlobalManager.Instance.DemoOptions;
      if (active)
      {
        // Colour multiplication is per channel, so the green is tinted by the demo selection
        // colour.
        image.color = Color.green * dOps.ActiveSelectionColor;
      }
      else
      {
        image.color = dOps.ButtonColor;
      }
    }

  }
}
