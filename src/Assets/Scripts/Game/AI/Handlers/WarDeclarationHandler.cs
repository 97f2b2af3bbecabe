/*
 * Decides, on a randomized day interval, whether an AI-controlled country declares war and on
 * whom. HandleAction gates on the enable flag, the timer in ShouldHandle and block leadership.
 * StartWar then builds a candidate list and scores each candidate twice: an expansive score for
 * all, and a punishment score for those above a warmonger floor, both built from the tunable
 * curves and point fields. It keeps the higher of the two best scores and rolls it as a percentage
 * chance alongside the war manager's permission check. When a war is created, SetWarReason picks a
 * peace-proposal type from per-political-system thresholds, and the list and buffer fields are
 * reused between rounds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Public fields are tuning values; GetCopyFor passes the ones it lists to a new per-player
/// instance.
/// </summary>
[System.Serializable]
public class WarDeclarationHandler : ActionHandler
{
	//**************** PUBLIC **********************
	// if false - handler do nothing
	public bool canDeclarateWar = true;
	// if true - AI player out of the game as attacker
	public bool ignoreAsAttacker;
	// in days - how often AI should check if war declaration is possible
	public int daysBetweenHandle = 7;
	// in days - additional random number of days that will be added to daysBetweenHandle at launch of handle
	public int additionalRandomDaysBetweenHandle = 30;
	// in days - additional random number that will be added at first check action
	public int startDelayRandomRange = 30;

	/// <summary>
	/// Evaluated at the attacker's own BadBoy parameter value and added to every candidate's bonus
	/// points, so within one round it shifts all candidates by the same amount.
	/// </summary>
	public AnimationCurve selfWarmongerPoints = new AnimationCurve();
	// probability point for target: the bigger the warmonger - the more point will have target for selection 
	public AnimationCurve warmongerPoints = new AnimationCurve();
	// probability point for target: if target of other civilization has provinces of attacker's civilization - set additional points that will be added to other probabilities
	public float alienCivWithProvinceOfMyCiv = 2;
	// probability point for target: if target of other culture has provinces of attacker's civilization - set additional points that will be added to other probabilities
	public float alienCultWithProvinceOfMyCiv = 2;
	// probability point for target: if stranger has provinces populated by same civilization as attacker - set additional points that will be added to other probabilities
	public float strangerHasMyProvince = 2;
	// democracy will not be treated if defender warmonger greater than this value
	public int ignoreDemocracyRequirementsIfWarmongerHigherEqual = 1000;
	// in room (from -512 to 512) 
	public AnimationCurve relationPoints = new AnimationCurve();
	// probability point for target: if defender is not locate near attacker - set additional points that will be added to other probabilities
	public float notAdjacentCountry = 2;
	// probability point for target: if defender is in war - set additional points that will be added to other probabilities
	public float strangerIsInWar = 2;
	// X in % <0; 100>
	public AnimationCurve armyRatioPoints = new AnimationCurve();
	// probability point for target: if attacker (current aiPlayer) is in war at this moment - set additional points that will be added to other probabilities
	public float attackerIsInWar = -5;
	// X in warmonger <0; 1000>
	public AnimationCurve punishmentWarWarmongerPoints = new AnimationCurve();
	// each wanted probability will be multiplied by this number
	public float probabilityMultiplier = 1;
	// X in % <0; 100>
	public AnimationCurve distanceBetweenCapitalPoints = new AnimationCurve();
	// X in % <0; 100>
	public AnimationCurve warheadsNumberPoints = new AnimationCurve();
	// X number in  <0; 10>
	public AnimationCurve selfAnxietyPoints = new AnimationCurve();
	//X is players score rank <1; 160>
	public AnimationCurve targetScoreRankPoints = new AnimationCurve();

	// warmonger that is high enaught to warmonger can be tackled by democracy
	// and this value will not be calculated and probability check
	public float minimalWarmongerForPunishment;
	// random value that will be added to end probability per one one possible target
	public float additionalRandomRange;
	// points for every ED level - point based on current ED of country with this Handler
	public float pointsForEDLow;
	/// <summary>
	/// Only one of the three ED values is used per round. GetPointsForEDLevel picks it from the
	/// attacker's ED level, and the same amount goes into every candidate's expansive and
	/// punishment score.
	/// </summary>
	public float pointsForEDMedium;
	public float pointsForEDHigh;
	// if true - extra debug fileds are visible 
	public bool showDebug;
	// reason for proportion of peace with target player
	public List<WarReasonSettings> warReasonSettings = new List<WarReasonSettings>();
	// strange relation will rate war with this country lower
	public float inPeaceWithStranger;

	//*************** PRIVATE *************************
	// remeber last time whrn WarDeclarationHandler was executed
	private int lastTimeHandle;
	// this value will appear after handling WarDeclarationHandler - how many days should be waited before next execution
	private int DaysBetweenHandle {get;set;}
	/// <summary>
	/// Buffer that GetPlayersToCheck clears, refills and returns on each call. For a democracy,
	/// StartWar then appends high-warmonger players to it, so it must not be held across rounds.
	/// </summary>
	private List<GlobalPlayer> playerResults = new List<GlobalPlayer>();
	// In this list the country with casus belli reason will be added
	private List<GlobalPlayer> casusBelliPlayers = new List<GlobalPlayer>();
	// Set to true if reason is select for propoistion of peace
	private bool reasonIsSet;
	// Reason that appear during check for solve and propose it 
	private ProposeOfPeace.ProposeType currentWarReason;
	/// <summary>
	/// Debug text. StartWar sets it to "none", then to "name : score" for the chosen target; the
	/// score shown is already multiplied by probabilityMultiplier.
	/// </summary>
	public string currentPlayerSelected = string.Empty;
	// country propability for aggression
	[SerializeField]
	public List<string> currentMostWantedList = new List<string>();

	public WarDeclarationHandler() : base()
	{
		handlerName = "War declaration handler";
		HandlerType = ActionHandler.Type.WarDeclarationHandler;
	}

	/// <summary>
	/// The public setter lets other code clear the flag. SetWarReason draws nothing while it is
	/// true, so a reason chosen earlier stays in CurrentWarReason.
	/// </summary>
	public bool ReasonIsSet 
	{ 
		get { return reasonIsSet;}
		set { reasonIsSet = value;}
	}

	public ProposeOfPeace.ProposeType CurrentWarReason 
	{ 
		get { return currentWarReason;} 
		private set { currentWarReason = value;}
	}


	public override void HandleAction()
	{
		// Thanks to short-circuiting, ShouldHandle (which also advances the timer) is not called
		// at all while canDeclarateWar is false.
		if (canDeclarateWar && ShouldHandle())
		{
			Block politicalBlock = AiPlayer.Player.MemberOfBlock;
			// A block member that is not the leader never declares war here; only block leaders
			// and countries outside any block reach StartWar.
			bool isPlayerBlockLeader = politicalBlock != null && politicalBlock.IsPlayerLeader(AiPlayer.Player);
			if (isPlayerBlockLeader || politicalBlock == null)
			{
				StartWar(AiPlayer.Player.PoliticSystem.type);
			}
		}
	}
			
	public override ActionHandler GetCopyFor(AIPlayer aiPlayer)
	{
		// The curves and the reason list are reference types, so the copy shares those objects
		// with this instance, and editing a curve on one affects both.
		GameObject instance = new GameObject();
		WarDeclarationHandler warDeclarationHandler = instance.AddComponent<WarDeclarationHandler>();

		warDeclarationHandler.canDeclarateWar = canDeclarateWar;
		warDeclarationHandler.ignoreAsAttacker = ignoreAsAttacker;
		warDeclarationHandler.daysBetweenHandle = daysBetweenHandle;
		warDeclarationHandler.warmongerPoints = warmongerPoints;
		warDeclarationHandler.selfWarmongerPoints = selfWarmongerPoints;
		warDeclarationHandler.relationPoints = relationPoints;
		warDeclarationHandler.armyRatioPoints = armyRatioPoints;
		warDeclarationHandler.punishmentWarWarmongerPoints = punishmentWarWarmongerPoints;
		warDeclarationHandler.alienCivWithProvinceOfMyCiv = alienCivWithProvinceOfMyCiv;
		warDeclarationHandler.alienCultWithProvinceOfMyCiv = alienCultWithProvinceOfMyCiv;
		warDeclarationHandler.warheadsNumberPoints = warheadsNumberPoints;
		warDeclarationHandler.notAdjacentCountry = notAdjacentCountry;
		warDeclarationHandler.strangerIsInWar = strangerIsInWar;
		warDeclarationHandler.attackerIsInWar = attackerIsInWar;
		warDeclarationHandler.strangerHasMyProvince = strangerHasMyProvince;
		warDeclarationHandler.probabilityMultiplier = probabilityMultiplier;
		warDeclarationHandler.pointsForEDLow = pointsForEDLow;
		warDeclarationHandler.pointsForEDMedium = pointsForEDMedium;
		warDeclarationHandler.pointsForEDHigh = pointsForEDHigh;
		warDeclarationHandler.warReasonSettings = warReasonSettings;
		warDeclarationHandler.distanceBetweenCapitalPoints = distanceBetweenCapitalPoints;
		warDeclarationHandler.minimalWarmongerForPunishment = minimalWarmongerForPunishment;
		warDeclarationHandler.additionalRandomRange = additionalRandomRange;
		warDeclarationHandler.ignoreDemocracyRequirementsIfWarmongerHigherEqual = ignoreDemocracyRequirementsIfWarmongerHigherEqual;
		warDeclarationHandler.startDelayRandomRange = startDelayRandomRange;
		warDeclarationHandler.selfAnxietyPoints = selfAnxietyPoints;
		warDeclarationHandler.targetScoreRankPoints = targetScoreRankPoints;
		warDeclarationHandler.inPeaceWithStranger = inPeaceWithStranger;
		warDeclarationHandler.additionalRandomDaysBetweenHandle = additionalRandomDaysBetweenHandle;
		// Initialize runs after the values are copied because it reads the copied
		// startDelayRandomRange for the initial offset.
		warDeclarationHandler.Initialize(aiPlayer);
		return warDeclarationHandler;
	}

	public override void Initialize(AIPlayer aiPlayer)
	{
		base.Initialize(aiPlayer);
		// Stores a negative start offset. With startDelayRandomRange 30, the integer Random.Range
		// yields 0..29, giving for example -12.
		lastTimeHandle = -Random.Range(0, startDelayRandomRange);
	}

	/// <summary>
	/// Returns true when no country in CurrentPlayer.PlayersInBlock has a non-transport unit with
	/// Number above zero; an army made only of transports counts as empty.
	/// </summary>
	private bool IsArmyEmpty()
	{
		for (int i = 0; i < CurrentPlayer.PlayersInBlock.Count; i++) 
		{
			GlobalPlayer blockPlayer = CurrentPlayer.PlayersInBlock[i];
			foreach (ArmyUnit unit in blockPlayer.Army.Units.Values)
			{
				if (!unit.UnitDeff.isTransportUnit && unit.Number > 0)
				{
					return false;
				}
			}
		}
		return true;
	}

	private bool ShouldHandle()
	{
		if(ignoreAsAttacker)
		{
			return false;
		}

		int currentTime = GlobalManager.Instance.timer.GetCurentTime();

		// lastTimeHandle is negative only before the first handled round. When the current day
		// equals its magnitude (day 12 for -12), the offset is cleared to 0.
		if ((-1) * lastTimeHandle == currentTime)
		{
			lastTimeHandle = 0;
		}

		// The interval is re-rolled before lastTimeHandle moves, so each later round waits
		// daysBetweenHandle plus a fresh random extra; with 7 and 30 that is 7 to 36 days. The
		// timer advances even when the army check then fails, so an empty army still waits a full
		// interval.
		if ((currentTime - lastTimeHandle) >= DaysBetweenHandle)
		{
			CalculateDaysBetweenActions();
			lastTimeHandle = currentTime;

			return !IsArmyEmpty();
		}
		return false;
	}

	private void CalculateDaysBetweenActions()
	{
		DaysBetweenHandle = daysBetweenHandle + GetAdditionalRandomDays();
	}

	private int GetAdditionalRandomDays()
	{
		// Integer Random.Range excludes the maximum: with 30 it returns 0..29, and with 0 it
		// returns 0.
		return UnityEngine.Random.Range(0, additionalRandomDaysBetweenHandle);
	}

	/// <summary>
	/// Call order matters. The candidate list is built first and scored for expansive war. For a
	/// democracy, high-warmonger players are then appended to that same list, so those extra
	/// players are scored only for punishment.
	/// </summary>
	private void StartWar(PoliticSystem.Type politicalSystem)
	{
		currentPlayerSelected = "none";
		if (showDebug)
		{
			currentMostWantedList.Clear();
		}

		List<GlobalPlayer> playersToCheck = GetPlayersToCheck(politicalSystem);
		Pair<GlobalPlayer, float> calculatedMostWantedExpansive = GetMostWantedExpansive(politicalSystem, playersToCheck);

		if (politicalSystem == PoliticSystem.Type.Democracy)
		{
			AddPlayersWithHighWarmongerToList(playersToCheck);
		}

		Pair<GlobalPlayer, float> mostWantedToPunish = GetMostWantedForPunishment(politicalSystem, playersToCheck);
		Pair<GlobalPlayer, float> mostWantedToWar = GetMostWanted(mostWantedToPunish, calculatedMostWantedExpansive);
		// Nothing happens when neither search found a target or the chosen country no longer
		// exists.
		if (mostWantedToWar != null && mostWantedToWar.Key != null && !mostWantedToWar.Key.NoneExist)
		{
			currentPlayerSelected = string.Format("{0} : {1}", mostWantedToWar.Key.Country.interialName, (mostWantedToWar.Value * probabilityMultiplier).ToString("F2"));
			GlobalPlayer selectedGlobalPlayer = mostWantedToWar.Key;
			float probability = mostWantedToWar.Value * probabilityMultiplier;
			// Float Random.Range includes both ends. A score of 12.5 with probabilityMultiplier 2
			// gives 25, so war is attempted when the roll is 25 or below, roughly one round in
			// four.
			float chance = Random.Range(0f, 100f);
			WarManager warManager = GlobalManager.Instance.war;
			// A democracy may bypass its usual requirement only against a target whose BadBoy
			// value reaches ignoreDemocracyRequirementsIfWarmongerHigherEqual; other systems
			// always pass false.
			bool overlookDemocracyRequirement = politicalSystem == PoliticSystem.Type.Democracy && selectedGlobalPlayer.BadBoy >= ignoreDemocracyRequirementsIfWarmongerHigherEqual;
			bool canDeclareWarCheck = warManager.CountryCanDeclarateWarToOther(AiPlayer.Player, selectedGlobalPlayer, overlookDemocracyRequirement);
			// Both the roll and the war manager's permission must pass; the roll is drawn even
			// when permission is denied.
			if (chance <= probability && canDeclareWarCheck)
			{
				War war = warManager.CreateWar(AiPlayer.Player, selectedGlobalPlayer, true, false);
				// CreateWar can return null, so the reason and the defender theatre are set up
				// only for a war that was created.
				if (war != null)
				{
					SetWarReason();
					// Only a computer-controlled defender gets its theatre started and accepted
					// here; a human defender's theatre is not started by this code.
					if(!selectedGlobalPlayer.IsHumanPlayer)
					{
						war.StartTheatre(TheatreOfWar.ConflictSide.Defender);
						war.Theatre.TheatreAccept(true);
					}
				}
			}
		}
	}

	public void SetWarReason()
	{
		// Uses the first settings entry whose AttackerSystem matches the attacker's political
		// system; if no entry matches, no reason is drawn.
		WarDeclarationHandler.WarReasonSettings currentSettings = warReasonSettings.Find((WarDeclarationHandler.WarReasonSettings currentSettings2) => currentSettings2.AttackerSystem == CurrentPlayer.PoliticSystem.type );
		if (currentSettings == null)
		{
			return;
		}
		List<WarDeclarationHandler.WarReasonProbability> currentProbability = currentSettings.PropositionProbability;
		// Makes up to ten draws. Each draw is a number in [0,1] and takes the first entry in list
		// order whose Probability is at least that number. With [A 0.3, B 0.8], a draw of 0.5
		// picks B, while 0.9 picks nothing and draws again. If no entry reaches 1, all ten draws
		// can miss and ReasonIsSet stays false.
		for (int i = 10, numberOfTries = 0;!ReasonIsSet && numberOfTries < i; numberOfTries++)
		{
			float random = UnityEngine.Random.Range(0f, 1f);
			
			for (int j = 0; j < currentProbability.Count; j++)
			{
				WarDeclarationHandler.WarReasonProbability warReasonProbapility = currentProbability[j];
				if (random <= warReasonProbapility.Probability)
				{
					CurrentWarReason = warReasonProbapility.PropositionType;
					ReasonIsSet = true;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Either input may be null. With both present, the higher score wins, and an exact tie is
	/// settled by Random.Range(0,2), where 1 means punishment and 0 means expansive.
	/// </summary>
	private Pair<GlobalPlayer, float> GetMostWanted(Pair<GlobalPlayer, float> mostWantedToPunish, Pair<GlobalPlayer, float> mostWantedToExpansiveWar)
	{
		Pair<GlobalPlayer, float> mostWanted = null;

		if (mostWantedToPunish == null && mostWantedToExpansiveWar == null)
		{
			return mostWanted;
		}

		if (mostWantedToPunish == null)
		{
			mostWanted = mostWantedToExpansiveWar;
		}
		else if (mostWantedToExpansiveWar == null)
		{
			mostWanted = mostWantedToPunish;
		}
		else
		{
			if (mostWantedToPunish.Value == mostWantedToExpansiveWar.Value)
			{
				int randomValue = UnityEngine.Random.Range(0,2);
				if (randomValue == 1)
				{
					mostWanted = mostWantedToPunish;
				}
				else
				{
					mostWanted = mostWantedToExpansiveWar;
				}
			}
			else if(mostWantedToPunish.Value > mostWantedToExpansiveWar.Value)
			{
				mostWanted = mostWantedToPunish;
			}
			else
			{
				mostWanted = mostWantedToExpansiveWar;
			}
		}
		return mostWanted;
	}

	/// <summary>
	/// Scores only candidates whose BadBoy ParameterValue reaches minimalWarmongerForPunishment.
	/// The score is the punishment curve at their warmonger, plus bonus points without the
	/// warmongerPoints term, plus ED points. The first scored candidate is taken even with a
	/// negative score, and later ones replace it only on a strictly higher score, so ties keep the
	/// earlier player.
	/// </summary>
	private Pair<GlobalPlayer, float> GetMostWantedForPunishment(PoliticSystem.Type politicalSystem, List<GlobalPlayer> playersToCheck)
	{
		Pair<GlobalPlayer, float> mostWantedEnemy = null;
		GlobalPlayer player = AiPlayer.Player;
		RelationManager relationManager = GlobalManager.Instance.relations;
		int playerMilitPower = player.GetMilitaryPower();
		GlobalPlayer bestTarget = null;
		float playerProbability = 0.0f;
		float pointsForEDLevel = GetPointsForEDLevel(player);
		for (int i = 0; i < playersToCheck.Count; i++) {
			GlobalPlayer globalPlayer = playersToCheck [i];
			int warmonger = globalPlayer.BadBoy.ParameterValue;
			if (warmonger < minimalWarmongerForPunishment)
			{
				continue;
			}

			float pointsPunishmentWar = punishmentWarWarmongerPoints.Evaluate (warmonger);
			pointsPunishmentWar += GetBonusPoints(player, globalPlayer, relationManager, playerMilitPower, false);
			pointsPunishmentWar += pointsForEDLevel;

			if (showDebug)
			{
				currentMostWantedList.Add(string.Format("{0} : {1} (for punishment)", globalPlayer.Country.interialName, (pointsPunishmentWar * probabilityMultiplier).ToString("F2")));
			}

			if (bestTarget == null || (pointsPunishmentWar > playerProbability))
			{
				bestTarget = globalPlayer;
				playerProbability = pointsPunishmentWar;
			}
		}

		if (bestTarget != null)
		{
			mostWantedEnemy = new Pair<GlobalPlayer, float>(bestTarget, playerProbability);
		}
		return mostWantedEnemy;
	}

	/// <summary>
	/// Scores every candidate for expansive war: core points for civilization, culture and casus
	/// belli, plus bonus points including warmongerPoints, plus ED points. The best is chosen with
	/// the same first-then-strictly-higher rule as the punishment search.
	/// </summary>
	private Pair<GlobalPlayer, float> GetMostWantedExpansive(PoliticSystem.Type politicalSystem ,List<GlobalPlayer> playersToCheck)
	{
		Pair<GlobalPlayer, float> mostWantedEnemy = null;
		GlobalPlayer player = AiPlayer.Player;
		GlobalPlayer bestTarget = null;
		float playerProbability = 0.0f;
		RelationManager relationManager = GlobalManager.Instance.relations;
		// Refills the shared casusBelliPlayers buffer. In a democracy this is the list
		// GetPlayersToCheck already iterated, refreshed only after that loop has finished.
		relationManager.GetPlayersWithCasusBelli(player, casusBelliPlayers);
		Civilization playerCivilization = null;
		Culture playerCulture = null;
		int playerMilitPower = player.GetMilitaryPower();

		// A democracy leaves civilization and culture null; GetCorePointsExpansive skips its
		// neighbour checks for democracies, so those nulls are never read.
		if (politicalSystem != PoliticSystem.Type.Democracy)
		{
			playerCivilization = player.GetCivilization();
			playerCulture = player.GetCulture();
		}
		float pointsForEDLevel = GetPointsForEDLevel(player);

		for (int i = 0; i < playersToCheck.Count; i++) 
		{
			GlobalPlayer globalPlayer = playersToCheck [i];
			float pointsExpansive = GetCorePointsExpansive(player, globalPlayer, playerCivilization, playerCulture, casusBelliPlayers, politicalSystem);
			pointsExpansive += GetBonusPoints(player, globalPlayer, relationManager, playerMilitPower, true);
			pointsExpansive += pointsForEDLevel;

			if (showDebug)
			{
				currentMostWantedList.Add(string.Format("{0} : {1} (expansive war)", globalPlayer.Country.interialName, (pointsExpansive * probabilityMultiplier).ToString("F2")));
			}

			if (bestTarget == null || (pointsExpansive > playerProbability))
			{
				bestTarget = globalPlayer;
				playerProbability = pointsExpansive;
			}
		}

		if (bestTarget != null)
		{
			mostWantedEnemy = new Pair<GlobalPlayer, float>(bestTarget, playerProbability);
		}
		return mostWantedEnemy;
	}

	/// <summary>
	/// Example with the default 2 points each: an adjacent neighbour that holds provinces of the
	/// attacker's civilization, differs in both civilization and culture, and is on the casus belli
	/// list scores 2 + 2 + 2 = 6.
	/// </summary>
	private float GetCorePointsExpansive(GlobalPlayer player, GlobalPlayer otherPlayer, Civilization playerCivilization, Culture playerCulture, List<GlobalPlayer> casusBelliPlayers, PoliticSystem.Type politicalSystem)
	{
		float points = 0;
		if (otherPlayer == null)
		{
			return points;
		}
		if (politicalSystem != PoliticSystem.Type.Democracy)
		{
			// The civilization and culture bonuses apply only to countries that share a border
			// with the attacker.
			bool isThereOtherPlayerAdjacentProvice = player.HasAdjacentProvinces(otherPlayer);
			if (isThereOtherPlayerAdjacentProvice)
			{
				Civilization otherPlayerCivilization = otherPlayer.GetCivilization();
				// A neighbour without a civilization or culture returns 0 at once, which also
				// skips the casus belli bonus.
				if (otherPlayerCivilization == null)
				{
					Debug.LogWarningFormat("WarDeclarationHandler [{0}] could not count points. [{1}]'s civilization is not set", CurrentPlayer.Country.id, otherPlayer.Country.id);
					return points;
				}
				Culture otherPlayerCulture = otherPlayer.GetCulture();
				if (otherPlayerCulture == null)
				{
					Debug.LogWarningFormat("WarDeclarationHandler [{0}] could not count points. [{1}]'s culture is not set", CurrentPlayer.Country.id, otherPlayer.Country.id);
					return points;
				}
				bool isNeighbourCountryHasProvinceWithMyCivilization = otherPlayer.Country.CivilizationInCountry(playerCivilization);
				if (isNeighbourCountryHasProvinceWithMyCivilization)
				{
					if (playerCivilization != otherPlayerCivilization)
					{
						points += alienCivWithProvinceOfMyCiv;
					}
					if (playerCulture != otherPlayerCulture)
					{
						points += alienCultWithProvinceOfMyCiv;
					}
				}
			}
		}
		if (casusBelliPlayers.Contains(otherPlayer))
		{
			points += strangerHasMyProvince;
		}

		return points;
	}

	/// <summary>
	/// Shared by both scores; only the warmongerPoints term depends on isExpansiveWar. Each call
	/// adds a fresh random amount from [0, additionalRandomRange], so repeated rounds can rank the
	/// same candidates differently.
	/// </summary>
	private float GetBonusPoints(GlobalPlayer player, GlobalPlayer otherPlayer, RelationManager relations, float playerMilitaryPower, bool isExpansiveWar)
	{
		float points = 0;
		// get relation for player and other player
		float relationRoom = relations.GetPlayerRelation(player, otherPlayer);
		points += relationPoints.Evaluate(relationRoom);

		if (player.InWar)
		{
			points += attackerIsInWar;
		}

		float otherArmyPower = otherPlayer.GetMilitaryPower();
		// Defaults to 100 (equal strength) when the attacker's power is zero, which avoids
		// dividing by zero. Otherwise a target with 50 against the attacker's 200 gives 25.
		float ratio = 100;
		if (playerMilitaryPower != 0)
		{
			ratio = otherArmyPower / playerMilitaryPower * 100;
		}
		points += armyRatioPoints.Evaluate(ratio);
		if (otherPlayer.InWar)
		{
			points += strangerIsInWar;
		}
		if (isExpansiveWar)
		{
			points += warmongerPoints.Evaluate(otherPlayer.BadBoy.ParameterValue);
		}
		if (otherPlayer.NuclearPotential.IsNuclearPotentialActive)
		{
			points += warheadsNumberPoints.Evaluate(otherPlayer.NuclearPotential.WarheadsNumber);
		}
		if (!otherPlayer.HasAdjacentProvinces(CurrentPlayer))
		{
			points += notAdjacentCountry;
		}
		points += selfAnxietyPoints.Evaluate(player.TotalUnhappy.HighestUnhappyLevel);

		// The rank curve is used only after score calculation is done; before that, this term
		// contributes nothing.
		if (GlobalManager.Instance.Countries.ScoreCalculationDone)
		{
			points += targetScoreRankPoints.Evaluate(otherPlayer.CurrentScoreRank);
		}

		float randomAdditionalPoints = Random.Range(0f, additionalRandomRange);
		points += randomAdditionalPoints;

		float calculateDistance = player.GetDistanceToCapital(otherPlayer);
		points += distanceBetweenCapitalPoints.Evaluate(calculateDistance);

		// Any existing peace record between the two adds inPeaceWithStranger, which can be set
		// negative to lower the score.
		PeaceHandler ph = GlobalManager.Instance.war.peaceHandler;
		PeaceHandler.Peace peace = ph.GetPeaceBetween(player, otherPlayer);
		if(peace != null)
		{
			points += inPeaceWithStranger;
		}

		points += selfWarmongerPoints.Evaluate(player.BadBoy.ParameterValue);

		return points;
	}

	/// <summary>
	/// Types other than Low, Med and Hight fall through and give 0 points.
	/// </summary>
	private float GetPointsForEDLevel(GlobalPlayer player)
	{
		float points = 0;
		switch (player.Economy.EconomicDevelopment.EDLevel.type)
		{
		case EDlevel.Type.Low:
			points = pointsForEDLow;
			break;
		case EDlevel.Type.Med:
			points = pointsForEDMedium;
			break;
		case EDlevel.Type.Hight:
			points = pointsForEDHigh;
			break;
		}
		return points;
	}

	/// <summary>
	/// A democracy picks only from its casus belli list; other systems start from every country. A
	/// candidate is kept only if it exists, is not the attacker, and is not already at war with it.
	/// It must also lie outside the attacker's block when the attacker has one, be blockless or its
	/// block's leader, and be reachable by land when the attacker has no available transport unit.
	/// </summary>
	private List<GlobalPlayer> GetPlayersToCheck(PoliticSystem.Type politicalSystem)
	{
		playerResults.Clear();
		List<GlobalPlayer> workList = null;

		List<GlobalPlayer> playersPlayerIsWarWith = AiPlayer.Player.InWarWith;
		GlobalManager manager = GlobalManager.Instance;
		if (politicalSystem == PoliticSystem.Type.Democracy) 
		{
			manager.relations.GetPlayersWithCasusBelli (AiPlayer.Player, casusBelliPlayers);
			workList = casusBelliPlayers;
		}
		else 
		{
			workList = manager.Countries.Gplayers;
		}

		Block politicalBlock = AiPlayer.Player.MemberOfBlock;
		bool missingTransportUnits = IsMissingTransportUnits();

		for (int j = 0; j < workList.Count; j++) 
		{
			GlobalPlayer tempPlayer = workList [j];
			if (tempPlayer == null || tempPlayer.NoneExist)
			{
				continue;
			}
			if (tempPlayer != AiPlayer.Player && !playersPlayerIsWarWith.Contains (tempPlayer)) 
			{
				// Despite its name, this flag is true when the attacker has a block and the
				// candidate is not in it.
				bool doesPoliticalBlockExist = politicalBlock != null && !politicalBlock.IsPlayerInBlock(tempPlayer);
				// True for blockless candidates and for block leaders, so ordinary block members
				// are never targeted directly.
				bool doesOtherPlayerBlockLeaderExist = tempPlayer.MemberOfBlock == null || tempPlayer.MemberOfBlock.Leader == tempPlayer;
				if (doesPoliticalBlockExist || politicalBlock == null) 
				{
					if (doesOtherPlayerBlockLeaderExist)
					{
						if (missingTransportUnits && !IsLandConnectionAvailable(tempPlayer, manager))
						{
							continue;
						}
						playerResults.Add (tempPlayer);
					}
				}
			}
		}
		return playerResults;
	}

	/// <summary>
	/// Counts AviableNumber, unlike IsArmyEmpty, which counts Number; an army with no units counts
	/// as missing transports.
	/// </summary>
	private bool IsMissingTransportUnits()
	{
		bool missingTransportUnits = true;
		foreach (ArmyUnit armyUnit in CurrentPlayer.Army.Units.Values)
		{
			if (armyUnit.UnitDeff.isTransportUnit && armyUnit.AviableNumber > 0)
			{
				missingTransportUnits = false;
				break;
			}
		}

		return missingTransportUnits;
	}

	/// <summary>
	/// Used only for democracies. Adds each non-null country whose BadBoy value reaches
	/// ignoreDemocracyRequirementsIfWarmongerHigherEqual, skipping those already listed and, when
	/// transports are missing, those without a land connection. These players then receive a
	/// punishment score even without a casus belli.
	/// </summary>
	private void AddPlayersWithHighWarmongerToList(List<GlobalPlayer> listToFill)
	{
		if (listToFill == null)
		{
			return;
		}

		GlobalManager manager = GlobalManager.Instance;
		List<GlobalPlayer> gPlayerList = manager.Countries.Gplayers;
		bool missingTransportUnits = IsMissingTransportUnits();
		for (int j = 0; j < gPlayerList.Count; j++)
		{
			GlobalPlayer tempPlayer = gPlayerList[j];
			if (tempPlayer != null && tempPlayer.BadBoy >= ignoreDemocracyRequirementsIfWarmongerHigherEqual && !listToFill.Contains(tempPlayer))
			{
				if (missingTransportUnits && !IsLandConnectionAvailable(tempPlayer, manager))
				{
					continue;
				}
				listToFill.Add(tempPlayer);
			}
		}
	}

	private bool IsLandConnectionAvailable(GlobalPlayer otherPlayer, GlobalManager globalManager)
	{
		return globalManager.relations.CheckLandConnection(CurrentPlayer, otherPlayer);
	}

	/// <summary>
	/// Holds one entry per attacker political system. SetWarReason uses the first entry whose
	/// AttackerSystem matches, so later duplicates are ignored.
	/// </summary>
	[System.Serializable]
	public class WarReasonSettings
	{
		[SerializeField]
		private PoliticSystem.Type attackerSystem;
		[SerializeField]
		private List<WarDeclarationHandler.WarReasonProbability> propositionProbability = new List<WarReasonProbability>();

		public PoliticSystem.Type AttackerSystem
		{
			get
			{
				return attackerSystem;
			}
			set
			{
				attackerSystem = value;
			}
		}
		
		public List<WarDeclarationHandler.WarReasonProbability> PropositionProbability
		{
			get
			{
				return propositionProbability;
			}
			set
			{
				propositionProbability = value;
			}
		}
	}

	/// <summary>
	/// Probability is a threshold compared with a uniform draw in [0,1], not a share of a total.
	/// List order decides which entry claims a draw, and an entry at 1 or more always matches.
	/// </summary>
	[System.Serializable]
	public class WarReasonProbability
	{
		[SerializeField]
		private ProposeOfPeace.ProposeType propositionType;
		[SerializeField]
		private float probability;
		
		public ProposeOfPeace.ProposeType PropositionType
		{
			get
			{
				return propositionType;
			}
			set
			{
				propositionType = value;
			}
		}
		
		public float Probability
		{
			get
			{
				return probability;
			}
			set
			{
				probability = value;
			}
		}
	}
}
