/*
 * Shows one side's units in a theatre of war, one row per unit type from the game data, and lets
 * the player move units between home and the theatre with a slider. Choosing a unit opens the
 * slider between the fewest and the most units that can be there. Accepting moves the difference
 * from the starting value, and closing hides the slider. A running game is paused while the slider
 * is open and unpaused when it closes. CanChangeUnits is checked on every action, so a side that
 * becomes locked loses its open slider on the next refresh.
 */
#region Using

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

#endregion


// Units of one side of a theatre of war; a unit's slider adds units to the theatre or recalls them.
public class UiTheatreArmyView : UiBasicView
{

  #region Fields

  // left or right is defined by value in TheatreParticipator object (which is true when player is left)
  [SerializeField]
  private bool isLeftTheatrePlayer = true;

  /// <summary>
  /// When set, opening the slider pauses a running timer; the game is later unpaused only if this
  /// view made the pause.
  /// </summary>
  [SerializeField]
  private bool shouldPauseGame = true;

  [SerializeField]
  private UiTheatreUnitView unitInTheatrePrefab;

  [SerializeField]
  private GameObject unitsListRoot;

  [Space]
  [SerializeField]
  private GameObject sliderRoot;

  [SerializeField]
  private Slider unitsSlider;

  [SerializeField]
  private Text sliderUnitName;

  [SerializeField]
  private Text sliderNumbers;

  [SerializeField]
  private Button sliderAcceptButton;

  [SerializeField]
  private Button sliderCancelButton;

  [Space]
  [SerializeField]
  private UiSupportRiotersButton supportRiotersButton;

  #endregion


  #region Variables

  private TheatreOfWar curTheatre;
  private List<UiTheatreUnitView> unitViews = new List<UiTheatreUnitView>();

  /// <summary>
  /// sliderUnit is non-null only while a slider edit is open; sliderStartValue is the theatre
  /// amount when it opened, and pausedBySlider records whether this view owns the current pause.
  /// </summary>
  private MilitaryUnit sliderUnit;
  private int sliderStartValue;
  private bool pausedBySlider;

  #endregion


  #region Accessors

  public TheatreOfWar CurTheatre
  {
    get { return curTheatre; }
    // A new theatre drops any open edit before refreshing, so a slider never applies to a
    // different army.
    set
    {
      curTheatre = value;
      CloseAddRecallUnitsSlider();
      UpdateMe();
    }
  }

  public TheatreArmy CurArmy
  {
    get
    {
      if (CurTheatre == null)
      {
        return null;
      }
      if (isLeftTheatrePlayer)
      {
        return CurTheatre.LeftSidePlayer.CurrentArmy;
      }
      else
      {
        return CurTheatre.RightSidePlayer.CurrentArmy;
      }
    }
  }

  public bool IsLocked { get; set; }

  public bool CanChangeUnits
  {
    get
    {
      TheatreArmy army = CurArmy;
      if (IsLocked || army == null || army.ArmyOwner == null)
      {
        return false;
      }

      // The right side can be edited only in the war debug mode.
      if (!isLeftTheatrePlayer && !GlobalManager.Instance.war.debugWarMode)
      {
        return false;
      }

      TheatreParticipator opponent = army.ArmyOwner.Opponent;
      // Editing is refused only when the opponent is a riot player whose rioters a human controls.
      return opponent == null || opponent.Player == null || !opponent.Player.IsRiotPlayer || !opponent.IsRiotControlledByHuman;
    }
  }

  #endregion


  #region Overrides

  protected override void Awake()
  {
    base.Awake();
    // One row per unit type is built once, on wake; later updates refresh these rows instead of
    // rebuilding them.
    foreach (var munit in GlobalManager.Instance.Data.units)
    {
      var view = Instantiate(unitInTheatrePrefab);
      view.transform.SetParent(unitsListRoot.transform);
      view.transform.localScale = Vector3.one;
      view.Load(munit, this);
      unitViews.Add(view);
    }

    unitsSlider.wholeNumbers = true;
    unitsSlider.onValueChanged.AddListener(OnSliderValueChange);
    sliderAcceptButton.onClick.AddListener(AcceptTransfer);
    sliderCancelButton.onClick.AddListener(CloseAddRecallUnitsSlider);
    if (supportRiotersButton != null)
    {
      supportRiotersButton.GetComponent<Button>().onClick.AddListener(SupportRioters);
    }
    sliderRoot.SetActive(false);
  }

  protected void OnEnable()
  {
    UpdateMe();
  }

  public override void UpdateMe()
  {
    for (int i = 0; i < unitViews.Count; i++)
    {
      unitViews[i].UpdateUnitView();
    }

    // A refresh closes the slider if editing has stopped being allowed since it opened.
    if (sliderUnit != null && !CanChangeUnits)
    {
      CloseAddRecallUnitsSlider();
    }
  }

  #endregion


  #region Main methods

  public void ShowAddRecallUnitsSlider(MilitaryUnit mUnit)
  {
    if (!CanChangeUnits || mUnit.isTransportUnit)
    {
      return;
    }

    TheatreArmy army = CurArmy;
    // When the army needs further transport and no transport units are available, no slider opens.
    if (army.IsFurtherTransportRequired && !army.TransportUnitsAvailable())
    {
      return;
    }

    int minValue, maxValue;
    int currValue = GetUnitsRange(mUnit, out minValue, out maxValue);

    sliderUnit = mUnit;
    sliderStartValue = currValue;
    sliderUnitName.text = mUnit.interialName;
    unitsSlider.minValue = minValue;
    unitsSlider.maxValue = maxValue;
    unitsSlider.value = currValue;
    UpdateSliderNumbers();

    if (shouldPauseGame && !pausedBySlider && !GlobalManager.Instance.timer.IsPaused)
    {
      GlobalManager.Instance.timer.Pause();
      pausedBySlider = true;
    }

    sliderRoot.SetActive(true);
  }

  public void AcceptTransfer()
  {
    if (sliderUnit != null && CanChangeUnits)
    {
      // The slider value is the target amount, so only the difference is moved: start 4 and slider
      // 7 adds 3, while slider 1 recalls 3.
      MoveUnits(sliderUnit, Mathf.RoundToInt(unitsSlider.value) - sliderStartValue);
    }

    CloseAddRecallUnitsSlider();
    UpdateMe();
  }

  public void CloseAddRecallUnitsSlider()
  {
    sliderUnit = null;
    HideSlider();
  }

  public void HideSlider()
  {
    if (sliderRoot != null)
    {
      sliderRoot.SetActive(false);
    }

    // Unpauses only a pause this view made, so a game the player paused stays paused.
    if (pausedBySlider)
    {
      GlobalManager.Instance.timer.Unpause();
      pausedBySlider = false;
    }
  }

  /// <summary>
  /// Sets the units of every kind in the theatre to the given part (0..1) of all the units that can be there.
  /// </summary>
  public void SetAllUnitsNumbersToState(float stateLevel)
  {
    if (!CanChangeUnits)
    {
      return;
    }

    CloseAddRecallUnitsSlider();
    foreach (var munit in GlobalManager.Instance.Data.units)
    {
      // Transport units and unit types this army has no entry for are left unchanged.
      if (munit.isTransportUnit || CurArmy.GetUnits(munit) == null)
      {
        continue;
      }

      int minValue, maxValue;
      int currValue = GetUnitsRange(munit, out minValue, out maxValue);
      // Example: maxValue 10 and stateLevel 0.5 give 5, clamped into the minValue to maxValue
      // range; with 3 there now, 2 more are added.
      int newValue = Mathf.Clamp(Mathf.RoundToInt(maxValue * stateLevel), minValue, maxValue);
      MoveUnits(munit, newValue - currValue);
    }

    UpdateMe();
  }

  public void UpdateRiotButton()
  {
    if (supportRiotersButton == null)
    {
      return;
    }

    TheatreParticipator owner = CurArmy != null ? CurArmy.ArmyOwner : null;
    // Riot support is shown only when the owner's riot is human controlled; otherwise the button
    // gets null.
    supportRiotersButton.RiotSupport = (owner != null && owner.IsRiotControlledByHuman) ? owner.RiotSupport : null;
    supportRiotersButton.UpdateGUI();
  }

  private void SupportRioters()
  {
    if (CurArmy != null && !IsLocked)
    {
      CurArmy.ArmyOwner.SupportRiotArmy();
      UpdateRiotButton();
      UpdateMe();
    }
  }

  private void MoveUnits(MilitaryUnit mUnit, int changedValue)
  {
    if (changedValue > 0)
    {
      CurArmy.AddUnits(mUnit, changedValue, false);
    }
    else if (changedValue < 0)
    {
      CurArmy.RecallUnits(mUnit, Mathf.Abs(changedValue));
    }
  }

  // units in the theatre now; the least there can be (all recalled) and the most (all sent from home)
  private int GetUnitsRange(MilitaryUnit mUnit, out int minValue, out int maxValue)
  {
    TheatreUnits units = CurArmy.GetUnits(mUnit);
    int currValue = units.UnitsAmount;
    int toRecall = CurArmy.GetUnitsNrToTransport(false, mUnit, curTheatre, false);
    int toAdd = CurArmy.GetUnitsNrToTransport(true, mUnit, curTheatre, true);
    // Example: 5 units in the theatre, 3 that can be recalled and 4 that can be sent give a range
    // of 2 to 9; the Max calls keep the bottom at 0 or above and the top at currValue or above.
    minValue = Mathf.Max(0, currValue - toRecall);
    maxValue = currValue + Mathf.Max(0, toAdd);
    return currValue;
  }

  private void OnSliderValueChange(float value)
  {
    UpdateSliderNumbers();
  }

  private void UpdateSliderNumbers()
  {
    // Shows the target amount over the maximum, for example "7/9".
    sliderNumbers.text = string.Format("{0}/{1}", Mathf.RoundToInt(unitsSlider.value).ToString(), Mathf.RoundToInt(unitsSlider.maxValue).ToString());
  }

  #endregion

}
