/*
 * Lists one side of a war theatre: the owner's flag, a count view for every unit definition in the
 * game data, and rows of units an operation needs. The count views are built once in Awake and
 * read the side's army through CurArmy on every refresh. isLeftTheatrePlayer picks both the left
 * or right army and the attack or defence forces.
 */
#region Using


using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnitListByCategoryType = System.Collections.Generic.Dictionary<MilitaryUnit.UnityType, System.Collections.Generic.List<TheatreUnits>>;

#endregion


public class UiSimpleArmyList : UiBasicView
{

  #region Fields

  [SerializeField]
	private Image armyFlag;

  [SerializeField]
  private UiSimpleUnitView unitInTheatrePrefab;

  [SerializeField]
  private GameObject unitsListRoot;

  [Space]
  [SerializeField]
  private GameObject neededUnitsListRoot;

  [SerializeField]
  private UiOperationNeededUnit neededUnitPrefab;

  #endregion


  #region Variables

  private TheatreOfWar curTheatre;

  /// <summary>
  /// True selects the left side's army and attack forces. False selects the right side's army and
  /// defence forces.
  /// </summary>
  [SerializeField]
  bool isLeftTheatrePlayer = true;

  List<UiSimpleUnitView> unitViews = new List<UiSimpleUnitView>();
  /// <summary>
  /// One pool is reused for whichever side's forces this list shows.
  /// </summary>
  List<UiOperationNeededUnit> unitsAttack = new List<UiOperationNeededUnit>();

  #endregion


  #region Accessors

  public TheatreOfWar CurTheatre
  {
    get { return curTheatre; }
    set
    {
      curTheatre = value;
    }
  }

  public TheatreArmy CurArmy
  {
    get {
      // Returns null until a theatre is assigned.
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

  #endregion


  #region Overrides 


  protected override void Awake()
  {
    base.Awake();
    var war = GlobalManager.Instance.war;
    // One view is created per unit definition, once. Later refreshes only update the counts.
    foreach (var munit in GlobalManager.Instance.Data.units)
    {
      var view = Instantiate(unitInTheatrePrefab);
      view.transform.SetParent(unitsListRoot.transform);
      view.transform.localScale = Vector3.one;
      view.Load(munit, this);
      unitViews.Add(view);
    }
  }

  protected void OnEnable()
  {
    // Refreshing on enable keeps the counts current each time the list is shown.
    UpdateMe();
  }

  #endregion


  #region Main methods

  public override void UpdateMe()
  {
    // The flag keeps its previous sprite when there is no army or no owning player.
    if (CurArmy != null && CurArmy.ArmyOwner.Player != null)
    {
      armyFlag.sprite = CurArmy.ArmyOwner.Player.Country.flagSprite;
    }

    for (int i = 0; i < unitViews.Count; i++)
    {
      unitViews[i].UpdateUnitView();
    }
  }

  public void ShowNeededOperationUnits(Operation operation, TheatreParticipator theatreParticipator)
  {
    if (neededUnitPrefab != null)
    {
      if (isLeftTheatrePlayer)
      {
        SetNeededUnits(operation, TheatreOfWar.ConflictSide.Attacker, theatreParticipator);
      }
      else
      {
        SetNeededUnits(operation, TheatreOfWar.ConflictSide.Defender, theatreParticipator);
      }
    }
  }

  void SetNeededUnits(Operation operation, TheatreOfWar.ConflictSide conflictSide, TheatreParticipator theatreParticipator)
  {
    List<Operation.NeededForce> sideForces = null;
    List<UiOperationNeededUnit> sideNeededUnits = unitsAttack;
    if (conflictSide == TheatreOfWar.ConflictSide.Attacker)
    {
      sideForces = operation.neededAttackForces;
    }
    else
    {
      sideForces = operation.neededDefenceForces;
    }

    // Grows the row pool to the number of forces. With 2 rows and 4 forces, 2 are added, and
    // surplus rows are hidden below.
    if (sideNeededUnits.Count < sideForces.Count)
    {
      int missingUnits = sideForces.Count - sideNeededUnits.Count;
      for (int i = 0; i < missingUnits; i++)
      {
        var unit = Instantiate(neededUnitPrefab);
        unit.transform.SetParent(neededUnitsListRoot.transform);
        unit.transform.localScale = Vector3.one;
        sideNeededUnits.Add(unit);
      }
    }

    // The attack side reads the given participator's army, and the defence side reads its
    // opponent's army.
    TheatreParticipator sideParticipator = (conflictSide == TheatreOfWar.ConflictSide.Attacker) ? theatreParticipator : theatreParticipator.Opponent;
    List<TheatreUnits> theatreUnits = sideParticipator.CurrentArmy.GetTheatreUnits();
    for (int i = 0; i < sideNeededUnits.Count; i++)
    {
      var unit = sideNeededUnits[i];
      if (i < sideForces.Count)
      {
        unit.gameObject.SetActive(true);
        Operation.NeededForce force = sideForces[i];
        // Forces are matched to army units by id. When no unit matches, the row gets a null unit
        // and 0 available.
        TheatreUnits theatreUnit = theatreUnits.Find((TheatreUnits tempUnit) => { return tempUnit.UnitDefinition.id == force.unitID; });

        int playerUnitsAmount = theatreUnit != null ? theatreUnit.AvailableUnits : 0;
        unit.RefreshSelectOperation(theatreUnit, force, operation, playerUnitsAmount);
      }
      else
      {
        unit.gameObject.SetActive(false);
      }
    }
  }

  #endregion

}
