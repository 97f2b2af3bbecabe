/*
 * Drives the window that confirms a newly created war theatre. Show stores the theatre and gives
 * it to the army view. It builds the title from the defender's name, applies the defend layout,
 * decides whether to unpause on accept and resets the preset cycle. Accept commits the theatre,
 * and only accept may resume the timer. Cancel ends it through the war. Fixed unit-level presets
 * cycle on each click and set every unit count in the army view to the preset's state level.
 */
#region Using

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

#endregion


public class UiCreateTheatreWindow : UiBaseWindow
{

  #region Types

  [System.Serializable]
  public class FixedUnitLevel
  {
    public string name;
    public string nameKey;
    public float stateLevel;

    public void Localize()
    {
      name = LanguageManager.Instance.GetValue(nameKey);
    }
  }

  #endregion


  #region Fields

  [SerializeField]
  private GameObject costRoot;

  [SerializeField]
  private Text totalTime;

  [SerializeField]
  private Text moneyCost;

  [SerializeField]
  private Text apCost;

  [SerializeField]
  private UiTheatreArmyView armyView;

  [SerializeField]
  private Button acceptButton;

  [SerializeField]
  private Button closeButton;

  [SerializeField]
  private Text windowTitleLabel;

  [SerializeField]
  private string windowTitleKey = "CREATE_WAR_THEATRE";

  [SerializeField]
  private Text fixedLevelText;

  [Space]
  [SerializeField]
  private List<FixedUnitLevel> fixedLevels = new List<FixedUnitLevel>();

  #endregion


  #region Variables

  protected TheatreOfWar curTheatre;
  private bool unpauseAfterHide;
  /// <summary>
  /// Index of the next preset to apply. It wraps back to 0 after the last one.
  /// </summary>
  private int fixedLevelIdx = 0;

  #endregion


  #region Accessors

  public List<FixedUnitLevel> FixedLevels
  {
    get { return fixedLevels; }
  }

  public TheatreOfWar CurTheatre
  {
    get { return curTheatre; }
  }

  public FixedUnitLevel CurrFixedLevel
  {
    get
    {
      if (fixedLevels.Count > 0)
      {
        // Returns null when no presets are configured.
        return fixedLevels[fixedLevelIdx];
      }
      return null;
    }
  }

  #endregion


  #region Overrides

  public override void OnSpawn()
  {
    // Registers this window on the UI root and localizes each preset name once.
    UnityUiRoot.Instance.CreateTheatreWindow = this;
    foreach (var lvl in fixedLevels)
    {
      lvl.Localize();
    }
  }

  void Update()
  {
    if (CurrFixedLevel != null)
    {
      // Refreshed every frame, so the label always names the preset that the next click will
      // apply.
      fixedLevelText.text = CurrFixedLevel.name;
    }
  }
  #endregion


  #region Logic

  public void Show(TheatreOfWar warTheatre)
  {
    var player = GlobalManager.Instance.Player;
    curTheatre = warTheatre;
    armyView.CurTheatre = warTheatre;
    var defender = warTheatre.RightSidePlayer.Player;

    string defenderName;
    // A temporary, non-riot defender during terrorism is named with the terrorist name text,
    // formatted with its first province's name.
    if (defender.IsTemporaryPlayer && !defender.IsRiotPlayer && CurTheatre.War.CurrentTerrorism != null)
    {
      string key = CurTheatre.War.CurrentTerrorism.CurrentTerrorismManager.TerroristNameKey;
      defenderName = string.Format(LanguageManager.Instance.GetValue(key), defender.Provinces[0].Prov.interialName);
    }
    else
    {
      defenderName = defender.Country.interialName;
    }
    windowTitleLabel.text = string.Format(LanguageManager.Instance.GetValue(windowTitleKey), defenderName);

		SetupHumanDefend();

    // With an AI attacking leader, accepting always unpauses. With a human leader, accepting
    // unpauses only if the timer was running when the window opened.
    if (!warTheatre.War.AttackersLider.IsHumanPlayer)
    {
      unpauseAfterHide = true;
    }
    else
    {
      unpauseAfterHide = !GlobalManager.Instance.timer.IsPaused;
    }

    // This resets the cycle so the first click applies the first preset.
    fixedLevelIdx = 0;

    Show();
  }


  /// <summary>
  /// Shows days and costs, and greys out and disables accept when the player lacks the action
  /// points to start the theatre.
  /// </summary>
  private void SetupHumanAttack()
  {
		var player = GlobalManager.Instance.Player;

    costRoot.SetActive(true);
    totalTime.text = curTheatre.DayToExecute.ToString();
    SetupSuppliesLabel(moneyCost, curTheatre.StartingMoneyCost, player.Economy.Money.ParameterValue, false);
    SetupSuppliesLabel(apCost, curTheatre.StartingAPCost, player.ActionPoints.ParameterValue, true);

    if (curTheatre.IsPlayerHaveApToStartTheatre())
    {
      acceptButton.targetGraphic.color = Color.white;
      acceptButton.enabled = true;
    }
    else
    {
      acceptButton.targetGraphic.color = Color.gray;
      acceptButton.enabled = false;
    }

    closeButton.gameObject.SetActive(true);
  }

  /// <summary>
  /// The defend layout hides costs, enables accept and hides close, so the theatre can only be
  /// accepted.
  /// </summary>
  private void SetupHumanDefend()
	{
		costRoot.SetActive(false);
    acceptButton.targetGraphic.color = Color.white;
    acceptButton.enabled = true;

    closeButton.gameObject.SetActive(false);
  }


  public void TheatreAccept()
  {
    if (curTheatre != null)
    {
      curTheatre.TheatreAccept(true);
      // Clearing the theatre makes a second accept or cancel skip the theatre call.
      curTheatre = null;
      armyView.CurTheatre = null;
    }

    if (unpauseAfterHide)
    {
      GlobalManager.Instance.timer.Unpause();
    }

    HideWindow();
  }


  public void TheatreCancel()
  {
    if (curTheatre != null)
    {
      curTheatre.War.EndTheatre();
      curTheatre = null;
      armyView.CurTheatre = null;
    }

    HideWindow();
  }


  /// <summary>
  /// Applies the current preset and then advances. With three presets, successive clicks apply 0,
  /// 1, 2, 0.
  /// </summary>
  public void SetFixedLevel()
  {
    if (CurrFixedLevel != null)
    {
      armyView.SetAllUnitsNumbersToState(CurrFixedLevel.stateLevel);

      NextFixedLevel();
    }
  }


  /// <summary>
  /// Shows min(have, needed)/needed. With have 30, needed 50 and canBeRed set, it shows red
  /// "30/50". With have 80, it shows white "50/50". Nothing is written unless CheckLabel returns
  /// true.
  /// </summary>
  public void SetupSuppliesLabel(Text label, int needed, int have, bool canBeRed)
  {
    int currSupplies = Mathf.Min(have, needed);

    bool changed = CheckLabel(label, needed);
    if (changed)
    {
      if (needed <= have || !canBeRed)
      {
        label.color = Color.white;
      }
      else
      {
        label.color = Color.red;
      }

      label.text = string.Format("{0}/{1}", currSupplies.ToString(), needed.ToString());
    }
  }

  private void NextFixedLevel()
  {
    fixedLevelIdx++;
    if (fixedLevelIdx >= fixedLevels.Count)
    {
      fixedLevelIdx = 0;
    }
  }

  #endregion

}
