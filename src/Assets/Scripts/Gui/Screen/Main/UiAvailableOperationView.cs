/*
 * Shows a modal panel of the operations a theatre participator can start.
 * CreateAvailableOperations pauses the timer and remembers whether it was already paused. It then
 * shows the stacked background blend, locks the parent window, fills a pool of starter views and
 * selects the first visible starter. CloseMe undoes each of those steps. UpdateOperations only
 * grows the starter pool and hides starters beyond the current count. SelectOperationInfo moves
 * the highlight and refreshes the name label and both army lists for the chosen operation.
 */
#region Using

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using UnitListByCategoryType = System.Collections.Generic.Dictionary<MilitaryUnit.UnityType, System.Collections.Generic.List<TheatreUnits>>;

#endregion


public class UiAvailableOperationView : UiBasicView
{

  #region Fields

  [SerializeField]
  private GameObject operationsRoot;

  [SerializeField]
  private UiOperationStarter operationStarterPrefab;

  [SerializeField]
  private Scrollbar scrollBar;

  [SerializeField]
  private GameObject noTransportWarrning;

  [Space]
  [SerializeField]
  private Text currOperationName;

  [SerializeField]
  private UiSimpleArmyList armyViewOne;

  [SerializeField]
  private UiSimpleArmyList armyViewTwo;

  #endregion

  #region Variables

  private TheatreParticipator theatreParticipator;

  private List<UiOperationStarter> operationStartersList = new List<UiOperationStarter>();

  /// <summary>
  /// Lets CloseMe resume the timer only when it was running before this panel opened.
  /// </summary>
  private bool pauseBeforeShow;

  private UiOperationStarter selectedOperationView;

  #endregion


  #region Accessors

  public UiOperationStarter SelectedOperationView
  {
    get { return selectedOperationView; }
  }

  public UiRunningTheatreView ParentWindow
  {
    get;
    set;
  }

  public bool IsVisble
  {
    get
    {
      return this.gameObject.activeSelf;
    }
  }

  #endregion


  #region MainMethods

  public void CreateAvailableOperations(TheatreParticipator targetTheatreParticipator)
  {
    var timer = GlobalManager.Instance.timer;
    // This must be read before Pause, or it would always record true.
    pauseBeforeShow = timer.IsPaused;
    timer.Pause();

    gameObject.SetActive(true);

    theatreParticipator = targetTheatreParticipator;
    UpdateOperations();
    UnityUiRoot.Instance.BackgroundBlend.ShowStacked();

    if (ParentWindow != null)
    {
      ParentWindow.IsLocked = true;
    }

    // Both army lists take the theatre before the selection below asks them to show needed units.
    armyViewOne.CurTheatre = targetTheatreParticipator.CurrentTheatre;
    armyViewTwo.CurTheatre = targetTheatreParticipator.CurrentTheatre;

    // The first active starter is selected. If every starter is hidden, the earlier selection is
    // kept.
    for (int i = 0; i < operationStartersList.Count; i++)
    {
      if (operationStartersList[i].gameObject.activeSelf)
      {
        SelectOperationInfo(operationStartersList[i]);
        break;
      }
    }
  }

  public override void UpdateMe()
  {
    // Refreshes happen only after CreateAvailableOperations has set a participator.
    if (theatreParticipator != null)
    {
      UpdateOperations();
    }
  }

  public void CloseMe()
  {
    this.gameObject.SetActive(false);

    if (!pauseBeforeShow)
    {
      GlobalManager.Instance.timer.Unpause();
    }

    UnityUiRoot.Instance.BackgroundBlend.CloseStacked();

    if (ParentWindow != null)
    {
      ParentWindow.IsLocked = false;
    }
  }

  void UpdateOperations()
  {
    List<Operation> operationList = theatreParticipator.GetAvailableOperations();
    // Operations that the opponent has won are flagged as revenge, unless they are static
    // operations.
    List<Operation> currOperationOnCooldown = theatreParticipator.Opponent.OperationsWon;

    // Starters are created but never destroyed. With 3 starters and 5 operations, 2 are added.
    // With 5 starters and 3 operations, the last 2 are hidden.
    if (operationStartersList.Count < operationList.Count)
    {
      int missingStarters = operationList.Count - operationStartersList.Count;
      for (int i = 0; i < missingStarters; i++)
      {
        var starter = Instantiate(operationStarterPrefab);
        starter.transform.SetParent(operationsRoot.transform);
        starter.transform.localScale = Vector3.one;
        operationStartersList.Add(starter);
      }
    }

    for (int i = 0; i < operationStartersList.Count; i++)
    {
      UiOperationStarter starter = operationStartersList[i];
      if (i < operationList.Count)
      {
        Operation tempOperation = operationList[i];
        starter.gameObject.SetActive(true);
        bool revenge = currOperationOnCooldown.Contains(tempOperation) && !tempOperation.isStaticOperation;
 
        starter.SetOperation(tempOperation, theatreParticipator, this);

        starter.SetRevenge(revenge);
        starter.UpdateAdvantage();
      }
      else
      {
        starter.gameObject.SetActive(false);
      }
    }

    int progress = theatreParticipator.CurrentTheatre.GetProgressForParticipator(theatreParticipator);
    bool requireTransportUnit = theatreParticipator.CurrentArmy.IsTransportUnitRequired;
    // A negative progress value counts as attacking. The warning is hidden when no transport is
    // required, when transport units are available, or when the participator is attacking.
    bool isAttacker = progress < 0;

    bool isEnabled = !requireTransportUnit || theatreParticipator.CurrentArmy.TransportUnitsAvailable() || isAttacker;
    noTransportWarrning.SetActive(!isEnabled);
  }

  public void SelectOperationInfo(UiOperationStarter operationView)
  {
    // Selecting the view that is already selected changes nothing.
    if (selectedOperationView != operationView)
    {
      if (selectedOperationView != null)
      {
        selectedOperationView.SetOperationAsSelected(false);
      }

      if (operationView != null)
      {
        operationView.SetOperationAsSelected(true);
      }

      if (currOperationName != null)
      {
        currOperationName.text = operationView.CurrentOperation.interialName;
      }

      selectedOperationView = operationView; 
      // Each army list shows attack or defence needs according to its own side setting.
      if (selectedOperationView != null && selectedOperationView.CurrentOperation != null)
      {
        armyViewOne.ShowNeededOperationUnits(operationView.CurrentOperation, theatreParticipator);
        armyViewTwo.ShowNeededOperationUnits(operationView.CurrentOperation, theatreParticipator);
      }
    }
  }
  #endregion

}
