/*
 * Runs the pre-game screen where the player picks a scenario and a country to play. On start it
 * builds one button per scenario and one per suggested country of the current scenario, then
 * selects a country by pointing the camera selector at its capital. The chosen country is read
 * back from GlobalManager.Instance.camSelector, not stored here. StartGame runs a chain of checks
 * before StartGameCorutine sets the main player and starts the game. Scenario switches go through
 * ChooseScenarioCorutine, which rebuilds the country list behind a waiting screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiChooseCountryMenu : UiBaseWindow
{
  public Transform scenarioRoot;
  public Transform chooseCountryRoot;
  public UiStarPositionInEconomy economyStars;
  public UiStarsPostionInMilitary militaryStars;
  public UiScenarioButton scenarioButtonPrefab;
  public UiCountryToChoose chooseCountryPrefab;
  public Button startScenarioButton;
  [Space]
  public GameObject additionalCountriesButton;
  public Text additionalCountriesButtonText;
  /// <summary>
  /// Set only by ChooseTutorialScenario and cleared just before StartGame is called, so a scenario
  /// change started from the tutorial popup goes straight into the game.
  /// </summary>
  private bool loadTutorial = false;

  /// <summary>
  /// Threshold for the mean of economy and military stars; below it CheckIfCountryIsStrongEnought
  /// asks for confirmation, e.g. 1 and 2 stars give 1.5, which is under 2.
  /// </summary>
  public float poorCountryAverangeStarsLevel = 2;
  public string poorCountryPopupTitleKey = string.Empty;
  public string poorCountryPopupDescriptionKey = string.Empty;
  public string blockMemberPopupDescriptionKey = string.Empty;
  public string countryOutsideListKey = "COUNTRY_OUTSIDE_LIST";

  /// <summary>
  /// Snapshot of the camera selection taken in StartGame; the confirmation popup callback and
  /// StartGameCorutine use this value, not the live selection.
  /// </summary>
  private GlobalPlayer selectedPlayer = null;
  private List<UiCountryToChoose> countrySelectButtons = new List<UiCountryToChoose>();

  private List<UiScenarioButton> scenarioButtons = new List<UiScenarioButton>();

  /// <summary>
  /// Compared on each GUI update to detect that the camera selection changed since the previous
  /// update.
  /// </summary>
  private GlobalPlayer currSelectedPlayer;
  private GlobalPlayer prevSelectedPlayer;

  private UiScenarioSettings scenarioSettings;

  public override void OnSpawn()
  {
    UnityUiRoot.Instance.ChooseCountryMenu = this;
  }

  // Use this for initialization
  protected override void OnStart()
  {
    // Once the actual game is running the menu hides itself and skips all setup.
    if (GlobalManager.Instance.gameStage == GlobalManager.GameStage.actualyGame)
    {
      gameObject.SetActive(false);
      return;
    }

    scenarioSettings = GetComponentInChildren<UiScenarioSettings>();

    RectTransform rt = GetComponent<RectTransform>();
    rt.anchoredPosition = Vector2.zero;
    rt.sizeDelta = Vector2.zero;

    GlobalManager.Instance.WorldData.MapContextView.SetContext(MapContextView.ContexView.POLITIC);
    Scenario currScenario = GlobalManager.Instance.Scenario;

    foreach (var item in GlobalManager.Instance.scenarious)
    {
      AddScenario(item);
    }

    // The scenario buttons must exist before the current one can be highlighted; the country list
    // is reset before ReloadChoosenCountries builds buttons from it.
    SelectScenarioButton(currScenario);
    currScenario.ResetCountriesList();
    ReloadChoosenCountries();

    StartCoroutine(CheckStartTutorialPopup());

    //Execute first from currentScenario list
    loadTutorial = false;




    // ReloadChoosenCountries already selected the first country; this selects again. In demo mode
    // it picks the first country available for this scenario, and if none is available
    // firstAvaiable stays 0.
    List<string> countries = currScenario.GetCurrentCountriesList();
    if (countries.Count > 0)
    {
      int firstAvaiable = 0;
      if (GlobalManager.Instance.DemoOptions.IsDemoMode)
      {
        for (int i = 0; i < countries.Count; i++)
        {
          if (GlobalManager.Instance.DemoOptions.IsCountryAvailable(countries[i], currScenario.id))
          {
            firstAvaiable = i;
            break;
          }
        }
      }


      SelectCountryButton(countries[firstAvaiable]);
    }
  }

  private IEnumerator CheckStartTutorialPopup()
  {
    // Half a second after start, first-time players are asked whether to play the tutorial; a yes
    // runs ChooseTutorialScenario, a no does nothing.
    yield return new WaitForSeconds(0.5f);

    if (GlobalManager.Instance.IsFirstTimeGame("FIRST_TIME"))
    {
      string question = LanguageManager.Instance.GetValue(GlobalManager.Instance.tutorials.doYouWantStartTutorialKey);
      UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(ChooseTutorialScenario, null, question, string.Empty);
    }
  }

  protected override void OnGuiUpdate()
  {
    prevSelectedPlayer = currSelectedPlayer;
    currSelectedPlayer = GlobalManager.Instance.camSelector.SelectedPlayer;

    // Any change of the camera selection closes the popup, so a confirmation shown for one
    // country, such as the weak-country question, goes away once another is selected.
    if (currSelectedPlayer != prevSelectedPlayer)
    {
      if (UnityUiRoot.Instance.PopupWindow != null)
      {
        UnityUiRoot.Instance.PopupWindow.HideWindow();
      }
    }
  }

  private void FixedUpdate()
  {
    if (GlobalManager.Instance.camSelector != null)
    {
      GlobalPlayer currentSelectedPlayer = GlobalManager.Instance.camSelector.SelectedPlayer;
      bool isCountrySelected = currentSelectedPlayer != null;

      bool isDemo = GlobalManager.Instance.DemoOptions.IsDemoMode;
      // Only in demo mode with a country selected: the start button turns gray for countries not
      // available in this scenario's demo, and stays white in tutorials. Outside demo mode its
      // color is left as it is.
      if (isDemo && isCountrySelected)
      {
        if (GlobalManager.Instance.Scenario.isTutorial)
          startScenarioButton.targetGraphic.color = Color.white;
        else if (GlobalManager.Instance.DemoOptions.IsCountryAvailable(currentSelectedPlayer.Country.id, GlobalManager.Instance.Scenario.id))
          startScenarioButton.targetGraphic.color = Color.white;
        else
          startScenarioButton.targetGraphic.color = Color.gray;
      }
    }
  }

  private void AddCountryToChoose(string countryName, Scenario currentScenario)
  {
    Country country = GlobalManager.Instance.Countries.GetCountry(countryName);

    UiCountryToChoose ctc = Instantiate(chooseCountryPrefab);
    // SetParent keeps the world transform by default, so the local scale is reset to one
    // afterwards; the same happens for scenario buttons.
    ctc.transform.SetParent(chooseCountryRoot);
    ctc.transform.localScale = Vector3.one;
    ctc.SetupCountry(country, currentScenario);
    ctc.ParentMenu = this;
    // Kept in this list so ClearChooseCountries can destroy it and IsCountryInSugestList and
    // StartGame can find it.
    this.countrySelectButtons.Add(ctc);
  }

  private void ClearChooseCountries()
  {
    foreach(UiCountryToChoose country in this.countrySelectButtons)
    {
      Destroy(country.gameObject);
    }

    this.countrySelectButtons.Clear();
  }

  private void AddScenario(Scenario scenario)
  {
    UiScenarioButton ctc = Instantiate(scenarioButtonPrefab);
    ctc.transform.SetParent(this.scenarioRoot);
    ctc.transform.localScale = Vector3.one;
    ctc.ParentMenu = this;
    ctc.SetupScenario(scenario);
    this.scenarioButtons.Add(ctc);
  }

  public void SelectCountryButton(string countryId)
  {
    CameraController camSelector = GlobalManager.Instance.camSelector;

    // An id with no matching player leaves the selection unchanged.
    GlobalPlayer gp = GlobalManager.Instance.Countries.GetPlayerFromCountryId(countryId);
    if (gp != null)
    {
      camSelector.SelectProvince(gp.CapialProvince);
      camSelector.SetTarget(gp.CapialProvince.Pos);


      Scenario.AdditionalCountriesToChoose cotoch = GlobalManager.Instance.Scenario.GetCurrAdditionalCountriesSettings();
      // When the current additional-countries settings ask for it, the country's first additional
      // task set is chosen one frame later.
      if (cotoch != null && cotoch.selectFirstSpecialScenario)
      {
        StartCoroutine(SelectFirstAdditional(gp));
      }
    }
  }

  private IEnumerator SelectFirstAdditional(GlobalPlayer gp)
  {
    // Waits for the end of the frame after the selection, then stores the first additional task
    // manager's id on the country and ticks the matching toggle in the settings panel, if one
    // exists.
    yield return new WaitForEndOfFrame();
    if (gp.Country.AdditionalTasks.Count > 0)
    {
      CountryTaskManager ctm = gp.Country.GetFirstAdditionalTasks();
      if (ctm != null)
      {
        gp.Country.AdditionalTasksId = ctm.ManagerId;

        if (this.scenarioSettings != null)
        {
          this.scenarioSettings.ClickAdditionalFirstToggle();
        }
      }
    }
  }

  public bool IsCountryInSugestList(Country country)
  {
    if (this.countrySelectButtons.Count > 0)
    {

      // Matches by reference against the countries of the currently built buttons.
      foreach (UiCountryToChoose ctc in this.countrySelectButtons)
      {
        if (ctc.CurrentCountry == country)
        {
          return true;
        }
      }
    }

    return false;
  }

  public void ChangeCountriesList()
  {
    Scenario scenario = GlobalManager.Instance.Scenario;
    // Moves the scenario to its next countries list; the rebuild also selects the first country of
    // the new list.
    scenario.NextCountriesList();

    ReloadChoosenCountries();
  }

  private void ReloadChoosenCountries()
  {
    Scenario scenario = GlobalManager.Instance.Scenario;

    this.ClearChooseCountries();

    // The additional-countries button is shown only when the scenario has such lists; its label is
    // taken from the current settings.
    this.additionalCountriesButton.SetActive(scenario.HaveAdditionalCountries);
    Scenario.AdditionalCountriesToChoose cotoch = scenario.GetCurrAdditionalCountriesSettings();
    if (cotoch != null)
    {
      this.additionalCountriesButtonText.text = cotoch.NameText;
    }


    List<string> countries = scenario.GetCurrentCountriesList();

    for(int i = 0; i < countries.Count; i++)
    {
      this.AddCountryToChoose(countries[i], scenario);
    }

    if (countries.Count > 0)
    {
      this.SelectCountryButton(countries[0]);
    }
  }

  private void ChooseTutorialScenario()
  {
    Scenario ts = null;

    // Uses the first scenario flagged as tutorial; with none, nothing happens.
    foreach (var item in GlobalManager.Instance.scenarious)
    {
      if (item.isTutorial)
      {
        ts = item;
        break;
      }
    }


    if (ts != null)
    {
      loadTutorial = true;
      ChooseScenario(ts);
    }
  }

  public void ChooseScenario(Scenario newScenario)
  {
    // Fake scenarios are ignored entirely.
    if (!newScenario.isFakeSceneario)
      StartCoroutine(ChooseScenarioCorutine(newScenario));
  }

  private IEnumerator ChooseScenarioCorutine(Scenario newScenario)
  {
    GlobalManager glManager = GlobalManager.Instance;

    // Picking the scenario already loaded skips the reload and only starts the game when the
    // tutorial flag is set.
    if (GlobalManager.Instance.Scenario != newScenario)
    {
      UiWaitingScreen.Instance.Show();

      // Three frames pass after showing the waiting screen so it can appear before the scenario
      // change runs.
      yield return new WaitForEndOfFrame();
      yield return new WaitForEndOfFrame();
      yield return new WaitForEndOfFrame();

      SelectScenarioButton(newScenario);

      // The scenario is set, changed and the timer restarted in this order; the current scenario
      // is then read again from GlobalManager before its country list is rebuilt.
      glManager.SetScenario(newScenario.id);
      glManager.ChangeScenario();
      glManager.timer.StartNew();

      Scenario currentScenario = GlobalManager.Instance.Scenario;
      currentScenario.ResetCountriesList();
      this.ReloadChoosenCountries();

      UiWaitingScreen.Instance.Hide();
      if (loadTutorial)
      {
        loadTutorial = false;
        StartGame();
      }
    }
    else if (loadTutorial)
    {
      loadTutorial = false;
      StartGame();
    }
  }

  public void SelectScenarioButton(Scenario scenario)
  {
    foreach(var item in this.scenarioButtons)
    {
      if (item.CurrentScenario == scenario)
      {
        item.SetToggleState(true);
      }
      else
      {
        item.SetToggleState(false);
      }
    }
  }

  public void BackToMenu()
  {
    LoadingManager.Instance.GoToMenuScene();
  }

  public void StartGame()
  {
    // Each check below that fails returns without starting; only the last one can defer the start
    // to a popup.
    this.selectedPlayer = GlobalManager.Instance.camSelector.SelectedPlayer;
    //tutorial always must have some country selected
    UiCountryToChoose ctoc = null;
    if (this.countrySelectButtons.Count > 0)
    {
      ctoc = this.countrySelectButtons[0];
    }

    // A tutorial limited to its suggest list always plays the first suggested country, whatever
    // the camera selects.
    if (GlobalManager.Instance.Scenario.CountriesCanBeSelectedOnlyFromSugestList && GlobalManager.Instance.Scenario.isTutorial && ctoc != null)
    {
      this.selectedPlayer = GlobalManager.Instance.Countries.GetPlayerFromCountryId(ctoc.CurrentCountry.id);
    }

    if (this.selectedPlayer != null && this.selectedPlayer.Country.cantBePlayed)
    {
      return;
    }

    // With nothing selected this clicks the first suggested country, but selectedPlayer was read
    // earlier, so the next check still returns and this call does not start the game.
    if (this.selectedPlayer == null)
    {
      if (ctoc != null)
      {
        ctoc.SelectCountry();
      }
      else
      {
        return;
      }
    }

    if (this.selectedPlayer == null || (GlobalManager.Instance.Scenario.CountriesCanBeSelectedOnlyFromSugestList && !this.IsCountryInSugestList(this.selectedPlayer.Country)))
    {
      return;
    }

    // Demo limits are skipped for tutorials; the notice is not shown twice while a popup is open.
    if (!GlobalManager.Instance.Scenario.isTutorial && !GlobalManager.Instance.DemoOptions.CanStartGame(this.selectedPlayer))
    {
      if (!UnityUiRoot.Instance.PopupWindow.IsWindowVisible)
      {
        UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, GlobalManager.Instance.DemoOptions.NotInDemoString);
      }

      return;
    }

    // On false a confirmation popup is already showing, and its yes answer starts the game through
    // StartWinthPoorCountry.
    if (this.CheckIfCountryIsStrongEnought())
    {
      StartCoroutine(this.StartGameCorutine());
    }
  }

  private bool CheckIfCountryIsStrongEnought()
  {
    // Mean of the two star counts, e.g. economy 3 and military 0 give 1.5, which is below the
    // default level of 2 and triggers the popup.
    float averange = this.economyStars.StarNr + this.militaryStars.StarNr;
    averange *= 0.5f;

    bool populartePopup = false;
    bool blockMember = false;

    if (averange < this.poorCountryAverangeStarsLevel)
    {
      populartePopup = true;
    }

    // Playing a block member that is not its leader also needs confirmation, since that country
    // leaves its block when the game starts.
    if (this.selectedPlayer.MemberOfBlock != null && this.selectedPlayer.MemberOfBlock.Leader != this.selectedPlayer)
    {
      blockMember = true;
    }

    if (populartePopup || blockMember)
    {

      string s = LanguageManager.Instance.GetValue(this.poorCountryPopupTitleKey);
      string ss = string.Empty;
      if (populartePopup)
      {
        ss += LanguageManager.Instance.GetValue(this.poorCountryPopupDescriptionKey);
      }

      // When both warnings apply their texts are joined with blank lines under one title.
      if (populartePopup && blockMember)
      {
        ss += "\n\n\n";
      }

      if (blockMember)
      {
        ss += LanguageManager.Instance.GetValue(this.blockMemberPopupDescriptionKey);
      }

      UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(this.StartWinthPoorCountry,null, s, ss);
      return false;
    }

    return true;
  }

  private void StartWinthPoorCountry()
  {
    StartCoroutine(this.StartGameCorutine());
  }

  private IEnumerator StartGameCorutine()
  {
    GlobalManager glManager = GlobalManager.Instance;

    UiWaitingScreen.Instance.Show();

    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    
    if (this.selectedPlayer != null)
    {
      GlobalManager.Instance.SetMainPlayer(this.selectedPlayer);
      Block spB = this.selectedPlayer.MemberOfBlock;
      // A non-leader member leaves its block before the game starts, as the block-member popup
      // text warns.
      if (spB != null && spB.Leader != this.selectedPlayer)
      {
        GlobalManager.Instance.blocks.LeavePlayerFromBlock(this.selectedPlayer, spB, false);
      }

      glManager.StartActualGame(false);
    }

    // The waiting screen is hidden even when no player was selected and no game started.
    UiWaitingScreen.Instance.Hide();
  }
}
