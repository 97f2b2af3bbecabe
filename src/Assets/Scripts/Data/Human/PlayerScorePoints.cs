/*
 * Holds a player's score as an integer parameter. Setting the score for a human player re-sorts
 * the global score ranking. When the player leads a block, the class also computes a bonus from
 * the other members' province scores times a block-integration modifier. The stored bonus is
 * reported scaled by the global score timeline multiplier, and reports 0 while the modifier is 0.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

[System.Serializable]
public class PlayerScorePoints :  IntParameter {

	[SerializeField]
	float scoreFromBlockIntegrationModifier;
	float scoreBlockIntegrationBonus;

	private const string SCORE_FROM_BLOCK_INTEGRATION = "SCORE_FROM_BLOCK_INTEGRATION";
	private const string SCORE_BLOCK_INTEGRATION_BONUS = "SCORE_BLOCK_INTEGRATION_BONUS";

	public PlayerScorePoints (ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner) : base(mappingType, owner) {
	}

	public PlayerScorePoints (SerializationInfo info, StreamingContext context) : base(info, context) {
		ScoreFromBlockIntegrationModifier = info.GetSingle (SCORE_FROM_BLOCK_INTEGRATION);
		scoreBlockIntegrationBonus = info.GetSingle (SCORE_BLOCK_INTEGRATION_BONUS);
	}

	/// <summary>
	/// Acts only as an input: the getter returns 0. Setting it scales the score by 1 + value and
	/// floors the result. For example, 200 with 0.25 gives 250.
	/// </summary>
	public float MultiplyScore {
		get {
			return 0;
		}
		set {
			ParameterValue = Mathf.FloorToInt (ParameterValue * (1f + value));
		}
	}

	public float ScoreFromBlockIntegrationModifier
	{ 
		get { return scoreFromBlockIntegrationModifier; }
		set
		{
			scoreFromBlockIntegrationModifier = value;
			RecalculateScoreFromBlock ();
		}
	}



	/// <summary>
	/// Every set, including one from LoadValues, triggers a rank re-sort when the owner is human.
	/// </summary>
	public override int ParameterValue {
		get {
			return base.ParameterValue;
		}
		set {
			
			base.ParameterValue = value;

			if (Owner != null && Owner.IsHumanPlayer) {
				GlobalManager.Instance.Countries.SimpleSortScoreRank();
			}
		}
	}

	public float ScoreBlockIntegrationBonus
	{
		get { if (scoreFromBlockIntegrationModifier == 0) return 0; return scoreBlockIntegrationBonus * GlobalManager.Instance.Countries.ScoreTimelineMultiplier; }
	}

	public const string BLOCK_INTEGRATOR = "ScoreFromBlockIntegrationModifier";

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(SCORE_FROM_BLOCK_INTEGRATION, ScoreFromBlockIntegrationModifier);
		info.AddValue (SCORE_BLOCK_INTEGRATION_BONUS, ScoreBlockIntegrationBonus);
    }

	public override void LoadValues (GlobalPlayerDefinition playerSource)
	{
		base.LoadValues (playerSource);
		PlayerScorePoints scores = playerSource.ScorePoints;
		ParameterValue = scores.ParameterValue;
	}

	public override bool CanShowModificatorIcons (ParameterModifierDynamic dynamicMod, GlobalPlayer selectedPlayer, PlayerProvince selectedProvince)
	{
		if (dynamicMod.CurrEffect.ParameterToModify == BLOCK_INTEGRATOR) {
			return false;
		}
		return true;
	}

	public override float GetBlockIntegratorValue (float modifierValue, string effectName)
	{
		if (effectName == PlayerScorePoints.BLOCK_INTEGRATOR) {
			return RecalculateBlock (modifierValue);
		}
		return base.GetBlockIntegratorValue (modifierValue, effectName);
	}

	public void RecalculateScoreFromBlock ()
	{
		scoreBlockIntegrationBonus = RecalculateBlock (scoreFromBlockIntegrationModifier);
	}

	/// <summary>
	/// Only a block leader earns a bonus. For each other member, province score times the modifier
	/// is rounded up, and only positive results are added. For example, a score of 25 with a
	/// modifier of 0.1 gives ceil(2.5) = 3.
	/// </summary>
	public float RecalculateBlock (float modifier)
	{
		if (Owner == null)
			return 0;
		Block block = Owner.MemberOfBlock;
		
		float bonusResources = 0;
		if (block != null && block.Leader == Owner) {
			GlobalPlayer leader = block.Leader;
			foreach (GlobalPlayer player in block.PlayersInBlock) {
				if (player == leader)
					continue;
				int playerScores = player.GetScoreFromProvinces ();
				
				
				int blockMemberBonus = Mathf.CeilToInt (playerScores * modifier);

				if (blockMemberBonus > 0)
					bonusResources += blockMemberBonus;
			}
		}
		return bonusResources;
	}
}
