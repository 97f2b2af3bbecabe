/*
 * Tracks a player's integer warmonger score, kept at zero or above, together with a per-player
 * modifier to how fast it decays. Changing the score through ParameterValue refreshes the owner's
 * resolutions and relations, and for a human owner it also re-checks warmonger achievements.
 * WarmongerDecreaseUpdate lowers the score by the global monthly amount plus the modifier. The
 * DeclareWar setter turns a target into a new war. The modifier is saved alongside the base data
 * through GetObjectData and the serialization constructor, and LoadValues copies both values from
 * a player definition.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class PlayerWarmonger : IntParameter {
	
	// --- Private constants ---
	
	private const string WARMONGER_DECREASE_MOD = "WARMONGER_DECREASE_MOD";

	// --- Public constants ---

	public const string DECLARATE_WAR = "DeclareWar";
	
	// --- Private fields ---
	
	[SerializeField]
	private int badBoyDecreaseMod;
	
	////////////////////////////////////////////////////////////////
	
	public PlayerWarmonger(ParameterProvider.ParameterMappingType parameterMapping, GlobalPlayer owner) : base(parameterMapping, owner) {

	}
	
	////////////////////////////////////////////////////////////////
	
	public PlayerWarmonger(SerializationInfo info, StreamingContext context) : base(info, context) {
		BadBoyDecreaseMod = (int)info.GetValue(WARMONGER_DECREASE_MOD, typeof(int));
	}

	////////////////////////////////////////////////////////////////

	public int BadBoyDecreaseMod {
		get {return badBoyDecreaseMod;}
		set {badBoyDecreaseMod = value;}
	}
	
	////////////////////////////////////////////////////////////////
	
	public int BadBoyDecreaseTotal {
		get {
			// Floored at zero so a negative modifier can slow the decay but never raise the score;
			// a monthly decrease of 3 with a modifier of -5 gives 0.
			return Mathf.Max(0, GlobalManager.Instance.war.badBoyMonthDecrease + BadBoyDecreaseMod);
		}
	}
	
	////////////////////////////////////////////////////////////////
	
	public override int ParameterValue {
		get {
			return currentValue;
		}
		
		set {
			// The change test runs before clamping, and the follow-up updates run only when it
			// passes and an owner exists.
			bool changeValue = currentValue != value;
			currentValue = Mathf.Max(0, value);
			if (changeValue && Owner != null) {
				Owner.UpdateResolutions();
				GlobalManager.Instance.relations.UpdateRelationsAfterChangeWarmonger(Owner);
				
				// Achievements are re-checked only when the owner is the human player.
				if (Owner.IsHumanPlayer && AchievementsManagerInstance != null) {
					AchievementsManagerInstance.CheckAchievementsList<AchievementWarmongerLevel>(AchievementsManagerInstance.WarmongerLevelAchievements);
				}
			}

		}
	}

	////////////////////////////////////////////////////////////////
	
	public StringPropertyWithTarget DeclareWar {
		// Reading always returns the shared empty instance; the property is meant to be assigned.
		private get {return StringPropertyWithTarget.EmptyInstance;}
		set {
			// TargetId is tried first; if it resolves to nobody or to the owner, Value is read as
			// a country id instead, and the setter returns without a war if that also fails.
			GlobalPlayer playerToWar = GlobalManager.Instance.Countries.GetPlayerFromCountryId(value.TargetId);
			if (playerToWar == null || playerToWar == Owner) {
				if (!string.IsNullOrEmpty(value.Value))  {
					playerToWar = GlobalManager.Instance.Countries.GetPlayerFromCountryId(value.Value);	
				}
				
				if (playerToWar == null || playerToWar == Owner) {
					return;
				}
			}
			
			War war = GlobalManager.Instance.war.CreateWar(Owner, playerToWar, true, false);
			if (war != null) {
				// Between two AI players the attacker theatre is started and accepted at once, and
				// a human attacker only gets the theatre started. When an AI attacks a human, no
				// theatre is started here.
				if (!Owner.IsHumanPlayer && !playerToWar.IsHumanPlayer) {
					war.StartTheatre(TheatreOfWar.ConflictSide.Attacker);
					war.Theatre.TheatreAccept(false);
				} else if (Owner.IsHumanPlayer) {
					war.StartTheatre(TheatreOfWar.ConflictSide.Attacker);
				}
			}
		}
	}
	
	////////////////////////////////////////////////////////////////
	
	public void WarmongerDecreaseUpdate() {
		// The setter's clamp keeps the result at zero or above: a score of 10 with a total of 4
		// becomes 6, and a score of 2 becomes 0.
		ParameterValue -= BadBoyDecreaseTotal;
	}
	
	////////////////////////////////////////////////////////////////	
	
	public float GetRelationFormWarmonger(GlobalPlayer otherPlayer) {
		// The politic system read here is the other player's, and the result is 0 unless that
		// system reacts to high warmonger levels.
		PoliticSystem ownerPolitics = otherPlayer.PoliticSystem;
		if (!ownerPolitics.haveNegativeRelationWithHightWarmongerCountry) {
			return 0f;
		}
		
		return ownerPolitics.GetWarmongerMod(ParameterValue);
	}
	
	////////////////////////////////////////////////////////////////
	
	public override void GetObjectData(SerializationInfo info, StreamingContext context) {
		base.GetObjectData(info, context);
		info.AddValue(WARMONGER_DECREASE_MOD, BadBoyDecreaseMod);
	}

	////////////////////////////////////////////////////////////////
	
	public override void LoadValues(GlobalPlayerDefinition playerSource) {
		base.LoadValues (playerSource);
		
		PlayerWarmonger source = playerSource.BadBoy;
		// Assigned through the setter, so a differing value triggers the same refreshes as any
		// other change.
		ParameterValue = source.ParameterValue;
		BadBoyDecreaseMod = source.BadBoyDecreaseMod;
	}
}
