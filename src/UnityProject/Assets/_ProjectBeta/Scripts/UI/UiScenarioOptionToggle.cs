/*
 * Shows one toggle in the scenario settings, standing either for an end-game setting or for a
 * country's task manager. Each load method sets the icon and the text used by the tooltip, then
 * decides demo availability and colours the toggle's image and check graphic. Value changes are
 * passed to CurrentScenarioSettings, which only LoadTaskManager sets.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Widok zadań champinii dla poszczególnych krajów w grze (zaczyna się z menu wybierania państwa). Implementacja "kontraktu" między UiScenarioSettings a UiScenarioSettingsButtons.
/// </summary>
public class UiScenarioOptionToggle : UiBasicView
{
  [SerializeField]
  private Toggle currentToggle;
  [SerializeField]
  private Image optionImage;

  private bool notAviableInDemo;

  public CountryTaskManager CurrentTasksManager { get; private set; }

  public Country CurrentCountry { get; private set; }

  public UiScenarioSettings CurrentScenarioSettings { get; private set; }

  public Toggle CurrentToggle
  {
    get { return this.currentToggle; }
  }

  /// <summary>
  /// The end-game title is used as given, while the task manager title is looked up as a
  /// localisation key.
  /// </summary>
  public string TextToShow { get; private set; }

  /// <summary>
  /// Exposes the demo flag set by the last load call.
  /// </summary>
  public bool NotAviable
  {
    get
    {
      return this.notAviableInDemo;
    }
  }

  public void LoadEndGameSettings(EndGameSettings settings, Scenario currentScenario)
  {
    this.optionImage.sprite = settings.ScenarioDefaultIcon;
    this.TextToShow = settings.ScenarioTitle;

    DemoOptions dOps = GlobalManager.Instance.DemoOptions;
    // End-game options are blocked in every non-tutorial scenario while demo mode is on, whatever
    // the country.
    if (!currentScenario.isTutorial && dOps.IsDemoMode)
    {
      this.notAviableInDemo = true;
      this.currentToggle.image.color = dOps.ButtonColor;
      this.currentToggle.graphic.color = dOps.ActiveSelectionColor;
    }
    else
    {
      this.notAviableInDemo = false;
      this.currentToggle.image.color = Color.white;
      this.currentToggle.graphic.color = Color.green;
    }
  }

  public void LoadTaskManager(CountryTaskManager taskManager, Country currentCountry, UiScenarioSettings currentScenarioSettings, Scenario currentScenario)
  {
    this.CurrentTasksManager = taskManager;
    this.CurrentCountry = currentCountry;
    this.CurrentScenarioSettings = currentScenarioSettings;

    this.optionImage.sprite = this.CurrentTasksManager.ManagerIcon;
    this.TextToShow = LanguageManager.Instance.GetValue(this.CurrentTasksManager.ManagerTitleKey);

    DemoOptions dOps = GlobalManager.Instance.DemoOptions;
    // Task managers are checked per manager id, country id and scenario id, so one country can
    // have some managers open and others blocked.
    if (!currentScenario.isTutorial && !dOps.IsCountryTasksManagerAvailable(this.CurrentTasksManager.ManagerId, this.CurrentCountry.id, currentScenario.id))
    {
      this.notAviableInDemo = true;
      this.currentToggle.image.color = dOps.ButtonColor;
      this.currentToggle.graphic.color = dOps.ActiveSelectionColor;
    }
    else
    {
      this.notAviableInDemo = false;
      this.currentToggle.image.color = Color.white;
      this.currentToggle.graphic.color = Color.green;
    }

  }

  /// <summary>
  /// Metody stanu Toggle wykonywane w OnValueChange(). Jesli odpalenie następuje jako rezultat działania scenariusza nikt nie zbiera eventa i nie wywołuje reakcji na tej metodzie.
  /// </summary>
  public void OnValueChange()
  {
    // Null when only end-game settings were loaded, so those toggles report nothing.
    if (this.CurrentScenarioSettings != null)
    {
      this.CurrentScenarioSettings.OnOptionValueChange();
    }
  }

  protected override bool SetupTooltip()
  {
    // Clears the tooltip and sets an empty first line before adding the option's text.
    this.CurrTooltip.Clear();
    this.CurrTooltip.SetLine(string.Empty);
    this.CurrTooltip.AddLine(this.TextToShow);
    return true;
  }
}
