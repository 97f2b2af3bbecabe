/*
 * Per-operation settings score how attractive each country is as a target for an AI spy or program
 * action. GetPointsForPlayer adds several terms for a target. These are a fixed value for the
 * target's political system, AnimationCurve lookups for distance between capitals, target GDP,
 * target and initiator warmonger values and mutual relation, and flat bonuses when the target is
 * at war or human. GetDebugInfo builds the same terms as text. LastTimeUsed and DayWhenActive hold
 * the cooldown day, and GetCopy duplicates the settings.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// This class is a container for best candidate picking settings.
/// </summary>
[Serializable]
public class AISpySettings
{
  /// <summary>
  /// Gets or sets the initiator system.
  /// </summary>
  /// <value>The initiator system.</value>
  [SerializeField]
  private PoliticSystem.Type initiatorSystem;
  
  /// <summary>
  /// Gets or sets the operation type.
  /// </summary>
  /// <value>The type of the operation.</value>
  [SerializeField]
  private Program.ProgramType operationType;

	/// <summary>
	/// If only adjecent countries will be candidates
	/// </summary>
	[SerializeField]
	private bool onlyForAdjacentCountries;

	[SerializeField]
	private bool requiresStockExchange;
	
	[SerializeField]
	private bool requiresNuclearWarheads;

	[SerializeField]
	private bool requiresBlock;

  /// <summary>
  /// GetSystemPoints uses the first entry whose type matches the target's system; a system with no
  /// entry scores 0.
  /// </summary>
  [SerializeField]
  private List<SystemPoints> opponentSystemPoints = new List<SystemPoints>();

    /// <summary>
    /// Number of days when this action is completely ignored after use
    /// </summary>
    [SerializeField]
    private int actionCooldown;
    /// <summary>
    /// Only LastTimeUsed writes this; it stays 0 until then.
    /// </summary>
    [SerializeField]
    private int dayWhenActive;

    [SerializeField]
    private float inWarPoints;

    [SerializeField]
    private float additionalRandomRange;
    [SerializeField]
    private float pointsForHumanPlayer;
    /// <summary>
    /// Each curve maps a raw game value (relation, capital distance, GDP, warmonger level) to
    /// points; a curve with no keys evaluates to 0.
    /// </summary>
    [SerializeField]
    private AnimationCurve relationPoints = new AnimationCurve();
    [SerializeField]
    private AnimationCurve distancePoints = new AnimationCurve();
    [SerializeField]
    private AnimationCurve gdpSizePoints = new AnimationCurve();
    [SerializeField]
    private AnimationCurve opponentWarmongerPoints = new AnimationCurve();
    [SerializeField]
    private AnimationCurve selfWarmongerPoints = new AnimationCurve();

	// higher values means that the action occurs more often
	[SerializeField]
	private float probabilityMultiplier = 1f;

  public PoliticSystem.Type InitiatorSystem
  {
    get 
    {
      return initiatorSystem;
    }
    set 
    {
      this.initiatorSystem = value;
    }
  }

  public Program.ProgramType OperationType
  {
    get 
    {
      return operationType;
    }
    set 
    {
      this.operationType = value;
    }
  }

    public bool OnlyForAdjacentCountries
    {
      get 
      {
        return this.onlyForAdjacentCountries;
      }
      set 
      {
		this.onlyForAdjacentCountries = value;
	  }
	}

	public bool RequiresStockExchange
	{
		get
		{
			return this.requiresStockExchange;
		}
		set
		{
			this.requiresStockExchange = value;
		}
	}
	
	public bool RequiresNuclearWarheads
	{
		get
		{
			return this.requiresNuclearWarheads;
		}
		set
		{
			this.requiresNuclearWarheads = value;
		}
	}

	public bool RequiresBlock
	{
		get
		{
			return this.requiresBlock;
		}
		set
		{
			this.requiresBlock = value;
		}
	}

  public List<SystemPoints> OpponentSystemPoints
	{
		get
		{
      return this.opponentSystemPoints;
		}
		set
		{
      this.opponentSystemPoints = value;
		}
	}

  public AnimationCurve RelationPoints
  {
    get 
    {
      return this.relationPoints;
    }
    set 
    {
      relationPoints = value;
    }
  }

  public AnimationCurve DistancePoints
  {
    get 
    {
      return this.distancePoints;
    }
    set 
    {
      distancePoints = value;
    }
  }

  public AnimationCurve GdpSizePoints
  {
    get 
    {
      return this.gdpSizePoints;
    }
    set 
    {
      gdpSizePoints = value;
    }
  }

  public AnimationCurve OpponentWarmongerPoints
  {
    get 
    {
      return this.opponentWarmongerPoints;
    }
    set 
    {
      this.opponentWarmongerPoints = value;
    }
  }

  public AnimationCurve SelfWarmongerPoints
  {
    get 
    {
      return this.selfWarmongerPoints;
    }
    set 
    {
      this.selfWarmongerPoints = value;
    }
  }

    public int ActionCooldown
    {
        get
        {
            return this.actionCooldown;
        }
        set
        {
            this.actionCooldown = value;
        }
    }

  public float ProbabilityMultiplier
	{
		get
		{
			return this.probabilityMultiplier;
		}
		set
		{
			this.probabilityMultiplier = value;
		}
	}

	/// <summary>
	/// Write-only: storing day 100 with a cooldown of 30 sets DayWhenActive to 130. The cooldown
	/// must be set first, since later changes do not move the stored day.
	/// </summary>
	public int LastTimeUsed
  {
    set
    {
            dayWhenActive = value + ActionCooldown;
        }
    }

    public int DayWhenActive
    {
        get
        {
            return this.dayWhenActive;
        }
    }

    public float InWarPoints
    {
        get { return this.inWarPoints; }
        set { this.inWarPoints = value; }
    }

    public float AdditionalRandomRange
    {
        get { return this.additionalRandomRange; }
        set { this.additionalRandomRange = value; }
    }

    public float PointsForHumanPlayer
    {
        get { return this.pointsForHumanPlayer; }
        set { this.pointsForHumanPlayer = value; }
    }

    /// <summary>
    /// The system-points list is a new list, but its SystemPoints entries and all curves are the
    /// same objects as in the source, so editing them affects both. dayWhenActive is not copied and
    /// starts at 0.
    /// </summary>
    public AISpySettings GetCopy()
    {
      return new AISpySettings()
      {
        InitiatorSystem = this.InitiatorSystem,
        ProbabilityMultiplier = this.ProbabilityMultiplier,
        OnlyForAdjacentCountries = this.OnlyForAdjacentCountries,
        RequiresBlock = this.RequiresBlock,
        RequiresNuclearWarheads = this.RequiresNuclearWarheads,
        RequiresStockExchange = this.RequiresStockExchange,
        OperationType = this.OperationType,
        OpponentSystemPoints = new List<SystemPoints>(this.OpponentSystemPoints),
        DistancePoints = this.DistancePoints,
        GdpSizePoints = this.GdpSizePoints,
        OpponentWarmongerPoints = this.OpponentWarmongerPoints,
        RelationPoints = this.RelationPoints,
        SelfWarmongerPoints = this.SelfWarmongerPoints,
        InWarPoints = this.InWarPoints,
        PointsForHumanPlayer = this.PointsForHumanPlayer,

        ActionCooldown = this.ActionCooldown,
        AdditionalRandomRange = this.AdditionalRandomRange
      };
    }

    /// <summary>
    /// For example, system 2, distance 1, GDP 0.5, opponent warmonger 0, relation -1, self
    /// warmonger 0, at war 3 and human 0 give 5.5. The curves are evaluated here and never clamped,
    /// so the total can be negative.
    /// </summary>
    public float GetPointsForPlayer(GlobalPlayer initiator, GlobalPlayer currentPlayer)
    {
      float points = this.GetSystemPoints(currentPlayer);
      points += this.GetDistancePoints(initiator, currentPlayer);
      points += this.GdpSizePoints.Evaluate(currentPlayer.Economy.GDP.ParameterValue);
      points += this.OpponentWarmongerPoints.Evaluate(currentPlayer.BadBoy.ParameterValue);
      points += this.GetRelationPoints(initiator, currentPlayer);
      points += this.SelfWarmongerPoints.Evaluate(initiator.BadBoy.ParameterValue);

        points += GetInWarPoints(currentPlayer);

        if (currentPlayer.IsHumanPlayer) { points += PointsForHumanPlayer; }
        
      return points;
    }

    /// <summary>
    /// Each term is evaluated again, so the text matches GetPointsForPlayer term by term but does
    /// not show the total.
    /// </summary>
    public string GetDebugInfo(GlobalPlayer initiator, GlobalPlayer currentPlayer)
    {
        StringBuilder sB = new StringBuilder();

        sB.Append(string.Format("[System points: {0}] ", GetSystemPoints(currentPlayer)));
        sB.Append(string.Format("[Distance points: {0}] ", GetDistancePoints(initiator, currentPlayer)));
        sB.Append(string.Format("[GDP size points: {0}] ", GdpSizePoints.Evaluate(currentPlayer.Economy.GDP.ParameterValue)));
        sB.Append(string.Format("[Opponent warmonger points: {0}] ", OpponentWarmongerPoints.Evaluate(currentPlayer.BadBoy.ParameterValue)));
        sB.Append(string.Format("[Relation points: {0}]", GetRelationPoints(initiator, currentPlayer)));
        sB.Append(string.Format("[Self warmonger points: {0}] ", SelfWarmongerPoints.Evaluate(initiator.BadBoy.ParameterValue)));
        sB.Append(string.Format("[In War Points: {0}]", GetInWarPoints(currentPlayer)));
        if (currentPlayer.IsHumanPlayer) { sB.Append(string.Format("[Human Player: {0}]", PointsForHumanPlayer.ToString())); }

        return sB.ToString();
    }

    private float GetRelationPoints(GlobalPlayer initiator, GlobalPlayer currentPlayer)
    {
      // GetPlayerRelation is called with the initiator first, so the order of the two players is
      // kept as given.
      RelationManager relations = GlobalManager.Instance.relations;
      float playerRelation = relations.GetPlayerRelation(initiator, currentPlayer);
      float relationPointValue = this.RelationPoints.Evaluate(playerRelation);

      return relationPointValue;
    }

    private float GetSystemPoints(GlobalPlayer currentPlayer)
    {
      // sys obj handles all possible systems
      SystemPoints systemPointSettings = this.OpponentSystemPoints.Find((currentSystem) =>
        {
          // Matching compares the target's current system, so a system change alters the score on
          // the next call.
          return currentSystem.SystemType == currentPlayer.PoliticSystem.type;
        });

      float systemPoint = 0.0f;

      if (systemPointSettings != null)
      {
        systemPoint = systemPointSettings.Points;
      }

      return systemPoint;
    }

    private float GetInWarPoints(GlobalPlayer currentPlayer)
    {
        // A flat bonus that applies only while the target is at war.
        float pts = currentPlayer.InWar ? this.InWarPoints : 0;
        
        return pts;
    }

    private float GetDistancePoints(GlobalPlayer initiator, GlobalPlayer currentPlayer)
    {
      // The distance is measured from the initiator to the target's capital and fed into
      // DistancePoints as is.
      float relativeDistance = initiator.GetDistanceToCapital(currentPlayer);
      float distPoints = this.DistancePoints.Evaluate(relativeDistance);

      return distPoints;
    }

  /// <summary>
  /// One entry pairs a political system with the fixed points it adds to a target's score.
  /// </summary>
  [Serializable]
  public class SystemPoints
  {
    [SerializeField]
    private PoliticSystem.Type systemType;
    [SerializeField]
    private float points;

    public PoliticSystem.Type SystemType
    {
      get 
      {
        return systemType;
      }
      set 
      {
        this.systemType = value;
      }
    }
    
    public float Points
    {
      get 
      {
        return points;
      }
      set 
      {
        this.points = value;
      }
    }
  }
}
