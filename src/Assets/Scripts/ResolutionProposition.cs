using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A proposition of the U.N. resolution - <see cref="ResolutionDefinition"/>
/// It's a separate saving entity.
/// </summary>
public class ResolutionProposition : ResolutionDefinition, iSaver
{
	private GlobalPlayer resolutionProposer;

	private bool voteForCancel = false;

	private int votingTime = 0;

	[SerializeField]
	private int timeDuration = 0;

	private List<GlobalPlayer> supportersList = new List<GlobalPlayer>();

	private List<GlobalPlayer> definedTargetPlayers = new List<GlobalPlayer>();

	private List<GlobalPlayer> targetPlayers = new List<GlobalPlayer>();

	private List<AttackResolutionNotification> attackNotificationsList = new List<AttackResolutionNotification>();

	public ResolutionProposition()
	{
		TargetPlayersIdList = new List<int>();
		DefinedTargetPlayersIdList = new List<int>();
		SupportersIdsList = new List<int>();
		LobbyIdsAndValues = new List<Pair<int, float>>();
	}

	#region Properties

	/// <summary>
	/// This GlobalPlayer creates <see cref="ResolutionProposition"/> and votes for the resolution.
	/// </summary>
	public GlobalPlayer Proposer
	{
		get { return resolutionProposer; }
		set { resolutionProposer = value; }
	}

	public bool VoteForCancel
	{
		get
		{
			return voteForCancel;
		}
		set
		{
			voteForCancel = value;
		}
	}

	public GlobalPlayer CancelProposer
	{
		get;
		set;
	}

	/// <summary>
	/// Voting time left, in speed seconds.
	/// </summary>
	/// <value>The voting time.</value>
	public int VotingTime
	{
		get
		{
			return votingTime;
		}

		set
		{
			votingTime = value;
		}
	}

	/// <summary>
	/// Effects duration left, in speed seconds.
	/// </summary>
	/// <value>The effects duration.</value>
	public int TimeDuration
	{
		get { return timeDuration; }

		set { timeDuration = value; }
	}


	/// <summary>
	/// True if time of effect has run out.
	/// </summary>
	/// <value><c>true</c> if resolution expired; otherwise, <c>false</c>.</value>
	public bool ResolutionExpired
	{
		get
		{
			if (HasDuration == false)
			{
				//If the duration is infinite because the effects of the resolution will not disappear.
				return false;
			}

			return TimeDuration <= 0;
		}
	}

	public bool VotingInProgress
	{
		get { return votingTime > 0; }
	}

	public List<GlobalPlayer> SupportersList
	{
		get { return supportersList; }

		set { supportersList = value; }
	}

	public List<GlobalPlayer> DefinedTargetPlayers
	{
		get { return definedTargetPlayers; }

		set { definedTargetPlayers = value; }
	}

	public List<GlobalPlayer> TargetPlayers
	{
		get { return targetPlayers; }

		set { targetPlayers = value; }
	}

	private List<AttackResolutionNotification> AttackNotificationsList
	{
		get { return attackNotificationsList; }

		set { attackNotificationsList = value; }
	}

	#endregion

	#region Methods

	public bool MemberShouldAccept(GlobalPlayer unitedNationsMember)
	{
		bool answer = Rating.ShouldAccept(unitedNationsMember, this);
		return answer;
	}

	#region Lobbying

	/// <summary>
	/// Indicates if lobbying action is active.
	/// </summary>
	/// <value><c>true</c> if this instance is lobby available; otherwise, <c>false</c>.</value>
	public bool IsLobbyAvailable
	{
		get
		{
			return PlayersCountToLobby > 0 && !VoteForCancel && Proposer.IsHumanPlayer || (VoteForCancel && CancelProposer.IsHumanPlayer);
		}
	}

	/// <summary>
	/// Gets the number of remaining players to talk with.
	/// </summary>
	/// <value>The players count to lobby.</value>
	public int PlayersCountToLobby
	{
		get
		{
			return CurrentResolutionsManager.CurrentMembers.Count - SupportersList.Count;
		}
	}

	public int MoneyCostToLobby
	{
		get
		{
			return PlayersCountToLobby * CurrentResolutionsManager.LobbyCostPerPlayer;
		}
	}

	public int ApCostToLobby
	{
		get
		{
			return PlayersCountToLobby * CurrentResolutionsManager.LobbyApCostPerPlayer;
		}
	}

	public int LobbyCost
	{
		get; private set;
	}

	public int LobbyApCost
	{
		get; private set;
	}

	#endregion

	#region Data for saving

	public int ProposerID
	{
		get; set;
	}

	public bool IsCancelProposer
	{
		get; set;
	}

	public int CancelProposerID
	{
		get; set;
	}

	public List<int> TargetPlayersIdList
	{
		get; set;
	}

	public List<int> DefinedTargetPlayersIdList
	{
		get; set;
	}

	public List<int> SupportersIdsList
	{
		get; set;
	}

	public List<Pair<int, float>> LobbyIdsAndValues
	{
		get; set;
	}

	#endregion

	#endregion

	#region ResolutionRating implmentation


	/// <summary>
	///  Gets support and objection lists for the United Nations member.
	/// </summary>
	/// <param name="unitedNationsMember">United nations member.</param>
	public Pair<List<string>, List<string>> GetMessages(GlobalPlayer unitedNationsMember, out float sum)
	{
		return Rating.GetMessages(unitedNationsMember, this, out sum);
	}
	#endregion

	#region Methods

	/// <summary>
	/// Activates the resolution.
	/// </summary>
	public void ActivateResolution()
	{
		CalculateTarget();
		ActivateEffects();
		if (!VoteForCancel)
		{
			if (this.Proposer != null && this.Proposer.IsHumanPlayer)
			{
				if (AchievementsManager.Instance != null)
				{
					AchievementsManager currentAchievementsManager = AchievementsManager.Instance;
					currentAchievementsManager.CheckAchievement(currentAchievementsManager.SuccessfulResolution);
				}
			}
		}
	}

	/// <summary>
	/// Deactivates the resolution.
	/// </summary>
	public void DeactivateResolution()
	{
		DeactivateResolution(this.TargetPlayers, false, true);
	}

	/// <summary>
	/// Returns a positive voice status.
	/// </summary>
	/// <returns><c>true</c> if this proposition has enough support, <c>false</c> otherwise.</returns>
	public bool IsVotingIsPositive()
	{
		float currentSupport = CurrentResolutionsManager.GetSupportPercentage(this);
		return currentSupport >= this.RequiredSupport;
	}

	/// <summary>
	/// Activates the lobby effect and removes lobby cooldown.
	/// </summary>
	public void TryLobby()
	{

		if (!IsLobbyAvailable)
		{
			return;
		}

		int currentApCost = ApCostToLobby;
		GlobalPlayer currentPlayer = GlobalManager.Instance.Player;

		if (currentPlayer.ActionPoints.ParameterValue < currentApCost || CurrentResolutionsManager.CurrentLobbyCooldown > 0)
		{
			return;
		}

		//We are starting a new lobbyings..
		CurrentResolutionsManager.CurrentLobbyCooldown = CurrentResolutionsManager.LobbyCooldown;

		int currentMoneyCost = MoneyCostToLobby;
		currentPlayer.ActionPoints.ParameterValue -= currentApCost;
		currentPlayer.Economy.Money.ParameterValue -= currentMoneyCost;

		List<GlobalPlayer> currentMembers = CurrentResolutionsManager.CurrentMembers;
		for (int memberId = 0; memberId < currentMembers.Count; memberId++)
		{
			GlobalPlayer member = currentMembers[memberId];
			if (member == null || member == currentPlayer || SupportersList.Contains(member))
			{
				continue;
			}

			float randomValue = UnityEngine.Random.Range(0f, 1f);
			if (randomValue <= CurrentResolutionsManager.LobbySuccessProbability)
			{
				Rating.Lobby(member);
			}
		}

		UnityUiRoot.Instance.LobbingResultWindow.ShowResults(this);
	}

	/// <summary>
	/// Deactivates the resolution for the current target's list and removes its from the list of targets.
	/// </summary>
	/// <param name="customTargets">Deactivation target.</param>
	/// <param name="onlyForTargets">If set to <c>true</c> resolution will not be removed from <see cref="ResolutionsManager"/> list.
	/// Also duration parameter won't be changed.</param>
	/// <param name="setEffectAsInactive">Make this activator respond to any new target which meets the Conditions.</param>
	public void DeactivateResolution(List<GlobalPlayer> customTargets, bool onlyForTargets = false, bool setEffectAsInactive = false)
	{
		if (this.Effects != null)
		{
			bool hasAttackEffects = false;

			List<GlobalPlayer> playersToRemove = new List<GlobalPlayer>(customTargets);

			foreach (ResolutionEffect effect in this.Effects)
			{
				if (effect == null)
				{
					continue;
				}

				effect.Proposer = this.Proposer;
				effect.TargetPlayers = customTargets;
				effect.DeactivateEffect();

				if (setEffectAsInactive)
				{
					effect.AlreadyActive = false;
				}

				if (effect.CurrentEffectType == ResolutionEffect.EffectType.ATTACK_TARGET)
				{
					hasAttackEffects = true;
				}
			}

			if (hasAttackEffects)
			{
				RemoveNotifications(playersToRemove);
			}

			foreach (GlobalPlayer player in playersToRemove)
			{
				TargetPlayers.Remove(player);
			}
		}

		if (!onlyForTargets)
		{
			this.HasDuration = true;
			this.TimeDuration = -1;
		}
	}

	/// <summary>
	/// Add supporter for either a resolution or its cancellation.
	/// </summary>
	/// <param name="supporter">Supporter.</param>
	public void AddSupporter(GlobalPlayer supporter)
	{
		if (VotingInProgress)
		{
			if (!SupportersList.Contains(supporter))
			{
				SupportersList.Add(supporter);
			}
		}
	}

	/// <summary>
	/// Remove supporter for either a resolution or its cancelation process.
	/// </summary>
	/// <param name="player">Player.</param>
	/// <param name="forCancel">If set to <c>true</c> supporter will be removed from cancel process.</param>
	/// <param name="forceAlways">If set to <c>true</c> supporter will be removed from resolution or cancelling even he is propse.r</param>
	public void RemoveSupporter(GlobalPlayer player, bool forCancel, bool forceAlways = false)
	{
		if (forceAlways || !forCancel && player != Proposer || forCancel && player != CancelProposer)
		{
			SupportersList.Remove(player);
		}
	}

	public bool IsPlayerSupported(GlobalPlayer player)
	{
		for (int i = 0; i < SupportersList.Count; i++)
		{
			if (SupportersList[i] == player)
			{
				return true;
			}
		}

		return false;
	}

	public bool IsPlayerAsTarget(GlobalPlayer targetPlayer)
	{
		bool result = true;
		return this.TargetPlayers != null ? this.TargetPlayers.Contains(targetPlayer) == result : false;
	}

	/// <summary>
	/// Updates the target, by adding or removing it.
	/// </summary>
	/// <param name="targetToCheck">Targets to check.</param>
	public void UpdateTarget(GlobalPlayer targetToCheck)
	{
		if (targetToCheck == null || (!this.ProposerCanBeSelected && this.Proposer == targetToCheck))
		{
			return;
		}

		List<GlobalPlayer> targetsList = new List<GlobalPlayer>();
		targetsList.Add(targetToCheck);

		bool hasTarget = TargetPlayers.Contains(targetToCheck);
		bool allConditionsAreClean = true;

		foreach (ResolutionCondition condition in this.Conditions)
		{
			if (condition == null)
			{
				continue;
			}

			//Gets a clamped targets list to a certain condition.
			List<GlobalPlayer> targets = condition.GetPlayersWhoMeetConditions(targetsList);
			//Check if this target is rest in there.
			if (!targets.Contains(targetToCheck))
			{
				if (hasTarget)
				{
					DeactivateResolution(targetsList, true);
				}
				else
				{
					allConditionsAreClean = false;
				}
				break;
			}
		}

		//if condition is clean we are trying to set this target as active one.
		if (!hasTarget && allConditionsAreClean)
		{
			TargetPlayers.Add(targetToCheck);
			ActivateEffects(targetsList);
		}
	}

	public List<ResolutionEffect> GetResolutionEffects(ResolutionEffect.EffectType effectType)
	{
		List<ResolutionEffect> effectsList = new List<ResolutionEffect>();

		foreach (ResolutionEffect effect in this.Effects)
		{
			if (effect != null && effect.CurrentEffectType == effectType)
			{
				effectsList.Add(effect);
			}
		}

		return effectsList;
	}

	public void StartNew()
	{
	}

	#region Save and Load

	public void SaveState(BinaryWriter bw)
	{
		bw.Write(Proposer.ID);
		bw.Write(voteForCancel);
		bw.Write(votingTime);
		bw.Write(timeDuration);

		SavePlayerList(bw, supportersList);
		SavePlayerList(bw, definedTargetPlayers);
		SavePlayerList(bw, targetPlayers);
	}

	#region Attack mechanics

	/// <summary>
	/// Pushes attack notifications to the target players.
	/// </summary>
	/// <param name="targetsList">Targets list.</param>
	public void AddNotifications(List<GlobalPlayer> targetsList)
	{
		NotificationCenter nc = GlobalManager.Instance.notificationCenter;
		foreach (GlobalPlayer player in targetsList)
		{
			if (player != this.Proposer)
			{
				AttackResolutionNotification notification = new AttackResolutionNotification(player, this);
				nc.PushNotification(notification);
				AttackNotificationsList.Add(notification);
			}
		}
	}

	public void LoadState(BinaryReader br)
	{
	}

	#endregion

	private void RemoveNotifications(List<GlobalPlayer> targetsList)
	{
		foreach (GlobalPlayer player in targetsList)
		{
			int idx = AttackNotificationsList.FindIndex(obj => obj.TargetPlayer == player);
			if (idx >= 0)
			{
				AttackResolutionNotification item = AttackNotificationsList[idx];
				item.HasExpired = true;
				AttackNotificationsList.RemoveAt(idx);
			}
		}
	}

	private void SavePlayerList(BinaryWriter bw, List<GlobalPlayer> playersList)
	{
		bw.Write(playersList.Count);
		foreach (GlobalPlayer player in playersList)
		{
			bw.Write(player.ID);
		}
	}

	private void CalculateTarget()
	{
		if (this.Conditions != null)
		{
			//There are no condition so we are just copying a defined target list
			if (this.Conditions.Count == 0)
			{
				this.TargetPlayers = this.DefinedTargetPlayers;
			}
			else
			{
				this.TargetPlayers.Clear();

				foreach (ResolutionCondition condition in this.Conditions)
				{
					if (condition == null)
					{
						continue;
					}

					List<GlobalPlayer> targets = condition.GetTargetsList(this);
					MergeLists(targets, this.TargetPlayers);
				}
			}
		}
	}

	private void ActivateEffects(List<GlobalPlayer> targetsList)
	{
		if (this.Effects != null)
		{
			bool hasAttackEffects = false;

			foreach (ResolutionEffect effect in this.Effects)
			{
				if (effect == null)
				{
					continue;
				}

				effect.Proposer = this.Proposer;
				bool isStartFunding = effect is StartFundingEffect;
				if (!isStartFunding)
				{
					effect.ActivateEffect(targetsList);
				}
				effect.AlreadyActive = true;
				if (effect.CurrentEffectType == ResolutionEffect.EffectType.ATTACK_TARGET)
				{
					hasAttackEffects = true;
				}
			}

			if (hasAttackEffects)
			{
				AddNotifications(targetsList);
			}
		}
	}

	private void ActivateEffects()
	{
		if (this.Effects != null)
		{
			bool isHuman = this.Proposer.IsHumanPlayer;
			bool hasAttackEffects = false;

			foreach (ResolutionEffect effect in this.Effects)
			{
				if (effect == null)
				{
					continue;
				}

				effect.Proposer = this.Proposer;
				effect.TargetPlayers = this.TargetPlayers;
				effect.ActivateEffect();
				effect.AlreadyActive = true;
				if (effect.CurrentEffectType == ResolutionEffect.EffectType.ATTACK_TARGET)
				{
					hasAttackEffects = true;
				}
			}

			if (hasAttackEffects)
			{
				AddNotifications(this.TargetPlayers);
			}
		}
	}

	private void MergeLists(List<GlobalPlayer> source, List<GlobalPlayer> destination)
	{
		foreach (GlobalPlayer player in source)
		{
			if (!destination.Contains(player))
			{
				destination.Add(player);
			}
		}
	}
	#endregion

	#endregion
}

/// <summary> Implements rating for each United Nations member. </summary>
[Serializable]
public class ResolutionRating : ScriptableObject
{
	#region fields
	[Serializable]
	public class SystemRating : Pair<PoliticSystem.Type, float>
	{
		public SystemRating(PoliticSystem.Type system, float value)
		{
			this.Key = system;
			this.Value = value;
		}
	}

	public class LobbySupport
	{
		public LobbySupport(float value)
		{
			TotalValue = value;
			LastLobbyValue = 0f;
		}

		public LobbySupport(float value, float addValue)
		{
			TotalValue = value;
			LastLobbyValue = addValue;
		}

		public float TotalValue
		{
			get;
			set;
		}

		public float LastLobbyValue
		{
			get;
			set;
		}
	}

	/// <summary> List with voted systems and points for each. </summary>
	[SerializeField] public List<SystemRating> supportAsSystem;

	/// <summary> List with cancel systems and points for each. </summary>
	[SerializeField] public List<SystemRating> cancelAsSystem;

	/// <summary> List with supported systems and points for each. </summary>
	[SerializeField] public List<SystemRating> democracySupportForSystem;

	/// <summary> List with supported systems and points for each. </summary>
	[SerializeField] public List<SystemRating> authoritarianismSupportForSystem;

	/// <summary> List with supported systems and points for each. </summary>
	[SerializeField] public List<SystemRating> totalitarianismSupportForSystem;


	/// <summary> The show in editor. </summary>
	[SerializeField] private bool showInEditor;

	/// <summary> The check project. </summary>
	[SerializeField] private bool checkProject;

	/// <summary> Project ID. </summary>
	[SerializeField] public string projectId;

	/// <summary> Points for project. </summary>
	[SerializeField] public float pointsForProject;

	/// <summary> The relations with proposer. </summary>
	public AnimationCurve pointsForRelationsWithProposer;

	/// <summary> The relations with target. </summary>
	public AnimationCurve pointsForRelationsWithTarget;

	/// <summary> The target in our block. </summary>
	[SerializeField]
	private float targetInOurBlock = 5;

	/// <summary> This player as target. </summary>
	[SerializeField]
	private float thisPlayerAsTarget = 5;

	/// <summary> total lobby points for each player.</summary>
	private Dictionary<GlobalPlayer, LobbySupport> lobbyPoints = new Dictionary<GlobalPlayer, LobbySupport>();

	/// <summary> The pros. </summary>
	private List<string> pros = new List<string>();

	/// <summary> The cons. </summary>
	private List<string> cons = new List<string>();

	/// <summary> The empty system list. </summary>
	private List<SystemRating> emptySystemList = new List<SystemRating>();
	#endregion

	#region ctor
	public ResolutionRating()
	{
		InitializeSupportSystems();

		pointsForRelationsWithProposer = new AnimationCurve();
		pointsForRelationsWithTarget = new AnimationCurve();
	}
	#endregion

	#region properties
	public float TargetInOurBlock
	{
		get { return targetInOurBlock; }

		set { targetInOurBlock = value; }
	}

	public float ThisPlayerAsTarget
	{
		get { return thisPlayerAsTarget; }

		set { thisPlayerAsTarget = value; }
	}

	public Dictionary<GlobalPlayer, LobbySupport> LobbyPoints
	{
		get { return lobbyPoints; }

		set { lobbyPoints = value; }
	}

	public List<string> Pros
	{
		get { return pros; }

		protected set { pros = value; }
	}

	public List<string> Cons
	{
		get { return cons; }

		protected set { cons = value; }
	}

	public bool ShowInEditor
	{
		get
		{
			return showInEditor;
		}

		set
		{
			showInEditor = value;
		}
	}

	public bool CheckProject
	{
		get
		{
			return checkProject;
		}

		set
		{
			checkProject = value;
		}
	}

	public string ProjectId
	{
		get
		{
			return projectId;
		}

		set
		{
			projectId = value;
		}
	}

	public float PointsForProject
	{
		get
		{
			return pointsForProject;
		}

		set
		{
			pointsForProject = value;
		}
	}

	protected GlobalManager CurrentManager
	{
		get { return GlobalManager.Instance; }
	}

	protected ResolutionsManager CurrentResolutionsManager
	{
		get { return CurrentManager.resolutionsManager; }
	}

	protected UnitedNationsLocalization UNLocalization
	{
		get { return CurrentResolutionsManager.Localization; }
	}

	protected LanguageManager Localizer
	{
		get { return LanguageManager.Instance; }
	}
	#endregion

	#region methods
	public bool ShouldAccept(GlobalPlayer unitedNationsMember, ResolutionProposition currentProposition)
	{
		float votesSum = 0;

		Pros.Clear();
		Cons.Clear();

		bool askForCancel = currentProposition.VoteForCancel;
		GlobalPlayer proposer = askForCancel ? (currentProposition.CancelProposer) : (currentProposition.Proposer);

		if (!askForCancel)
		{
			votesSum += GetSystemPoints(unitedNationsMember, supportAsSystem);
		}
		else
		{
			votesSum += GetSystemPoints(unitedNationsMember, cancelAsSystem);
		}

		votesSum += GetSystemPoints(proposer, GetRatingForSystem(unitedNationsMember));
		votesSum += GetPointsForRelationsWithProposer(unitedNationsMember, currentProposition, proposer);
		votesSum += GetPointsForRelationsWithTarget(unitedNationsMember, currentProposition);
		votesSum += GetPointsForBlockMember(unitedNationsMember, currentProposition);
		votesSum += GetPointsForMeAsTarget(unitedNationsMember, currentProposition);
		votesSum += GetProjectPoints(unitedNationsMember);
		votesSum += GetLobbyPoints(unitedNationsMember);

		return votesSum >= CurrentResolutionsManager.PointsToAcceptProposition;
	}

	/// <summary>
	/// Lobby the specified by member.
	/// </summary>
	/// <param name="member">Member.</param>
	public void Lobby(GlobalPlayer member)
	{
		LobbySupport lobbySupport = null;
		if (lobbyPoints.TryGetValue(member, out lobbySupport))
		{
			lobbySupport.LastLobbyValue = CurrentResolutionsManager.LobbyAdditionalPoints;
			lobbySupport.TotalValue += lobbySupport.LastLobbyValue;
		}
		else
		{
			lobbyPoints.Add(member, new LobbySupport(CurrentResolutionsManager.LobbyAdditionalPoints, CurrentResolutionsManager.LobbyAdditionalPoints));
		}
	}

	/// <summary>
	///  Gets support and objection lists for the United Nations member.
	/// </summary>
	/// <returns> pair of objections of the support and the list.</returns>
	/// <param name="unitedNationsMember">  United nations member. </param>
	/// <param name="currentProposition">   The current proposition. </param>
	/// <param name="sum">                  Result value. </param>
	/// <returns> Pair of negative and positive values. </returns>
	public Pair<List<string>, List<string>> GetMessages(GlobalPlayer unitedNationsMember, ResolutionProposition currentProposition, out float sum)
	{
		Pros.Clear();
		Cons.Clear();

		bool askForCancel = currentProposition.VoteForCancel;

		float currentCount = 0;
		float voterValue = 0;
		float multiplyValue = askForCancel ? -1f : 1f;
		GlobalPlayer proposer = askForCancel ? (currentProposition.CancelProposer) : (currentProposition.Proposer);

		if (!askForCancel)
		{
			voterValue = GetSystemPoints(unitedNationsMember, supportAsSystem);
		}
		else
		{
			voterValue = GetSystemPoints(unitedNationsMember, cancelAsSystem);
		}

		ProsConsHandler(voterValue, UNLocalization.VoterSystemKey, askForCancel);
		currentCount += voterValue;

		voterValue = GetSystemPoints(proposer, GetRatingForSystem(unitedNationsMember));
		ProsConsHandler(voterValue, UNLocalization.TargetSystemKey, askForCancel);
		currentCount += voterValue;

		voterValue = GetPointsForRelationsWithProposer(unitedNationsMember, currentProposition, proposer);
		ProsConsHandler(voterValue, UNLocalization.RelationsWithProposerKey, askForCancel);
		currentCount += voterValue;

		voterValue = GetPointsForRelationsWithTarget(unitedNationsMember, currentProposition);
		ProsConsHandler(voterValue, UNLocalization.RelationsWithTargetKey, askForCancel);
		currentCount += voterValue;

		voterValue = GetPointsForBlockMember(unitedNationsMember, currentProposition);
		ProsConsHandler(voterValue, UNLocalization.MemberOfMyBlockKey, askForCancel);
		currentCount += voterValue;

		voterValue = GetPointsForMeAsTarget(unitedNationsMember, currentProposition);
		ProsConsHandler(voterValue, UNLocalization.IAmATargetKey, askForCancel);
		currentCount += voterValue;

		voterValue = GetLobbyPoints(unitedNationsMember);
		if (voterValue != 0)
		{
			ProsConsHandler(voterValue, UNLocalization.LobbyPoints, askForCancel);
			currentCount += voterValue;
		}

		if (this.CheckProject)
		{
			voterValue = GetProjectPoints(unitedNationsMember);
			ProsConsHandler(voterValue, GetProjectName(unitedNationsMember), askForCancel);
			currentCount += voterValue;
		}

		sum = currentCount;

		return new Pair<List<string>, List<string>>(Pros, Cons);
	}

	private string GetProjectName(GlobalPlayer player)
	{
		Project project = player.Programs.GetProject(this.ProjectId);
		if (project != null)
		{
			string message = LanguageManager.Instance.GetValue(UNLocalization.ActiveProjectKey);
			return string.Format(message, project.DisplayName);
		}
		else
		{
			return string.Format("project with if {0} not found", this.ProjectId);
		}
	}

	private float ProsConsHandler(float value, string text, bool invert)
	{
		float currentValue = value;

		string resultValue = string.Format("{0} : {1}%", Localizer.GetValue(text), currentValue.ToString("F0"));

		if (currentValue != 0)
		{
			Pros.Add(resultValue);
		}

		return value;
	}

	private float GetPointsForMeAsTarget(GlobalPlayer unitedNationsMember, ResolutionProposition currentProposition)
	{
		float currentValue = 0f;

		if (currentProposition.TargetSelectedByPlayer && currentProposition.DefinedTargetPlayers.Contains(unitedNationsMember))
		{
			currentValue = Mathf.Ceil(ThisPlayerAsTarget);
		}

		return currentValue;
	}

	private float GetPointsForBlockMember(GlobalPlayer unitedNationsMember, ResolutionProposition currentProposition)
	{
		float currentValue = 0f;

		Block unitedNationsMemberBlock = unitedNationsMember.MemberOfBlock;

		if (unitedNationsMemberBlock != null && IsResolutionSingleTarget(currentProposition))
		{
			if (unitedNationsMemberBlock.IsPlayerInBlock(currentProposition.DefinedTargetPlayers[0]))
			{
				currentValue = Mathf.Ceil(TargetInOurBlock);
			}
		}

		return currentValue;
	}

	private float GetPointsForRelationsWithTarget(GlobalPlayer unitedNationsMember, ResolutionProposition currentProposition)
	{
		float currentValue = 0f;

		if (IsResolutionSingleTarget(currentProposition))
		{
			GlobalPlayer targetPlayer = currentProposition.DefinedTargetPlayers[0];

			float currentRelation = CurrentManager.relations.GetPlayerRelation(unitedNationsMember, targetPlayer);
			currentValue = pointsForRelationsWithTarget.Evaluate(currentRelation);
			currentValue = Mathf.Ceil(currentValue);
		}

		return currentValue;
	}

	private bool IsResolutionSingleTarget(ResolutionProposition currentProposition)
	{
		//If the resolution has a limit to one target and is chosen by the proposer
		//We can speek about particular target and his affection to the united nations member.
		bool hasLimitToOne = currentProposition.TargetSelectedByPlayer && currentProposition.HasTargetLimit && currentProposition.TargetLimit == 1;
		bool hasOnlyOneTarget = currentProposition.DefinedTargetPlayers.Count == 1;
		return hasLimitToOne && hasOnlyOneTarget;
	}

	private float GetPointsForRelationsWithProposer(GlobalPlayer unitedNationsMember, ResolutionProposition currentProposition, GlobalPlayer proposer)
	{
		float relationWithProposer = CurrentManager.relations.GetPlayerRelation(unitedNationsMember, proposer);
		float relationPoints = pointsForRelationsWithProposer.Evaluate(relationWithProposer);
		relationPoints = Mathf.Ceil(relationPoints);

		return relationPoints;
	}

	private float GetSystemPoints(GlobalPlayer unitedNationsMember, List<SystemRating> sourceList)
	{
		float votesSum = 0;
		PoliticSystem.Type system = unitedNationsMember.PoliticSystem.type;

		foreach (SystemRating rating in sourceList)
		{
			if (rating.Key == system)
			{
				votesSum = rating.Value;
				break;
			}
		}

		votesSum = Mathf.Ceil(votesSum);
		return votesSum;
	}

	private List<SystemRating> GetRatingForSystem(GlobalPlayer player)
	{
		switch (player.PoliticSystem.type)
		{
			case PoliticSystem.Type.Democracy: return democracySupportForSystem;
			case PoliticSystem.Type.Autoritarism: return authoritarianismSupportForSystem;
			case PoliticSystem.Type.Totalitarim: return totalitarianismSupportForSystem;
		}

		return emptySystemList;
	}

	private float GetLobbyPoints(GlobalPlayer unitedNationsMember)
	{
		LobbySupport lobbySupport = null;
		lobbyPoints.TryGetValue(unitedNationsMember, out lobbySupport);

		if (lobbySupport != null)
		{
			return lobbySupport.TotalValue;
		}
		return 0;
	}

	private float GetProjectPoints(GlobalPlayer unitedNationsMember)
	{
		if (!this.CheckProject)
		{
			return 0f;
		}

		PlayerPrograms playerProgram = unitedNationsMember.Programs;
		Project project = playerProgram.GetProject(this.ProjectId);
		if (project != null)
		{
			bool hasActiveProject = playerProgram.IsProjectActive(this.ProjectId);
			if (hasActiveProject)
			{
				return Mathf.CeilToInt(this.PointsForProject);
			}

			return 0;
		}

		return 0;
	}

	private void InitializeSupportSystems()
	{
		if (supportAsSystem == null)
		{
			supportAsSystem = new List<SystemRating>();
		}

		if (cancelAsSystem == null)
		{
			cancelAsSystem = new List<SystemRating>();
		}

		if (democracySupportForSystem == null)
		{
			democracySupportForSystem = new List<SystemRating>();
		}

		if (authoritarianismSupportForSystem == null)
		{
			authoritarianismSupportForSystem = new List<SystemRating>();
		}

		if (totalitarianismSupportForSystem == null)
		{
			totalitarianismSupportForSystem = new List<SystemRating>();
		}

		InitializePoliticalSystems(supportAsSystem);
		InitializePoliticalSystems(cancelAsSystem);
		InitializePoliticalSystems(democracySupportForSystem);
		InitializePoliticalSystems(authoritarianismSupportForSystem);
		InitializePoliticalSystems(totalitarianismSupportForSystem);
	}

	private float GetPointsFromList(List<SystemRating> listToCheck, PoliticSystem.Type typeToSearch)
	{
		foreach (SystemRating rating in listToCheck)
		{
			if (rating.Key == typeToSearch)
			{
				return rating.Value;
			}
		}

		return 0f;
	}

	private void InitializePoliticalSystems(List<SystemRating> currentList)
	{
		var systemKeys = Enum.GetValues(typeof(PoliticSystem.Type));

		foreach (PoliticSystem.Type system in systemKeys)
		{
			if (!ListContainsSystem(currentList, system))
			{
				currentList.Add(new SystemRating(system, 0));
			}
		}
	}

	private bool ListContainsSystem(List<SystemRating> listToCheck, PoliticSystem.Type typeToSearch)
	{
		foreach (SystemRating rating in listToCheck)
		{
			if (rating.Key == typeToSearch)
			{
				return true;
			}
		}

		return false;
	}
	#endregion
}
