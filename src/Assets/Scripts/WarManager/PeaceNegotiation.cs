/*
 * Models one side's peace offer in a War and applies it if accepted. It tracks the offer's
 * category, the chosen ProposeOfPeace terms and the provinces to take, give or liberate, along
 * with running totals for needed war score, bad-boy points and score-point rewards for each side.
 * Proposer and opponent are not stored; they are read from the war's two leaders through
 * attackerProposePeace. Edits only take effect while DecisionState is Idle. CheckPeacePropose
 * moves the offer to WaitingForDecision and starts a cooldown, then AcceptPeacePropose or
 * RefusePeacePropose passes through DecisionTaken back to Idle, with acceptance applying the terms
 * and ending the war. Totals are kept up incrementally by paired add/subtract helpers and are
 * saved through ISerializable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Saved by GetObjectData and rebuilt by the (SerializationInfo, StreamingContext) constructor; any
/// new persistent field must be written and read in both under the same key.
/// </summary>
[Serializable()]
public class PeaceNegotiation:ISerializable
{
	/// <summary>
	/// Field initializers also run for the deserializing constructor, so these lists exist before
	/// the Load*List helpers add into them. Peace terms are applied with the proposer as winner,
	/// and surrender terms with the opponent as winner.
	/// </summary>
	private List<ProposeOfPeace> peacePropositions = new List<ProposeOfPeace>();
	private List<ProposeOfPeace> surrenderPropositions = new List<ProposeOfPeace>();
	/// <summary>
	/// Provinces the proposer acquires under ProposePeace; the next list holds provinces the
	/// opponent acquires under ProposeSurrender.
	/// </summary>
	private List<PlayerProvince> provinceToTake = new List<PlayerProvince>();
	private List<PlayerProvince> provinceToGive = new List<PlayerProvince>();
	/// <summary>
	/// Liberation selections are kept per category, so switching category does not discard the
	/// other category's provinces.
	/// </summary>
	private List<PlayerProvince> provinceToLiberatePeace = new List<PlayerProvince>();
	private List<PlayerProvince> provinceToLiberateSurrender = new List<PlayerProvince>();
	/// <summary>
	/// Decides which war leader counts as proposer; true means the attackers' leader proposes and
	/// the defenders' leader answers.
	/// </summary>
	private bool attackerProposePeace = true;
	/// <summary>
	/// Not saved, so a loaded negotiation starts with this set to true again.
	/// </summary>
	private bool firstTimeForHuman = true;
	private PeacePropoposeCategory peaceCategory;

	/// <summary>
	/// Sum of NeededScore for the selected non-province terms plus the priced score of each
	/// selected province; selecting adds the amount and deselecting subtracts it.
	/// </summary>
	private float neededWarScoreToPeace;

	/// <summary>
	/// Bad-boy totals from non-province terms, one for each side.
	/// </summary>
	private int badBoyPointProposer;
	private int badBoyPointOponent;

	/// <summary>
	/// Bad-boy totals from province selections, split between acquisition and liberation.
	/// </summary>
	private int badBoyProvincesAcquirePointProposer;
	private int badBoyProvincesLiberationPointProposer;

	private int badBoyProvincesAcquirePointOponent;
	private int badBoyProvincesLiberationPointOponent;

	/// <summary>
	/// Score-point rewards from non-province terms; the province-based rewards are kept separately
	/// below.
	/// </summary>
	private int scorePointsAddProposer;
	private int scorePointsAddOponent;

	private int scorePointsProvincesAddProposer;
	private int scorePointsProvincesAddOponent;

	/// <summary>
	/// Summed province prices, one total per province list, tracked separately from
	/// neededWarScoreToPeace.
	/// </summary>
	private float provincesTakeScore;
	private float provincesGiveScore;
	private float provincesLiberateTakeScore;
	private float provincesLiberateGiveScore;

	/// <summary>
	/// The values of these keys appear in save data, so changing any string breaks loading older
	/// saves. The {0} templates are filled with the element index, so index 2 becomes
	/// "PEACE_PROPOSE2".
	/// </summary>
	private const string CATEGORY = "CATEGORY";
	private const string PEACE_PROPOSE_NR = "PEACE_PROPOSE_NR";
	private const string PEACE_PROPOSE = "PEACE_PROPOSE{0}";
	private const string SURRENDER_PROPOSE_NR = "SURRENDER_PROPOSE_NR";
	private const string SURRENDER_PROPOSE = "SURRENDER_PROPOSE{0}";
	private const string PROVINCE_TAKE_NR = "PROVINCE_TAKE_NR";
	private const string PROVINCE_TAKE = "PROVINCE_TAKE{0}";
	private const string PROVINCE_GIVE_NR = "PROVINCE_GIVE_NR";
	private const string PROVINCE_GIVE = "PROVINCE_GIVE{0}";
	private const string PROVINCE_LIB_PEACE_NR = "PROVINCE_LIB_PEACE_NR";
	private const string PROVINCE_LIB_PEACE = "PROVINCE_LIB_PEACE{0}";
	private const string PROVINCE_LIB_SURRENDER_NR = "PROVINCE_LIB_SURRENDER_NR";
	private const string PROVINCE_LIB_SURRENDER = "PROVINCE_LIB_SURRENDER{0}";
	private const string NEED_WAR_SCORE_TO_PEACE = "NEED_WAR_SCORE_TO_PEACE";
	private const string BAD_BOY_PROPOSER = "BAD_BOY_PROPOSER";
	private const string BAD_BOY_OPONENT = "BAD_BOY_OPONENT";
	private const string BAD_BOY_PROVINCE_PROPOSER = "BAD_BOY_PROVINCE_PROPOSER";
	private const string BAD_BOY_PROVINC_OPONENT = "BAD_BOY_PROVINCE_OPONENT";
	private const string BAD_BOY_PROVINCE_LIBERATE_PROPOSER = "BAD_BOY_PROVINCE_LIBERATE_PROPOSER";
	private const string BAD_BOY_PROVINC_LIBERATE_OPONENT = "BAD_BOY_PROVINCE_LIBERATE_OPONENT";
	private const string PROV_TAKE_SCORE = "PROV_TAKE_SCORE";
	private const string PROV_GIVE_SCORE = "PROV_GIVE_SCORE";
	private const string LIB_TAKE_SCORE = "LIB_TAKE_SCORE";
	private const string LIB__GIVE_SCORE = "LIB__GIVE_SCORE";
	private const string DECISION_STATE = "DECISION_STATE";
	private const string WAS_ACCEPT = "WAS_ACCEPT";
	private const string NEW_PROPOSE_BLOCKED = "NEW_PROPOSE_BLOCKED";
	private const string DAY_WHEN_BE_READY = "DAY_WHEN_BE_READY";
	private const string SCORE_ADD_PROPOSER = "SCORE_ADD_PROPOSER";
	private const string SCORE_ADD_OPONENT = "SCORE_ADD_OPONENT";
	private const string SCORE_ADD_PROVINCE_PROPOSER = "SCORE_ADD_PROVINCE_PROPOSER";
	private const string SCORE_ADD_PROVINCE_OPONENT = "SCORE_ADD_PROVINCE_OPONENT";
	private const string ATTACKER_PROPOSE_PEACE = "ATTACKER_PROPOSE_PEACE";


	/// <summary>
	/// Not written to saves; after deserialization it is null until assigned through CurrWar, and
	/// every proposer/opponent lookup dereferences it.
	/// </summary>
	private War currWar;
	/// <summary>
	/// Gets or sets the curr war.
	/// </summary>
	/// <value>The curr war.</value>
	public War CurrWar {
		get {
			return currWar;
		}
		set {
			currWar = value;
		}
	}

	public PeacePropoposeCategory PeaceCategory {
		get {
			return peaceCategory;
		}
	}

	/// <summary>
	/// Example: with attackerProposePeace true, this returns AttackersLider and
	/// PlayerOponentProposer returns DefendersLider.
	/// </summary>
	public GlobalPlayer PlayerPeaceProposer {
		get {
			if(attackerProposePeace == true){
				return currWar.AttackersLider;
			}

			return currWar.DefendersLider;
		}
	}

	public GlobalPlayer PlayerOponentProposer {
		get {
			if(attackerProposePeace == true){
				return currWar.DefendersLider;
			}

			return currWar.AttackersLider;
		}
	}

	private int dayWhenBeReadyToProposed;

	/// <summary>
	/// Absolute timer day from which a new offer is allowed again; CheckPeacePropose sets it.
	/// </summary>
	public int DayWhenBeReadyToProposed {
		get {
			return dayWhenBeReadyToProposed;
		}
		set {
			dayWhenBeReadyToProposed = value;
		}
	}

	/// <summary>
	/// Days still left to wait, clamped at zero. With a ready day of 120 and a current time of 100
	/// this gives 20; at a current time of 130 it gives 0 instead of -10.
	/// </summary>
	public int DayToBeReady {
		get {
			return Mathf.Max(0, DayWhenBeReadyToProposed - GlobalManager.Instance.timer.CurrTime);
		}
	}

	/// <summary>
	/// These lists are returned directly, so adding to them outside this class skips the running
	/// totals; use the Add, Set and Toggle methods so the totals stay in step.
	/// </summary>
	public List<ProposeOfPeace> PeacePropositions
	{
		get { return peacePropositions; }
	}

	public List<ProposeOfPeace> SurrenderPropositions
	{
		get { return surrenderPropositions; }
	}

	public List<PlayerProvince> ProvinceToTake
	{
		get { return provinceToTake; }
	}

	public List<PlayerProvince> ProvinceToGive
	{
		get { return provinceToGive; }
	}

	public List<PlayerProvince> ProvinceToLiberatePeace
	{
		get { return provinceToLiberatePeace; }
	}

	public List<PlayerProvince> ProvinceToLiberateSurrender
	{
		get { return provinceToLiberateSurrender; }
	}



	private WarManager CurrentWarManager {
		get { return GlobalManager.Instance.war; }
	}

	public float NeededWarScoreToPeace {
		get {
			return neededWarScoreToPeace;
		}
	}

	public int BadBoyPointProposer {
		get {
			return badBoyPointProposer;
		}
	}

	public int BadBoyPointOponent {
		get {
			return badBoyPointOponent;
		}
	}

	public int BadBoyProvincesAcquirePointProposer {
		get {
			return badBoyProvincesAcquirePointProposer;
		}
	}

	public int BadBoyProvincesLiberationPointProposer {
		get {
			return badBoyProvincesLiberationPointProposer;
		}
	}

	public int BadBoyProvincesAcquirePointOponent {
		get {
			return badBoyProvincesAcquirePointOponent;
		}
	}

	public int BadBoyProvincesLiberationPointOponent {
		get {
			return badBoyProvincesLiberationPointOponent;
		}
	}

	public int ScorePointsAddProposer {
		get {
			return scorePointsAddProposer;
		}
	}

	public int ScorePointsAddOponent {
		get {
			return scorePointsAddOponent;
		}
	}

	public int ScorePointsProvincesAddProposer {
		get {
			return scorePointsProvincesAddProposer;
		}
	}

	public int ScorePointsProvincesAddOponent {
		get {
			return scorePointsProvincesAddOponent;
		}
	}

	public float ProvincesTakeScore {
		get {
			return provincesTakeScore;
		}
	}

	public float ProvincesGiveScore {
		get {
			return provincesGiveScore;
		}
	}

	public float ProvincesLiberateTakeScore {
		get {
			return provincesLiberateTakeScore;
		}
	}

	public float ProvincesLiberateGiveScore {
		get {
			return provincesLiberateGiveScore;
		}
	}

	/// <summary>
	/// Idle means the offer can be edited, WaitingForDecision means it has been submitted, and
	/// DecisionTaken is the brief state while the result is handled.
	/// </summary>
	private ProposeState decisionState;
	public ProposeState DecisionState {
		get {
			return decisionState;
		}
		private set {
			decisionState = value;
		}
	}



	/// <summary>
	/// Outcome of the most recent decision; the result popup reads it.
	/// </summary>
	private bool wasAcepted = false;

	public bool WasAcepted {
		get {
			return wasAcepted;
		}
	}

	/// <summary>
	/// CanMakePropose refuses while this is true; every reset and every decision here sets it to
	/// false.
	/// </summary>
	private bool newProposeBlocked = false;

	public bool NewProposeBlocked {
		get {
			return newProposeBlocked;
		}
	}


	/// <summary>
	/// Reference comparison against the local human player.
	/// </summary>
	public bool IsHumanPropoused {
		get {
			return PlayerPeaceProposer == GlobalManager.Instance.Player;
		}
	}


	/// <summary>
	/// If proposerPlayer is neither leader, attackerProposePeace keeps its default and the
	/// attackers' leader is treated as proposer. NewPropositionClear then leaves the offer Idle as
	/// an empty white peace.
	/// </summary>
	public PeaceNegotiation(War war, GlobalPlayer proposerPlayer)
	{
		currWar = war;
		if(proposerPlayer == currWar.AttackersLider)
		{
			attackerProposePeace = true;
		}
		else if (proposerPlayer == currWar.DefendersLider)
		{
			attackerProposePeace = false;
		}
		NewPropositionClear();
	}

	/// <summary>
	/// currWar is not restored here, so CurrWar must be assigned before proposer or opponent
	/// properties are read. Provinces and terms are resolved through GlobalManager, so countries
	/// and the war manager have to be loaded first.
	/// </summary>
	public PeaceNegotiation(SerializationInfo info, StreamingContext context)
	{
		// Enums are stored as their integer values; see the enum declarations below.
		peaceCategory = (PeacePropoposeCategory)info.GetInt32(CATEGORY);

		LoadPropositionList(info, PeacePropositions, PEACE_PROPOSE_NR, PEACE_PROPOSE);
		LoadPropositionList(info, SurrenderPropositions, SURRENDER_PROPOSE_NR, SURRENDER_PROPOSE);

		LoadProvinceList(info, ProvinceToTake, PROVINCE_TAKE_NR, PROVINCE_TAKE);
		LoadProvinceList(info, ProvinceToGive, PROVINCE_GIVE_NR, PROVINCE_GIVE);
		LoadProvinceList(info, ProvinceToLiberatePeace, PROVINCE_LIB_PEACE_NR, PROVINCE_LIB_PEACE);
		LoadProvinceList(info, ProvinceToLiberateSurrender, PROVINCE_LIB_SURRENDER_NR, PROVINCE_LIB_SURRENDER);

		neededWarScoreToPeace = info.GetSingle(NEED_WAR_SCORE_TO_PEACE);
		badBoyPointProposer = info.GetInt32(BAD_BOY_PROPOSER);
		badBoyPointOponent = info.GetInt32(BAD_BOY_OPONENT);
		badBoyProvincesAcquirePointProposer = info.GetInt32(BAD_BOY_PROVINCE_PROPOSER);
		badBoyProvincesAcquirePointOponent = info.GetInt32(BAD_BOY_PROVINC_OPONENT);
		badBoyProvincesLiberationPointProposer = info.GetInt32(BAD_BOY_PROVINCE_LIBERATE_PROPOSER);
		badBoyProvincesLiberationPointOponent = info.GetInt32(BAD_BOY_PROVINC_LIBERATE_OPONENT);


		provincesTakeScore = info.GetSingle(PROV_TAKE_SCORE);
		provincesGiveScore = info.GetSingle(PROV_GIVE_SCORE);
		provincesLiberateTakeScore = info.GetSingle(LIB_TAKE_SCORE);
		provincesLiberateGiveScore = info.GetSingle(LIB__GIVE_SCORE);

		// Restoring the state lets a saved offer that was awaiting an answer resume waiting.
		decisionState = (ProposeState)info.GetInt32(DECISION_STATE);
		wasAcepted = info.GetBoolean(WAS_ACCEPT);
		newProposeBlocked = info.GetBoolean(NEW_PROPOSE_BLOCKED);

		dayWhenBeReadyToProposed = info.GetInt32(DAY_WHEN_BE_READY);

		scorePointsAddProposer = info.GetInt32(SCORE_ADD_PROPOSER);
		scorePointsAddOponent = info.GetInt32(SCORE_ADD_OPONENT);

		scorePointsProvincesAddProposer = info.GetInt32(SCORE_ADD_PROVINCE_PROPOSER);
		scorePointsProvincesAddOponent = info.GetInt32(SCORE_ADD_PROVINCE_OPONENT);
		// attackerProposePeace is restored so proposer and opponent map to the same leaders as
		// before saving.
		attackerProposePeace = info.GetBoolean(ATTACKER_PROPOSE_PEACE);
	}

	/// <summary>
	/// Comparing with the constant true reduces to requiring CanPropouseByDate; the offer must also
	/// not be blocked.
	/// </summary>
	public bool CanMakePropose()
	{
		bool canPropouseDate = true;
		return !newProposeBlocked && CanPropouseByDate() == canPropouseDate;
	}

	/// <summary>
	/// Entry point for starting or reopening an offer. For an AI proposer it resets the offer
	/// whenever it is Idle and the cooldown has passed. For the human player the reset happens only
	/// on the first qualifying call, so reopening the window later keeps earlier selections.
	/// </summary>
	public void PeacePropose()
	{
		if(PlayerPeaceProposer == GlobalManager.Instance.Player)
		{
			if(DecisionState == ProposeState.Idle && CanMakePropose() && firstTimeForHuman)
			{
				NewPropositionClear();
				DecisionStaqteToIdle();
				// Within this class the flag becomes true again only on a new or freshly loaded
				// instance.
				firstTimeForHuman = false;
			}

			// The window opens only when the province selection menu is not showing.
			if(UnityUiRoot.Instance.PeaceNegotiationProvinceMenu.IsWindowVisible==false)
			{
				// Records whether the game was already paused, so the result popup's Unpause
				// callbacks do not resume a game the player had paused.
				wasPausedPopup = GlobalManager.Instance.timer.IsPaused;
				UnityUiRoot.Instance.PeaceNegotiationWindow.ShowPeaceNegotiationWindow(this);
			}
		}
		else
		{
			if(DecisionState == ProposeState.Idle && CanMakePropose())
			{
				NewPropositionClear();
				DecisionStaqteToIdle();
			}
		}
	}

	/// <summary>
	/// Resets every list and every total together so they stay consistent; when not Idle it does
	/// nothing. The category is left unchanged.
	/// </summary>
	public void ClearPropositionData()
	{
		if(DecisionState == ProposeState.Idle){
			peacePropositions.Clear();
			surrenderPropositions.Clear();

			provinceToGive.Clear();
			provinceToTake.Clear();
			provinceToLiberatePeace.Clear();
			provinceToLiberateSurrender.Clear();

			neededWarScoreToPeace = 0;
			badBoyPointProposer = 0;
			badBoyPointOponent = 0;
			badBoyProvincesAcquirePointProposer = 0;
			badBoyProvincesLiberationPointProposer = 0;
			badBoyProvincesAcquirePointOponent = 0;
			badBoyProvincesLiberationPointOponent = 0;

			scorePointsAddProposer = 0;
			scorePointsAddOponent = 0;
			scorePointsProvincesAddProposer = 0;
			scorePointsProvincesAddOponent = 0;

			provincesTakeScore = 0;
			provincesGiveScore = 0;
			provincesLiberateTakeScore = 0;
			provincesLiberateGiveScore = 0;
		}
	}
	/// <summary>
	/// Ignored unless Idle. Selections made under the other category stay in their lists and in the
	/// shared totals.
	/// </summary>
	public void SelectCategory(PeacePropoposeCategory category)
	{
		if (DecisionState == ProposeState.Idle)
		{
				peaceCategory = category;
		}
	}

	/// <summary>
	/// The state has to be set to Idle first, because both SelectCategory and ClearPropositionData
	/// do nothing outside Idle.
	/// </summary>
	private void NewPropositionClear()
	{
		decisionState = ProposeState.Idle;
		newProposeBlocked = false;
		wasAcepted = false;
		SelectCategory(PeacePropoposeCategory.WhitePeace);
		ClearPropositionData();
	}

	/// <summary>
	/// Only ProposePeace and ProposeSurrender route anywhere; WhitePeace and any other value are
	/// ignored.
	/// </summary>
	public void AddProposition(ProposeOfPeace proposition, PeacePropoposeCategory peaceCategory)
	{
		switch (peaceCategory)
		{
			case PeacePropoposeCategory.ProposePeace:
				AddProposition(proposition, peacePropositions, peaceCategory);
				break;
			case PeacePropoposeCategory.ProposeSurrender:
				AddProposition(proposition, surrenderPropositions, peaceCategory);
				break;
		}
	}

	/// <summary>
	/// Add-only: a term already in the list, or one failing CanSelectProposition, changes nothing.
	/// Unlike SetProposition, province-type terms are not filtered out here. Example: with
	/// affectOnBadBoyWinner 3 and affectOnBadBoyLoser 1, a peace term adds 3 to the proposer and 1
	/// to the opponent, and a surrender term adds 1 and 3.
	/// </summary>
	public void AddProposition(ProposeOfPeace proposition, List<ProposeOfPeace> propositionList, PeacePropoposeCategory peaceCategory)
	{
		if(DecisionState == ProposeState.Idle && !propositionList.Contains(proposition) && CanSelectProposition(proposition, peaceCategory))
		{
			propositionList.Add(proposition);
			neededWarScoreToPeace += proposition.NeededScore;

			bool surrender = peaceCategory == PeacePropoposeCategory.ProposeSurrender;
			// Each side's reward is computed against the other player, with the flag inverted for
			// the opponent.
			scorePointsAddProposer = scorePointsAddProposer + proposition.GetScorePointsReward(PlayerOponentProposer, surrender);
			scorePointsAddOponent = scorePointsAddOponent+ proposition.GetScorePointsReward(PlayerPeaceProposer, !surrender);

			badBoyPointProposer += surrender ? proposition.affectOnBadBoyLoser : proposition.affectOnBadBoyWinner;
			badBoyPointOponent += surrender ? proposition.affectOnBadBoyWinner : proposition.affectOnBadBoyLoser;
		}
	}

	/// <summary>
	/// Toggles a non-province term: it is added if absent and removed if present, and SetPoints
	/// adds or subtracts its totals to match. Province terms are skipped because the province
	/// Toggle methods handle them. If CanSelectProposition fails, neither adding nor removing
	/// happens.
	/// </summary>
	public void SetProposition(ProposeOfPeace prop, PeacePropoposeCategory peaceCategory)
	{
			if (DecisionState != ProposeState.Idle)
			{
					return;
			}
			bool isProvinceSelect = prop.type == ProposeOfPeace.ProposeType.AccuireProvince ||
									prop.type == ProposeOfPeace.ProposeType.ReleaseProvince;
			if (!isProvinceSelect)
			{
					if (peaceCategory == PeacePropoposeCategory.ProposePeace && CanSelectProposition(prop, peaceCategory))
					{
							if (peacePropositions.Contains(prop) == false)
							{
									peacePropositions.Add(prop);
									SetPoints(prop, true, false);
							}
							else
							{
									peacePropositions.Remove(prop);
									SetPoints(prop, false, false);
							}
					}
					else if (peaceCategory == PeacePropoposeCategory.ProposeSurrender && CanSelectProposition(prop, peaceCategory))
					{
							if (surrenderPropositions.Contains(prop) == false)
							{
									surrenderPropositions.Add(prop);
									SetPoints(prop, true, true);
							}
							else
							{
									surrenderPropositions.Remove(prop);
									SetPoints(prop, false, true);
							}
					}
			}

	}

	/// <summary>
	/// typeVal of +1 or -1 makes a removal undo the matching add, provided the term's values are
	/// unchanged in between. Example: NeededScore 15 takes neededWarScoreToPeace from 0 to 15 on
	/// add and back to 0 on remove.
	/// </summary>
	void SetPoints(ProposeOfPeace prop, bool addProposition, bool surrender)
	{
		// Province terms return early because their totals are kept per province by
		// SetProvincePoints and SetProvinceLiberationPoints.
		if (prop.type == ProposeOfPeace.ProposeType.AccuireProvince ||
			prop.type == ProposeOfPeace.ProposeType.ReleaseProvince)
		{
			return;
		}

		int typeVal = addProposition ? 1 : -1;
		neededWarScoreToPeace = neededWarScoreToPeace + prop.NeededScore*typeVal;
		// Surrender swaps which side receives the winner and loser bad-boy values and inverts the
		// reward flags, mirroring AddProposition.
		if(surrender == false){
			scorePointsAddProposer = scorePointsAddProposer + prop.GetScorePointsReward(PlayerOponentProposer, false)*typeVal;
			scorePointsAddOponent = scorePointsAddOponent+ prop.GetScorePointsReward(PlayerPeaceProposer, true)*typeVal;
		
			badBoyPointProposer = badBoyPointProposer + prop.affectOnBadBoyWinner*typeVal;
			badBoyPointOponent = badBoyPointOponent + prop.affectOnBadBoyLoser*typeVal;
		}
		else{
			scorePointsAddProposer = scorePointsAddProposer + prop.GetScorePointsReward(PlayerOponentProposer, true)*typeVal;
			scorePointsAddOponent = scorePointsAddOponent+ prop.GetScorePointsReward(PlayerPeaceProposer, false)*typeVal;
			
			badBoyPointProposer = badBoyPointProposer + prop.affectOnBadBoyLoser*typeVal;
			badBoyPointOponent = badBoyPointOponent + prop.affectOnBadBoyWinner*typeVal;
		}
	}
	/// <summary>
	/// Determines whether this instance is province selected in another mode the specified province seleted as liberation.
	/// </summary>
	/// <returns><c>true</c> if this instance is province selected in another mode the specified province seleted as liberation; otherwise, <c>false</c>.</returns>
	/// <param name="province">Province.</param>
	/// <param name="asLiberation">If set to <c>true</c> as liberation.</param>
	public bool IsProvinceSelectedInAnotherMode(PlayerProvince province, bool asLiberation)
	{
		bool isProvinceSelected = false;
		// sprawdzaj także w drugiej zakordce, bo gdy wybierzemy jako liberation to nie powinna być dostępna wogóle
		List<PlayerProvince> provList = null;
		if (PeaceCategory == PeacePropoposeCategory.ProposePeace)
		{
			provList = asLiberation ? provinceToTake : provinceToLiberatePeace;
		}
		else if (PeaceCategory == PeacePropoposeCategory.ProposeSurrender)
		{
			provList = asLiberation ? provinceToGive : provinceToLiberateSurrender;
		}

		if (provList != null)
		{
			isProvinceSelected = provList.Contains(province);
		}

		// After the local lists, the province also counts as selected if a negotiation of either
		// player in another running war already lists it.
		if (isProvinceSelected == false)
		{
			GlobalPlayer playerProposerToCheck = PlayerPeaceProposer;
			if (IsProvinceSelectedInAnotherWar(playerProposerToCheck, province))
			{
				isProvinceSelected = true;
			}
			else if (IsProvinceSelectedInAnotherWar(PlayerOponentProposer, province))
			{
				isProvinceSelected = true;
			}
		}
		return isProvinceSelected;
	}

	/// <summary>
	/// Checks all four lists whatever the current category; IsProvinceSelectedInAnotherWar calls
	/// this on other negotiations.
	/// </summary>
	public bool IsProvinceAlreadyOnList(PlayerProvince province)
	{
		bool isProvinceInList = ProvinceToGive.Contains(province) || ProvinceToTake.Contains(province) || ProvinceToLiberatePeace.Contains(province) || ProvinceToLiberateSurrender.Contains(province);
		return isProvinceInList;
	}

	/// <summary>
	/// Toggles a province for liberation under the current category and updates its totals; under
	/// WhitePeace it does nothing. The owning term is added to the proposition list with the first
	/// province and removed with the last, without SetPoints, because its points are counted per
	/// province.
	/// </summary>
	public void ToggleProvinceToLiberate(PlayerProvince currentProvince, ProposeOfPeace proposition)
	{
		if (DecisionState != ProposeState.Idle)
		{
			return;
		}
		WarManager war = GlobalManager.Instance.war;
		List<PlayerProvince> provToLiberate = null;
		bool isForPeace = PeaceCategory == PeacePropoposeCategory.ProposePeace;
		float provinceScore = 0;
		List<ProposeOfPeace> proposeList = null;

		// Peace provinces are priced for the proposer and surrender provinces for the opponent;
		// the price is recomputed on each toggle.
		if (PeaceCategory == PeacePropoposeCategory.ProposePeace)
		{
			provToLiberate = provinceToLiberatePeace;
			provinceScore = war.ProvinceScorePricing.CalculateScore(currentProvince, PlayerPeaceProposer);
			proposeList = peacePropositions;
		}
		else if (PeaceCategory == PeacePropoposeCategory.ProposeSurrender)
		{
			provToLiberate = provinceToLiberateSurrender;
			provinceScore = war.ProvinceScorePricing.CalculateScore(currentProvince, PlayerOponentProposer);
			proposeList = surrenderPropositions;
		}

		if (provToLiberate != null && proposeList != null)
		{
			// skoro już jest to usuń i odejmij punkty czyli podaj false
			if (provToLiberate.Contains(currentProvince))
			{
				provToLiberate.Remove(currentProvince);
				if (isForPeace)
				{
					SetProvinceLiberationPoints(proposition, currentProvince, provinceScore, false, false);
				}
				else
				{
					SetProvinceLiberationPoints(proposition, currentProvince, provinceScore, false, true);
				}
			}
			else
			{
				// Example: adding provinces priced at 10 and 6 raises neededWarScoreToPeace and
				// provincesLiberateTakeScore by 16; removing both brings them back and drops the
				// term.
				provToLiberate.Add(currentProvince);
				if (isForPeace)
				{
					SetProvinceLiberationPoints(proposition, currentProvince, provinceScore, true, false);
				}
				else
				{
					SetProvinceLiberationPoints(proposition, currentProvince, provinceScore, true, true);
				}
			}
			
			// jeśli lista jest pusta to usuń proposition z listy propozycji, ten mechanizm uaktywni
			// lub dezaktywuje tę zakładkę propozycji
			if (provToLiberate.Count == 0 && proposeList.Contains(proposition))
			{
				proposeList.Remove(proposition);
			}
			else if(proposeList.Contains(proposition) == false)
			{
				proposeList.Add(proposition);
			}
		}
	}

	/// <summary>
	/// The term's bad-boy and reward values are added once for each province. With
	/// affectOnBadBoyWinner 2 and three provinces liberated under peace, the proposer's liberation
	/// bad-boy total reaches 6.
	/// </summary>
	void SetProvinceLiberationPoints(ProposeOfPeace prop, PlayerProvince province, float provinceScore, bool addProvince, bool surrender)
	{
		int typeVal = addProvince ? 1 : -1;
		neededWarScoreToPeace = neededWarScoreToPeace + (provinceScore*typeVal);
		if(surrender == false){
			provincesLiberateTakeScore = provincesLiberateTakeScore + (provinceScore*typeVal);

			badBoyProvincesLiberationPointProposer = badBoyProvincesLiberationPointProposer + prop.affectOnBadBoyWinner*typeVal;
			badBoyProvincesLiberationPointOponent = badBoyProvincesLiberationPointOponent + prop.affectOnBadBoyLoser*typeVal;

			scorePointsProvincesAddProposer = scorePointsProvincesAddProposer + prop.GetScorePointsReward(PlayerOponentProposer, false)*typeVal;
			scorePointsProvincesAddOponent = scorePointsProvincesAddOponent+ prop.GetScorePointsReward(PlayerPeaceProposer, true)*typeVal;
		}
		else{
			provincesLiberateGiveScore = provincesLiberateGiveScore + (provinceScore*typeVal);

			badBoyProvincesLiberationPointProposer = badBoyProvincesLiberationPointProposer + prop.affectOnBadBoyLoser*typeVal;
			badBoyProvincesLiberationPointOponent = badBoyProvincesLiberationPointOponent + prop.affectOnBadBoyWinner*typeVal;

			scorePointsProvincesAddProposer = scorePointsProvincesAddProposer + prop.GetScorePointsReward(PlayerOponentProposer, true)*typeVal;
			scorePointsProvincesAddOponent = scorePointsProvincesAddOponent+ prop.GetScorePointsReward(PlayerPeaceProposer, false)*typeVal;
		}
	}

	/// <summary>
	/// Returns false when owner or province is null or the province is not owned by owner.
	/// Liberation needs only owner.CanGiveProvince. Acquisition also needs other.CanTakeProvinces,
	/// unless the war manager's debugWarMode is true, since canProvinceBeSelect is always true.
	/// </summary>
	public bool CanProvinceBeSelectedInNegotiations(PlayerProvince province, GlobalPlayer owner, GlobalPlayer other, bool asLiberation)
	{
		bool canProvinceBeSelect = true;

		bool isValid = false;
		if(owner == null || province == null)
		{
			return isValid;
		}
		string provinceId = province.Prov.id;

		isValid = province.Owner == owner;

		if(isValid)
		{
			if(asLiberation == false)
			{
				isValid = owner.CanGiveProvince(provinceId) && (other.CanTakeProvinces(provinceId, owner) || GlobalManager.Instance.war.debugWarMode == canProvinceBeSelect);
			}
			else
			{
				isValid = owner.CanGiveProvince(provinceId);
			}
		}
		return isValid;
	}

	/// <summary>
	/// Looks only in the liberation list for the given category; WhitePeace and other values give
	/// false.
	/// </summary>
	public bool IsProvinceSelectedToLiberate(PlayerProvince currentProvince, PeacePropoposeCategory peaceType)
	{
		bool isSelected = false;
		List<PlayerProvince> provinceToSerch = null;

		if (peaceType == PeacePropoposeCategory.ProposePeace)
		{
			provinceToSerch = provinceToLiberatePeace;
		}
		else if (peaceType == PeacePropoposeCategory.ProposeSurrender)
		{
			provinceToSerch = provinceToLiberateSurrender;
		}

		if (provinceToSerch != null)
		{
			isSelected = provinceToSerch.Contains(currentProvince);
		}

		return isSelected;
	}

	#region future
	
	/// <summary>
	/// Used for a term's button state. Province terms count as active when their province list is
	/// not empty, and other terms count as active when they are in the proposition list.
	/// </summary>
	public bool PropositionActive(ProposeOfPeace currentProposition, PeacePropoposeCategory category)
	{
		if (category == PeacePropoposeCategory.ProposePeace)
		{
			return IsButtonActive(currentProposition, provinceToTake, provinceToLiberatePeace, peacePropositions);
		}
		else if (category == PeacePropoposeCategory.ProposeSurrender)
		{
			return IsButtonActive(currentProposition, provinceToGive, provinceToLiberateSurrender, surrenderPropositions);
		}
		return false;
	}

	/// <summary>
	/// Scans the player's running wars other than this one, asks each war for the player's
	/// negotiation, and returns true on the first one that already lists the province in any of its
	/// four lists.
	/// </summary>
	bool IsProvinceSelectedInAnotherWar(GlobalPlayer player, PlayerProvince province)
	{
		foreach (War war in player.RunningWars)
		{
			if (war != CurrWar)
			{
				PeaceNegotiation peaceNegotiation = war.GetPeaceNegotiationsBy(player);
				if (peaceNegotiation != null)
				{
					if (peaceNegotiation.IsProvinceAlreadyOnList(province))
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	bool IsButtonActive(ProposeOfPeace currentProposition, List<PlayerProvince> provincesToAcquire, List<PlayerProvince> provincesToLiberate, List<ProposeOfPeace> propositionsList)
	{
		if (currentProposition.type == ProposeOfPeace.ProposeType.AccuireProvince)
		{
			return provincesToAcquire.Count > 0;
		}
		else if (currentProposition.type == ProposeOfPeace.ProposeType.ReleaseProvince)
		{
			return provincesToLiberate.Count > 0;
		}
		else
		{
			return propositionsList.Contains(currentProposition);
		}
	}

	/// <summary>
	/// Acquisition counterpart of SetProvinceLiberationPoints. The acquiring side gets the
	/// core-dependent bad-boy value from GetBadBoyForProvince, and the other side gets the term's
	/// affectOnBadBoyLoser. Under peace the proposer acquires; under surrender the opponent does.
	/// </summary>
	void SetProvincePoints(ProposeOfPeace prop, PlayerProvince province, float provinceScore, bool addProvince, bool surrender)
	{
		int typeVal = addProvince ? 1 : -1;
		neededWarScoreToPeace = neededWarScoreToPeace + (provinceScore*typeVal);
		if(surrender == false){
			provincesTakeScore = provincesTakeScore + (provinceScore*typeVal);

			badBoyProvincesAcquirePointProposer = badBoyProvincesAcquirePointProposer + (GetBadBoyForProvince(PlayerPeaceProposer, province)*typeVal);
			badBoyProvincesAcquirePointOponent = badBoyProvincesAcquirePointOponent + prop.affectOnBadBoyLoser*typeVal;

			scorePointsProvincesAddProposer = scorePointsProvincesAddProposer + prop.GetScorePointsReward(PlayerOponentProposer, false)*typeVal;
			scorePointsProvincesAddOponent = scorePointsProvincesAddOponent+ prop.GetScorePointsReward(PlayerPeaceProposer, true)*typeVal;
		}
		else{
			provincesGiveScore = provincesGiveScore + (provinceScore*typeVal);

			badBoyProvincesAcquirePointOponent = badBoyProvincesAcquirePointOponent + (GetBadBoyForProvince(PlayerOponentProposer, province)*typeVal);
			badBoyProvincesAcquirePointProposer = badBoyProvincesAcquirePointProposer + prop.affectOnBadBoyLoser*typeVal;

			scorePointsProvincesAddProposer = scorePointsProvincesAddProposer + prop.GetScorePointsReward(PlayerOponentProposer, true)*typeVal;
			scorePointsProvincesAddOponent = scorePointsProvincesAddOponent+ prop.GetScorePointsReward(PlayerPeaceProposer, false)*typeVal;
		}
	}

	/// <summary>
	/// Same toggle scheme as ToggleProvinceToLiberate, but it uses provinceToTake under peace and
	/// provinceToGive under surrender, and SetProvincePoints for the totals.
	/// </summary>
	public void ToggleProvinceToAcquire(PlayerProvince province, ProposeOfPeace proposition)
	{
		if(DecisionState != ProposeState.Idle){
			return;
		}
		
		WarManager war = GlobalManager.Instance.war;
		List<PlayerProvince> provinceList = null;
		bool isForPeace = PeaceCategory == PeacePropoposeCategory.ProposePeace;
		float provinceScore = 0;
		List<ProposeOfPeace> proposeList = null;
		if (PeaceCategory == PeacePropoposeCategory.ProposePeace)
		{
			provinceList = provinceToTake;
			provinceScore = war.ProvinceScorePricing.CalculateScore(province, PlayerPeaceProposer);
			proposeList = peacePropositions;
		}
		else if (PeaceCategory == PeacePropoposeCategory.ProposeSurrender)
		{
			provinceList = provinceToGive;
			provinceScore = war.ProvinceScorePricing.CalculateScore(province, PlayerOponentProposer);
			proposeList = surrenderPropositions;
		}

		if (provinceList != null && proposeList != null)
		{
			if (provinceList.Contains(province))
			{
				provinceList.Remove(province);
				if (isForPeace)
				{
					SetProvincePoints(proposition, province, provinceScore, false, false);
				}
				else
				{
					SetProvincePoints(proposition, province, provinceScore, false, true);
				}
			}
			else
			{
				provinceList.Add(province);
				if (isForPeace)
				{
					SetProvincePoints(proposition, province, provinceScore, true, false);
				}
				else
				{
					SetProvincePoints(proposition, province, provinceScore, true, true);
				}
			}
			

			// The acquisition term stays in the proposition list exactly while at least one
			// province is selected for it.
			if (provinceList.Count == 0 && proposeList.Contains(proposition))
			{
				proposeList.Remove(proposition);
			}
			else if(proposeList.Contains(proposition) == false)
			{
				proposeList.Add(proposition);
			}
		}
	}

	/// <summary>
	/// Checks only the acquisition list for the given category; WhitePeace gives false.
	/// </summary>
	public bool IsProvinceAccqured(PlayerProvince currentProvince, PeacePropoposeCategory peaceType)
	{
		bool provinceAcqured = false;
		List<PlayerProvince> listToSearch = null;
		if (peaceType == PeacePropoposeCategory.ProposePeace)
		{
			listToSearch = provinceToTake;
		}
		else if (peaceType == PeacePropoposeCategory.ProposeSurrender)
		{
			listToSearch = provinceToGive;
		}
		if (listToSearch != null)
		{
			provinceAcqured = listToSearch.Contains(currentProvince);
		}
		return provinceAcqured;
	}

    #endregion

	/// <summary>
	/// White-peace score for one side: the war state is taken for that side and scaled by a curve
	/// evaluated at the other side's GDP. Example: a war state of 40 and a curve value of 0.33 give
	/// 13.2, rounded to 13. If the other player is null or NoneExist, the unscaled war state is
	/// returned.
	/// </summary>
	public int GetPlayerScoreAferWhitePeace(bool toProposer)
	{

		WarManager war = GlobalManager.Instance.war;
		int value = 0;
		float multiplier = 0.0f;
		AnimationCurve curveForMult;
		GlobalPlayer playerForCurve;
		if (toProposer == true)
		{
			value = CurrWar.GetWarState(PlayerPeaceProposer);
			curveForMult = war.WhitePeaceScoreToGdpProposer;
			playerForCurve = PlayerOponentProposer;
		}
		else
		{
			value = CurrWar.GetWarState(PlayerOponentProposer);
			curveForMult = war.WhitePeaceScoreToGdpReceiver;
			playerForCurve = PlayerPeaceProposer;
		}

		if (playerForCurve != null && !playerForCurve.NoneExist)
		{
			int gpd = playerForCurve.Economy.GDP.ParameterValue;
			multiplier = curveForMult.Evaluate(gpd);
			value = Mathf.RoundToInt(value * multiplier);
		}

		return value;
		
	}

	/// <summary>
	/// Submits the offer; it only acts when Idle. The state must be WaitingForDecision before
	/// CheckWindowsToShow and the AI reaction run, since both check it. Example: at day 100 with an
	/// AI cooldown of 30, a new offer becomes possible at day 130.
	/// </summary>
	public void CheckPeacePropose()
	{
		if(DecisionState == ProposeState.Idle)
		{
			DecisionState = ProposeState.WaitingForDecision;
			Timer timer = GlobalManager.Instance.timer;
			dayWhenBeReadyToProposed = timer.GetCurentTime();
			WarManager war = GlobalManager.Instance.war;
			
			if(IsHumanPropoused)
			{
				dayWhenBeReadyToProposed += war.cooldownAfterHummanPeacePropose;
			}
			else
			{
				dayWhenBeReadyToProposed += war.cooldownAfterAIPeacePropose;
			}
			// A human opponent first gets the offer queued, then an AI opponent is given its
			// instant handler call.
			CheckWindowsToShow();
			CheckAiPlayerOponenetReaction();
		}
	}

	/// <summary>
	/// Runs only while the offer is waiting and the opponent exists, is not human, and has an
	/// AIController whose peace handler is a PeaceNegotiationsHandler.
	/// </summary>
	public void CheckAiPlayerOponenetReaction()
	{
		if(DecisionState == ProposeState.WaitingForDecision && 
			PlayerOponentProposer != null && PlayerOponentProposer.IsHumanPlayer == false)
		{
			if(PlayerOponentProposer.AIController != null)
			{
				ActionHandler actionHandler = PlayerOponentProposer.AIController.GetHandler(ActionHandler.Type.PeaceNegotiationsHandler);
				if(actionHandler != null && actionHandler is PeaceNegotiationsHandler)
				{
					PeaceNegotiationsHandler peaceNegotiationsHandler = (PeaceNegotiationsHandler)actionHandler;
					peaceNegotiationsHandler.HandleInstantAction();
				}
			}
		}
	}

	/// <summary>
	/// Lets an AI proposer's peace handler act at once; human proposers are skipped.
	/// </summary>
	public void CheckAiPlayerProposition()
	{
		if(PlayerPeaceProposer != null && PlayerPeaceProposer.IsHumanPlayer == false)
		{
			ActionHandler actionHandler = PlayerPeaceProposer.AIController.GetHandler(ActionHandler.Type.PeaceNegotiationsHandler);
			if(actionHandler != null && actionHandler is PeaceNegotiationsHandler)
			{
				PeaceNegotiationsHandler peaceNegotiationsHandler = (PeaceNegotiationsHandler)actionHandler;
				peaceNegotiationsHandler.HandleInstantAction();
			}
		}
	}

	/// <summary>
	/// Only an unsubmitted (Idle) offer is reset; once submitted, this does nothing.
	/// </summary>
	public void CancelPeacePropose()
	{
		if(DecisionState == ProposeState.Idle)
		{
			NewPropositionClear();
		}
	}

	/// <summary>
	/// The state is set to DecisionTaken before CheckWindowsToShow, so a human proposer sees the
	/// accepted popup. The theatre is ended and the terms applied before the war is closed and
	/// removed from the war manager, and the offer then returns to Idle.
	/// </summary>
	public void AcceptPeacePropose()
	{
		wasAcepted = true;
		DecisionState = ProposeState.DecisionTaken;
		newProposeBlocked = false;
		CheckWindowsToShow();
		currWar.EndTheatre();
		bool secceed = ApplyPeacePorposition();
		currWar.WarEnd(false, true);

		GlobalManager.Instance.war.EndWar(CurrWar);
		DecisionStaqteToIdle();

	}

	/// <summary>
	/// Shows the refusal result and returns to Idle. Selections and totals are not cleared here, so
	/// they remain until the next reset.
	/// </summary>
	public void RefusePeacePropose()
	{
		wasAcepted = false;
		DecisionState = ProposeState.DecisionTaken;
		newProposeBlocked = false;
		CheckWindowsToShow();
		
		DecisionStaqteToIdle();
	}

	/// <summary>
	/// The comparison is inclusive, so an offer is allowed on the ready day itself.
	/// </summary>
	public bool CanPropouseByDate()
	{
		Timer timer = GlobalManager.Instance.timer;
		return timer.GetCurentTime() >= dayWhenBeReadyToProposed;
	}

	/// <summary>
	/// Under peace the opponent, who would lose, is checked; under surrender the proposer is
	/// checked. Any other category is always allowed. Disabling nuclear projects needs active
	/// nuclear potential, and disabling stock exchange projects needs an open exchange.
	/// </summary>
	public bool CanSelectProposition(ProposeOfPeace proposition, PeacePropoposeCategory category)
	{
		GlobalPlayer player = null;
		if(category == PeacePropoposeCategory.ProposePeace)
		{
			player = PlayerOponentProposer;
		}
		else if(category == PeacePropoposeCategory.ProposeSurrender)
		{
			player = PlayerPeaceProposer;
		}
		else
		{
			return true;
		}

		if(proposition.type == ProposeOfPeace.ProposeType.DisableNuclearPotentialProjects)
		{
			if(player.NuclearPotential.IsNuclearPotentialActive == false)
				return false;
		}
		else if(proposition.type == ProposeOfPeace.ProposeType.DisableStockExchangeProjects)
		{
			if(player.Economy.StockExchange.IsStockExchangeOpen == false)
				return false;
		}
		return true;
	}

	/// <summary>
	/// A human opponent gets a waiting offer pushed to the peace handler. A human proposer gets the
	/// result popup once a decision is taken. Otherwise nothing is shown.
	/// </summary>
	private void CheckWindowsToShow()
	{
		if(PlayerOponentProposer == GlobalManager.Instance.Player)
		{
			if(DecisionState == ProposeState.WaitingForDecision)
			{
				GlobalManager.Instance.war.peaceHandler.PushPeaceProposition(this);
			}
		}
		else if(this.PlayerPeaceProposer == GlobalManager.Instance.Player)
		{
			if(DecisionState == ProposeState.DecisionTaken)
			{
				ShowAIPlayerPopupDecisonResult();
			}
		}
	}

	/// <summary>
	/// Acceptance closes with Unpause; refusal closes with UnpauseReturn, which can also reopen the
	/// theatre window.
	/// </summary>
	private void ShowAIPlayerPopupDecisonResult()
	{
		if(PlayerPeaceProposer == GlobalManager.Instance.Player)
		{
			UiPopup ppoup = UnityUiRoot.Instance.PopupWindow;		
			string warTitle = LanguageManager.Instance.GetValue("WAR");
			if(WasAcepted)
			{
				ppoup.SetupOpenSound(GlobalManager.Instance.SoundManager.OfferSuccessSound);
				ppoup.ShowOkPopup(Unpause, warTitle, LanguageManager.Instance.GetValue("PROPOSE_ACCEPTED"), UiPopupSetupManager.PopupType.peaceAccept);
			}
			else
			{
				ppoup.SetupOpenSound(GlobalManager.Instance.SoundManager.OfferFailSound);
				ppoup.ShowOkPopup(UnpauseReturn, warTitle, LanguageManager.Instance.GetValue("PROPOSE_REFUSED"), UiPopupSetupManager.PopupType.peaceRefuse);
			}
		}
		else
		{
			DecisionState = ProposeState.Idle;
		}
	}
	
	/// <summary>
	/// Set in PeacePropose when the negotiation window opens; it is not saved.
	/// </summary>
	bool wasPausedPopup = false;
	
	/// <summary>
	/// Resumes time only if the game was running when the negotiation window opened.
	/// </summary>
	void Unpause()
	{
		if(!wasPausedPopup) {
			GlobalManager.Instance.timer.Unpause();
		}
	}
	
	/// <summary>
	/// After a refusal, the running theatre window is shown again if the war has a theatre that
	/// neither side has won.
	/// </summary>
	void UnpauseReturn()
	{
		if(!wasPausedPopup) {
			GlobalManager.Instance.timer.Unpause();
		}
		if(CurrWar != null && CurrWar.Theatre != null)
		{
			if (!CurrWar.Theatre.WinByRightPlayer && !CurrWar.Theatre.WinByLeftPlayer)
			{
				UnityUiRoot.Instance.RunningTheatreWindow.Show(CurrWar.Theatre);
			}
		}	
	}
	
	
	#region Projects

	private void DecisionStaqteToIdle()
	{
		DecisionState = ProposeState.Idle;
	}

	#endregion

	/// <summary>
	/// Bad-boy cost of acquiring one province: one war-manager value if the province is outside the
	/// player's country core, and another if it is inside.
	/// </summary>
	private int GetBadBoyForProvince(GlobalPlayer player, PlayerProvince provinceToTake)
	{
		int badBoyValue = 0;
		
		WarManager war = GlobalManager.Instance.war;
		
		if(player.Country.ProvinceInCountryCore(provinceToTake.Prov.id) == false)
		{
			badBoyValue = war.badBoyForAcquireProvinceNotInCore;
		}
		else
		{
			badBoyValue = war.badBoysFromAccqureProvince;
		}
		
		return badBoyValue;
	}

	/// <summary>
	/// Block members are replaced by their block leaders, so the effects land on the leaders. White
	/// peace only grants the curve-scaled score to both sides. Otherwise peace terms run with the
	/// proposer as winner, then surrender terms with the opponent as winner, and each side receives
	/// its accumulated bad-boy and score totals. The returned flag is the result of the last Affect
	/// call, or true if none ran.
	/// </summary>
	private bool ApplyPeacePorposition()
	{
		bool anySuccess = true;
		GlobalPlayer proposer = PlayerPeaceProposer.MemberOfBlock == null ? PlayerPeaceProposer : PlayerPeaceProposer.MemberOfBlock.Leader;
		GlobalPlayer oponent =  PlayerOponentProposer.MemberOfBlock == null ? PlayerOponentProposer : PlayerOponentProposer.MemberOfBlock.Leader;
		if(PeaceCategory == PeacePropoposeCategory.WhitePeace)
		{
			proposer.AddScorePoints(GetPlayerScoreAferWhitePeace(true));
            oponent.AddScorePoints(GetPlayerScoreAferWhitePeace(false));
		}
		else		
		{
			foreach (ProposeOfPeace peacePropoposition in peacePropositions)
			{
				// Each province term in the peace list removes the war's embargo before its effect
				// is applied.
				if(peacePropoposition.type == ProposeOfPeace.ProposeType.AccuireProvince|| peacePropoposition.type == ProposeOfPeace.ProposeType.ReleaseProvince){
					if(this.CurrWar != null){
						CurrWar.RemoveEmbargo();
					}
				}
				anySuccess = peacePropoposition.Affect(peacePropoposition.type, proposer, oponent, provinceToTake, provinceToLiberatePeace);
			}
			
			// Adds the three proposer bad-boy totals (terms, acquisition, liberation) and both
			// proposer score totals.
			proposer.BadBoy.ParameterValue = proposer.BadBoy.ParameterValue + BadBoyPointProposer + BadBoyProvincesAcquirePointProposer + BadBoyProvincesLiberationPointProposer;
			proposer.ScorePoints.ParameterValue = proposer.ScorePoints.ParameterValue + ScorePointsAddProposer + ScorePointsProvincesAddProposer;
			
			foreach (ProposeOfPeace surrenderPropoposition in surrenderPropositions)
			{
				anySuccess = surrenderPropoposition.Affect(surrenderPropoposition.type, oponent, proposer, this.provinceToGive, provinceToLiberateSurrender);
			}
			
			oponent.BadBoy.ParameterValue = oponent.BadBoy.ParameterValue + BadBoyPointOponent + BadBoyProvincesAcquirePointOponent + BadBoyProvincesLiberationPointOponent;
			oponent.ScorePoints.ParameterValue = oponent.ScorePoints.ParameterValue + this.ScorePointsAddOponent + this.ScorePointsProvincesAddOponent;		
		}
		return anySuccess;
	}

	#region Save/Load
	/// <summary>
	/// Reads the count and then one province id per index. Ids that no longer resolve are skipped,
	/// so the list can come back shorter than saved, in the same order.
	/// </summary>
	void LoadProvinceList(SerializationInfo info, List<PlayerProvince> list, string nrTag, string elmTag)
	{
		CountriesProvider countryProvider = GlobalManager.Instance.Countries;
		int nr = info.GetInt32(nrTag);
		for (int i = 0; i < nr; ++i)
		{
			PlayerProvince findProv = countryProvider.GetPlayerProvinceById(info.GetString(string.Format(elmTag, i.ToString())));
			if (findProv != null)
			{
				list.Add(findProv);
			}
		}
	}

	/// <summary>
	/// Terms are saved by type and looked up again through the war manager; types with no match are
	/// skipped.
	/// </summary>
	void LoadPropositionList(SerializationInfo info, List<ProposeOfPeace> list, string nrTag, string elmTag)
	{
		WarManager wm = GlobalManager.Instance.war;
		int nr = info.GetInt32(nrTag);
		for (int i = 0; i < nr; ++i)
		{
			ProposeOfPeace prop = wm.GetPropositionOfPeace((ProposeOfPeace.ProposeType)info.GetInt32(string.Format(elmTag, i.ToString())));
			if (prop != null)
			{
				list.Add(prop);
			}
		}
	}

	/// <summary>
	/// Mirrors the deserializing constructor key for key; a key written here and not read there, or
	/// the reverse, breaks loading.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue(CATEGORY, (int)peaceCategory);

		SavePropositionList(info, PeacePropositions, PEACE_PROPOSE_NR, PEACE_PROPOSE);
		SavePropositionList(info, SurrenderPropositions, SURRENDER_PROPOSE_NR, SURRENDER_PROPOSE);
		SaveProvinceList(info, ProvinceToTake, PROVINCE_TAKE_NR, PROVINCE_TAKE);
		SaveProvinceList(info, ProvinceToGive, PROVINCE_GIVE_NR, PROVINCE_GIVE);
		SaveProvinceList(info, ProvinceToLiberatePeace, PROVINCE_LIB_PEACE_NR, PROVINCE_LIB_PEACE);
		SaveProvinceList(info, ProvinceToLiberateSurrender, PROVINCE_LIB_SURRENDER_NR, PROVINCE_LIB_SURRENDER);
		
		info.AddValue(NEED_WAR_SCORE_TO_PEACE, neededWarScoreToPeace);
		info.AddValue(BAD_BOY_PROPOSER, badBoyPointProposer);
		info.AddValue(BAD_BOY_OPONENT, badBoyPointOponent);
		info.AddValue(BAD_BOY_PROVINCE_PROPOSER, badBoyProvincesAcquirePointProposer);
		info.AddValue(BAD_BOY_PROVINC_OPONENT, badBoyProvincesAcquirePointOponent);
		info.AddValue(BAD_BOY_PROVINCE_LIBERATE_PROPOSER, badBoyProvincesLiberationPointProposer);
		info.AddValue(BAD_BOY_PROVINC_LIBERATE_OPONENT, badBoyProvincesLiberationPointOponent);
		
		info.AddValue(PROV_TAKE_SCORE, provincesTakeScore);
		info.AddValue(PROV_GIVE_SCORE, provincesGiveScore);
		info.AddValue(LIB_TAKE_SCORE, provincesLiberateTakeScore);
		info.AddValue(LIB__GIVE_SCORE, provincesLiberateGiveScore);

		info.AddValue(DECISION_STATE, (int)decisionState);
		info.AddValue(WAS_ACCEPT, wasAcepted);
		info.AddValue(NEW_PROPOSE_BLOCKED, newProposeBlocked);

		info.AddValue(DAY_WHEN_BE_READY, dayWhenBeReadyToProposed);
		
		info.AddValue(SCORE_ADD_PROPOSER, scorePointsAddProposer);
		info.AddValue(SCORE_ADD_OPONENT, scorePointsAddOponent);
		info.AddValue(SCORE_ADD_PROVINCE_PROPOSER, scorePointsProvincesAddProposer);
		info.AddValue(SCORE_ADD_PROVINCE_OPONENT, scorePointsProvincesAddOponent);
		info.AddValue(ATTACKER_PROPOSE_PEACE, attackerProposePeace);
	}

	/// <summary>
	/// Example: two provinces write PROVINCE_TAKE_NR = 2, then PROVINCE_TAKE0 and PROVINCE_TAKE1
	/// holding their province ids.
	/// </summary>
	void SaveProvinceList(SerializationInfo info, List<PlayerProvince> list, string nrTag, string elmTag)
	{
		info.AddValue(nrTag, list.Count);
		for (int i = 0; i < list.Count; ++i)
		{
			info.AddValue(string.Format(elmTag, i.ToString()), list[i].Prov.id);
		}
	}

	/// <summary>
	/// Stores each term's type; the loader reads it back with GetInt32 and resolves it to a term.
	/// </summary>
	void SavePropositionList(SerializationInfo info, List<ProposeOfPeace> list, string nrTag, string elmTag)
	{
		info.AddValue(nrTag, list.Count);
		for (int i = 0; i < list.Count; ++i)
		{
			info.AddValue(string.Format(elmTag, i.ToString()), list[i].type);
		}
	}
	#endregion

	/// <summary>
	/// Stored in saves as these integers, so renumbering the members changes what existing saves
	/// load as.
	/// </summary>
	public enum PeacePropoposeCategory
	{
		WhitePeace = 0,
		ProposePeace = 1,
		ProposeSurrender = 2,
	}

	/// <summary>
	/// Also saved as integers. Editing is only allowed in Idle, and each decision returns the offer
	/// to Idle.
	/// </summary>
	public enum ProposeState
	{
		Idle = 0,
		WaitingForDecision = 1,
		DecisionTaken = 2,
	}
}
