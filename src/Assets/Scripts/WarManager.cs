/*
 * Keeps the tunable war settings and the list of running wars, and coordinates war creation,
 * permission checks, costs, warmonger points and war endings. CreateWar reduces both sides to
 * their block leaders, fills the War with every block member, rejects a pairing that already
 * exists, registers the war with the players and then starts it and notifies. EndWar and
 * ClearAllWars detach wars from players before raising OnWarEnded. State is saved either through a
 * BinaryWriter or through WarManagerSaveState, and LoadValues relinks loaded wars to players.
 * Start registers the peace handler with the daily timer, and OnDestroy releases it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class WarManager : MonoBehaviour, iSaver
{
    public bool debugWarMode;
    [Space]
    public OperationImageSettings operationsImages;
    public int militaryBasicUnitNumber;
    public int militaryUnitNumberPerPopulation;
    public AnimationCurve WarExhaustionToUnhappy;
    [Space]
    public int badBoyMonthDecrease = 1;
    public int badBoyPointFromBeginingOfWar = 1;
    [Tooltip("x - target's warmonger, y - badBoyPointFromWarWithoutCasusBeli")]
    public AnimationCurve badBoyPointFromWarWithoutCasusBeli = new AnimationCurve();
    [Tooltip("days per distance unit")]
    public float armyTravelSpeed = 3;
    [Tooltip("cash per distance unit")]
    public float theatreStartMoneyCostPerDistance = 50;
    [Tooltip("AP per distance unit")]
    public float theatreStartApCostPerDistance = 3;
    public int maxUnitLimitFromPopulaiton = 300;
    public float unitMaintanceMoneyAttacker = 2;
    public float unitMaintanceMoneyDeffender = 0.5f;
    public float unitMaintanceBlockMember = 0.5f;
    public int chanceToRandomFight = 25;
    public int defaultUnitDamage = 5;

    public int changeProvinceMinDuration = 4;
    public int changeProvinceMaxDuration = 7;
    public float warEuxhautionUnitLoseMod = 1f;
    public float warEuxhautionDecreasedPerMonth = 1;
    public float warDefenderToPopulationGrow = -0.5f;

    public float operationFinalAttackState = 0.9f;
    public float operationFinalDefendState = 0.1f;
    public float scoreMultiplyForWhitePeace = 2;
    public float demilitarisationPercentLose = 0.1f;
    public int demilitarisationDuration = 14;
    public int badBoysFromAccqureProvince = 5;
    public int badBoyForAcquireProvinceNotInCore = 7;
    [SerializeField]
    private int forceAIWhitePeaceAfterTimeWithoutOffensiveOperations = 300;
    public int maxPeaceDuration = 30;
    public int badBoyForWarAfterPeace = 2;
    public int unitFightKillMaxRandomValue = 100;
    public string lackOfTransportUnits = "Transport unit required";
    public int lackOfTransportUnitsModifier = -1;
    public UnityEngine.Texture lackOfTransportUnitsIcon;
    [SerializeField]
    private ProvinceScorePrice provinceScorePricing;

    [SerializeField]
    private string lostWarKey = "YOU_LOSE_THEATRE";
    [SerializeField]
    private string wonWarKey = "YOU_WIN_THEATRE";
    [SerializeField]
    private string wonAgainstRebels = "YOU_WON_AGAINST_REBELS";
    [SerializeField]
    private string lostAgainstRebels = "YOU_LOSE_AGAINST_REBELS";
    [SerializeField]
    private string theatreScoreChange = "THEATRE_SCORE_CHANGE";
    [SerializeField]
    private string operationAgainstCountryKey = "OPERATION_AGAINST_COUNTRY_MESSAGE";
    [SerializeField]
    private string theatreAgainstCountryKey = "THEATRE_AGAINST_COUNTRY_MESSAGE";

    [SerializeField]
    private AnimationCurve unitRecruitmentTimeModifierToHDI = new AnimationCurve();
    public List<ProposeOfPeace> proposesOfPeace = new List<ProposeOfPeace>();

    [SerializeField]
    private AnimationCurve whitePeaceScoreToGdpProposer = new AnimationCurve();
    [SerializeField]
    private AnimationCurve whitePeaceScoreToGdpReceiver = new AnimationCurve();
    [SerializeField]
    private bool useArmyModifiersInAdvantageCalculation;
    [SerializeField]
    private List<int> scoreChangePopupIntervalsHumanAI = new List<int>();
    public int cooldownAfterHummanPeacePropose;
    public int cooldownAfterAIPeacePropose;
    [HideInInspector]
    public OperationAdvantage operationAdvantage = new OperationAdvantage();

    public event Action<War> OnNewWarStarted;
    public event Action<War> OnWarEnded;

    public GameData gameDataPrafab;
    /// <summary>
    /// Wars owned by this manager. CreateWar, AddRunningWar, LoadState and LoadValues append to it,
    /// and EndWar and ClearAllWars remove from it. CountriesIsInWar, IsSameWarExist and
    /// CheckIfTheatreInProvince scan it.
    /// </summary>
    private List<War> runningWars = new List<War>();
    [HideInInspector]
    public PeaceHandler peaceHandler = new PeaceHandler();
    public List<Operation> operations = new List<Operation>();
    /// <summary>
    /// The same loop type is used to register the peace handler in Start and to release it in
    /// OnDestroy, so the release targets the loop that was registered.
    /// </summary>
    private static TimerLoop.Type timerLoopType = TimerLoop.Type.DailyUpdate;
    [SerializeField]
    private string eventIdToShowAfterWin = string.Empty;
    [SerializeField]
    TheatreRiotSupportSettings riotSupportSettings = new TheatreRiotSupportSettings();
    /// <summary>
    /// Thresholds on a player's normalized military rank, checked in index order by
    /// GetPlayerMilitaryPartitionIndex. Their count is StarLevelsMax.
    /// </summary>
    [SerializeField]
    private float[] militaryStarLevels;
    /// <summary>
    /// Lazily cached by FinalOperationDefinition.
    /// </summary>
    private Operation finalOperationDefinition;
    /// <summary>
    /// Kept sorted from strongest to weakest army by UpdateTopMilitaryList.
    /// </summary>
    private List<GlobalPlayer> playersByMilitary = new List<GlobalPlayer>();
    /// <summary>
    /// Entries are appended at the end of a frame and Update takes the last one, so the most
    /// recently queued theatre is handled first.
    /// </summary>
    private LinkedList<TheatreOfWar> createTheatreWindowToShow = new LinkedList<TheatreOfWar>();

    public string TheatreScoreChange { get { return theatreScoreChange; } }
    public string OperationAgainstCountryKey { get { return operationAgainstCountryKey; } }
    public string TheatreAgainstCountryKey { get { return theatreAgainstCountryKey; } }
    public AnimationCurve UnitRecruitmentTimeModifierToHDI { get { return unitRecruitmentTimeModifierToHDI; } }
    public bool UseArmyModifiersInAdvantageCalculation { get { return useArmyModifiersInAdvantageCalculation; } }
    public ProvinceScorePrice ProvinceScorePricing { get { return provinceScorePricing; } }
    public AnimationCurve WhitePeaceScoreToGdpProposer { get { return whitePeaceScoreToGdpProposer; } }
    public AnimationCurve WhitePeaceScoreToGdpReceiver { get { return whitePeaceScoreToGdpReceiver; } }
    public List<int> ScoreChangePopupIntervalsHumanAI { get { return scoreChangePopupIntervalsHumanAI; } }
    public string EventIdToShowAfterWin { get { return eventIdToShowAfterWin; } }
    public TheatreRiotSupportSettings RiotSupportSettings { get { return riotSupportSettings; } }
    public List<GlobalPlayer> PlayersByMilitary
    {
        get { return playersByMilitary; }
        set { playersByMilitary = value; }
    }
    public string LostWarKey { get { return lostWarKey; } }
    public string WonWarKey { get { return wonWarKey; } }
    public string WonAgainstRebels { get { return wonAgainstRebels; } }
    public string LostAgainstRebels { get { return lostAgainstRebels; } }
    private NotificationCenter GameNotifications { get { return GlobalManager.Instance.notificationCenter; } }
    public int ForceAIWhitePeaceAfterTimeWithoutOffensiveOperations { get { return forceAIWhitePeaceAfterTimeWithoutOffensiveOperations; } }
    /// <summary>
    /// The lookup scans the operations list held by GlobalManager.Instance.war. The loop does not
    /// break, so the last operation flagged as final wins. If none is flagged the cache stays null
    /// and the list is scanned again on every access.
    /// </summary>
    public Operation FinalOperationDefinition
    {
        get
        {
            if (finalOperationDefinition == null)
            {
                List<Operation> operations = GlobalManager.Instance.war.operations;
                foreach (var operation in operations)
                {
                    if (operation.isFinalOffensiveOperation)
                    {
                        finalOperationDefinition = operation;
                    }
                }
            }

            return finalOperationDefinition;
        }
    }

    /// <summary>
    /// Evaluates the curve at the target's BadBoy value and rounds to the nearest integer. For
    /// example, a curve value of 3.6 gives 4 points. A null target gives 0.
    /// </summary>
    public int GetWarmongerPointsForAttackWithoutCasusBelli(GlobalPlayer target)
    {
        if (target == null)
            return 0;
        var modValue = badBoyPointFromWarWithoutCasusBeli.Evaluate(target.BadBoy.ParameterValue);
        int result = Mathf.RoundToInt(modValue);
        return result;
    }

    public int StarLevelsMax { get { return militaryStarLevels.Length; } }

    /// <summary>
    /// Replaces any inspector value with the OperationImageSettings component on the same
    /// GameObject. GetComponent returns null when there is no such component.
    /// </summary>
    private void Awake()
    {
        operationsImages = GetComponent<OperationImageSettings>();
    }

    /// <summary>
    /// Runs after Awake, so operationsImages is already assigned when the operations set up their
    /// images.
    /// </summary>
    private void Start()
    {
        GlobalManager.Instance.timer.AddObjectToUpdate(peaceHandler, timerLoopType);

        foreach (var propose in proposesOfPeace)
        {
            propose.LoadLocalization();
        }

        foreach (var operation in operations)
        {
            operation.LoadLocalization();
            operation.SetupImages(operationsImages);
        }

        operationAdvantage.Localize();
    }

    /// <summary>
    /// At most one queued theatre is handled per frame, and only when the create-theatre window is
    /// hidden and no popup is visible.
    /// </summary>
    private void Update()
    {
        if (createTheatreWindowToShow.Count > 0)
        {
            UnityUiRoot uiRoot = UnityUiRoot.Instance;
            if (!uiRoot.CreateTheatreWindow.IsWindowVisible && uiRoot.WindowsManager.CurrentVisiblePopup == null)
            {
                TheatreOfWar theatre = createTheatreWindowToShow.Last.Value;
                if (theatre.War.IsPlayerWar && theatre.TheatreState == TheatreOfWar.State.JustCreated)
                {
                    uiRoot.CreateTheatreWindow.Show(theatre);
                    GlobalManager.Instance.SoundManager.SwitchToWarGamplayMusic();
                }
                // The entry is removed whether or not it was shown. Non-player wars and theatres
                // already past JustCreated are dropped without a window.
                createTheatreWindowToShow.RemoveLast();
            }
        }
    }

    public void AddCerateTheatreWindowToShow(TheatreOfWar war)
    {
        // This check only sees entries already appended. The coroutine adds the entry later, at
        // the end of the frame.
        if (createTheatreWindowToShow.Contains(war))
            return;
        StartCoroutine(AddCreateTheatreWindowToShow(war));
    }

    private System.Collections.IEnumerator AddCreateTheatreWindowToShow(TheatreOfWar war)
    {
        // Waiting for the end of the frame means Update can show the window on the next frame at
        // the earliest.
        yield return new WaitForEndOfFrame();
        createTheatreWindowToShow.AddLast(war);
    }

    private void OnDestroy()
    {
        GlobalManager.Instance.timer.ReleaseObjectToUpdate(peaceHandler, timerLoopType);
    }

    public void StartNew()
    {

    }
	
	/// <summary>
	/// Format: the war count, then each war's own data. LoadState reads it back in the same order.
	/// </summary>
	public void SaveState(BinaryWriter bw)
    {
        bw.Write(runningWars.Count);
		foreach(War curWar in runningWars)
		{
			curWar.SaveState(bw);
		}
	}

	/// <summary>
	/// Loaded wars are appended to whatever runningWars already holds. Unlike LoadValues, this
	/// method does not add them to the players' RunningWars lists.
	/// </summary>
	public void LoadState(BinaryReader br)
    {
        int count = br.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            War war = new War();
            war.LoadState(br);
            runningWars.Add(war);
        }
	}

    public Operation GetOperation(string operationId)
    {
        // Returns the first operation whose name matches, or null if none does.
        return operations.Find((Operation opr) => { return opr.name == operationId; });
    }

	/// <summary>
	/// Returns null for a missing other or for a player paired with itself. Otherwise it returns
	/// the first running war whose own CountriesIsInWar check accepts the pair.
	/// </summary>
	public War CountriesIsInWar(GlobalPlayer player, GlobalPlayer other)
	{
        if(other == null || player == other)
            return null;
		for(int i = 0; i < runningWars.Count; i++)
		{
			if(runningWars[i].CountriesIsInWar(player, other))
			{
				return runningWars[i];
			}
		}
		return null;
	}

    /// <summary>
    /// For each war of the block leader, finds the leader's opponent and ends the first of the new
    /// member's wars that this opponent leads on either side. For example, if the block leader
    /// defends against B, any war of the new member led by B is ended. Each ended war is closed
    /// with WarEnd(false, false) and then removed through EndWar.
    /// </summary>
    public void ClearWarsWithSamePlayer(GlobalPlayer blockLeader, GlobalPlayer newMember)
    {
        List<War> leaderWars = blockLeader.RunningWars;
        List<War> newMemberWars = newMember.RunningWars;

        if (newMemberWars.Count == 0 || leaderWars.Count == 0)
            return;

        for (int j = 0; j < leaderWars.Count; j++)
        {
            War curWar = leaderWars[j];
            // If the block leader is not the attackers' leader, the attackers' leader is the
            // opponent. Otherwise the defenders' leader is.
            GlobalPlayer leaderOpponent = curWar.AttackersLider != blockLeader ? curWar.AttackersLider : curWar.DefendersLider;
            War matchWar = newMemberWars.Find((war) => { return (war.AttackersLider == leaderOpponent) || (war.DefendersLider == leaderOpponent); });
            if (matchWar != null)
            {
                matchWar.WarEnd(false, false);
                EndWar(matchWar);
            }
        }
    }

    public void CountryJointToBlock(GlobalPlayer gp)
    {
        for (int i = 0; i < runningWars.Count; i++)
        {
            runningWars[i].CountryJointToBlock(gp);
        }
    }

    public void CountryLeaveBlock(GlobalPlayer gp, GlobalPlayer lider)
    {
        for (int i = 0; i < runningWars.Count; i++)
        {
            runningWars[i].CountryLeaveBlock(gp, lider);
        }
    }

    /// <summary>
    /// The result depends only on whether other is affected by a casus belli resolution in
    /// ResolutionsManager.
    /// </summary>
    public bool CountryHaveUNResolution(GlobalPlayer player, GlobalPlayer other)
    {
        ResolutionsManager rm = GlobalManager.Instance.resolutionsManager;
        PoliticSystem ps = player.PoliticSystem;
        return rm.IsPlayerAffectByCasusBelliResolution(other);
    }

    /// <summary>
    /// True as soon as any province owned by other is in the core of player's country. An other
    /// with no provinces gives false.
    /// </summary>
    public bool CountryHaveCoreProvince(GlobalPlayer player, GlobalPlayer other)
    {
        foreach (PlayerProvince prov in other.Provinces)
        {
            if (player.Country.ProvinceInCountryCore(prov.Prov.id))
                return true;
        }
        return false;
    }

    /// <summary>
    /// When the player's political system requires a casus belli, a core-province claim is the only
    /// one accepted here. Otherwise the check always passes.
    /// </summary>
    public bool CountryHaveCasusBeli(GlobalPlayer player, GlobalPlayer other)
    {
        bool result = true;
        PoliticSystem ps = player.PoliticSystem;
        if (ps.warRequireCasusBelli)
        {
            result = CountryHaveCoreProvince(player, other) == true;
            return result;
        }
        return true;
    }

    /// <summary>
    /// Both values are floored before the comparison. For example, with a threshold of -20.3
    /// (floored to -21), a relation of -20.9 (also -21) allows war, but a relation of -19.5
    /// (floored to -20) does not. When negative relations are not required, the result is always
    /// true.
    /// </summary>
    public bool CountryHaveNegativeRelation(GlobalPlayer player, GlobalPlayer other)
    {
        GlobalManager gm = GlobalManager.Instance;
        PoliticSystem ps = player.PoliticSystem;
        float pureValue = Mathf.Floor(ps.warRqNegativeRelationVal);
        float playerRelationValue = Mathf.Floor(gm.relations.GetPlayerRelation(player, other));
        if (ps.warRequireNegativeRelations && pureValue >= playerRelationValue)
        {
            return true;
        }
        if (!ps.warRequireNegativeRelations)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The list is rebuilt only when clear is asked for or the global player count has changed.
    /// Otherwise the existing entries are just re-sorted.
    /// </summary>
    public void UpdateTopMilitaryList(bool clear = false)
    {
        if (clear || PlayersByMilitary.Count != GlobalManager.Instance.Countries.Gplayers.Count)
        {
            PlayersByMilitary.Clear();
        }
        if (PlayersByMilitary.Count == 0)
        {
            PlayersByMilitary.AddRange(GlobalManager.Instance.Countries.Gplayers);
        }
        PlayersByMilitary.Sort(ComparePlayersMilitary);
    }

    /// <summary>
    /// The player's index in the sorted list is divided by the list count and clamped to 0..1. The
    /// first threshold above that value gives StarLevelsMax minus its index. Example: thresholds
    /// [0.1, 0.3, 0.6] with 20 players and index 4 give 0.2, which first falls below 0.3 at i=1, so
    /// the result is 3-1=2. A player not in the list has index -1, which clamps to 0. A value above
    /// every threshold gives 1.
    /// </summary>
    public int GetPlayerMilitaryPartitionIndex(GlobalPlayer player)
    {
        int playerDominationIndex = -1;
        for (int i = 0; i < PlayersByMilitary.Count; i++)
        {
            if (PlayersByMilitary[i] == player)
            {
                playerDominationIndex = i;
                break;
            }
        }
        float normalizedDomination = Mathf.Clamp01((float)playerDominationIndex / (float)PlayersByMilitary.Count);
        for (int i = 0; i < militaryStarLevels.Length; i++)
        {
            if (normalizedDomination < militaryStarLevels[i])
            {
                return StarLevelsMax - i;
            }
        }
        return 1;
    }

    /// <summary>
    /// The arguments are compared in reverse order, so the sort puts higher ArmyPower first.
    /// </summary>
    private int ComparePlayersMilitary(GlobalPlayer currentPlayer, GlobalPlayer nextPlayer)
    {
        int currentArmyVal = currentPlayer.Army.ArmyPower.ParameterValue;
        return nextPlayer.Army.ArmyPower.ParameterValue.CompareTo(currentArmyVal);
    }

    /// <summary>
    /// A block member cannot declare on a fellow member, and only a block leader may declare at
    /// all. A UN resolution or a casus belli is enough on its own, but the relations requirement
    /// always applies. With ignoreCasusBelli set, relations alone decide.
    /// </summary>
    public bool CountryCanDeclarateWarToOther(GlobalPlayer player, GlobalPlayer other, bool ignoreCasusBelli = false)
    {
        if (player.MemberOfBlock != null && player.MemberOfBlock.IsPlayerInBlock(other)) return false;
        if (player.MemberOfBlock != null && player.MemberOfBlock.Leader != player) return false;
        bool resolutionAllowsWar, casusBelliAllowsWar;

        if (!ignoreCasusBelli)
        {
            resolutionAllowsWar = CountryHaveUNResolution(player, other);
            casusBelliAllowsWar = CountryHaveCasusBeli(player, other);
        }
        else
        {
            resolutionAllowsWar = true;
            casusBelliAllowsWar = true;
        }

        bool relationsAllowsWar = CountryHaveNegativeRelation(player, other);

        return (resolutionAllowsWar || casusBelliAllowsWar) && relationsAllowsWar;
    }

    public ProposeOfPeace GetPropositionOfPeace(ProposeOfPeace.ProposeType givenType)
    {
        // Returns the first proposal of the given type, or null.
        ProposeOfPeace result = proposesOfPeace.Find((ProposeOfPeace currentPropose) =>
        {
            return currentPropose.type == givenType;
        });

        return result;
    }

    /// <summary>
    /// The War built here is never added to runningWars. It only feeds the declaration window with
    /// the two sides.
    /// </summary>
    public void ShowDeclarateWarWindow(GlobalPlayer attackPlayer, GlobalPlayer defendPlayer)
    {
        War war = new War();
        war.AddAttacker(attackPlayer);
        war.AddDefender(defendPlayer);
        war.CheckSimpleWar();

        UnityUiRoot.Instance.DeclarateWarWindow.ShowDeclarateWarWindow(attackPlayer, defendPlayer, war);
    }

    /// <summary>
    /// Cost is the distance times the rate, rounded up. For example, 2.31 × 50 = 115.5 gives 116.
    /// </summary>
    public int GetWarCreateCostInMoney(War curWar)
    {
        return Mathf.CeilToInt(curWar.MinimalDistanceBetween * theatreStartMoneyCostPerDistance);
    }

    public int GetWarCreateCostInAP(War curWar)
    {
        // The AP cost is rounded up and capped at the global action point limit. For example, a
        // distance of 10 at 3 AP per unit gives 30, which a limit of 20 cuts to 20.
        int raw = Mathf.CeilToInt(curWar.MinimalDistanceBetween * theatreStartApCostPerDistance);
        return Mathf.Min(raw, GlobalManager.Instance.Data.others.actionPointsLimit);
    }

    public void NotifyTheatreCreated(War war)
    {
        if (OnNewWarStarted != null) OnNewWarStarted(war);
    }

    public bool CheckIfTheatreInProvince(GlobalPlayer player, PlayerProvince province)
    {
        // The player argument plays no part here. Any running war whose theatre operates in the
        // province counts.
        foreach (var item in runningWars) {
            if (item.Theatre != null && item.Theatre.OperatingProvince == province) return true;
        }
        return false;
    }

    public float GetWarExhaustionToUnhappyModifier(GlobalPlayer player)
    {
        // Negative curve values are clamped to 0, so they never reduce unhappiness.
        return Mathf.Max(0f, WarExhaustionToUnhappy.Evaluate(player.WarExhaustion.ParameterValue));
    }

    /// <summary>
    /// Called with block leaders. A leader in a block puts every block member on the chosen side,
    /// and a lone player adds only itself.
    /// </summary>
    private void PlayerAddPlayerWars(GlobalPlayer player, War war, bool asAttacker)
    {
        if (player.MemberOfBlock != null)
        {
            foreach (GlobalPlayer p in player.MemberOfBlock.PlayersInBlock)
            {
                if (asAttacker)
                {
                    war.AddAttacker(p);
                }
                else
                {
                    war.AddDefender(p);
                }
            }
        }
        else
        {
            if (asAttacker)
            {
                war.AddAttacker(player);
            }
            else
            {
                war.AddDefender(player);
            }
        }
    }

    /// <summary>
    /// Adds the war to each member's list unless it is already there. The asAttacker flag does not
    /// change the outcome.
    /// </summary>
    private void PlayerAddRunningWars(GlobalPlayer player, War war, bool asAttacker)
    {
        if (player.MemberOfBlock != null)
        {
            foreach (GlobalPlayer p in player.MemberOfBlock.PlayersInBlock)
            {
                if (!p.RunningWars.Contains(war))
                {
                    p.RunningWars.Add(war);
                }
            }
        }
        else
        {
            if (!player.RunningWars.Contains(war))
            {
				player.RunningWars.Add(war);
            }
		}
    }

    /// <summary>
    /// A peace between the two sets the base to badBoyForWarAfterPeace. A UN resolution or a core
    /// claim then adds the flat start points, and otherwise the curve-based points are added.
    /// Example: base 2 from a peace, no resolution, no core claim and a curve giving 4 make 6.
    /// </summary>
    public int GetWarmongerForStartWar(GlobalPlayer attacker, GlobalPlayer target)
    {
        int result = 0;

        PeaceHandler.Peace curPeace = peaceHandler.GetPeaceBetween(attacker, target);
        if (curPeace != null)
        {
            result = badBoyForWarAfterPeace;
        }

        if (CountryHaveUNResolution(attacker, target))
        {
            result += badBoyPointFromBeginingOfWar;
        }
        else
        {
            if (!CountryHaveCoreProvince(attacker, target))
            {
                result += GetWarmongerPointsForAttackWithoutCasusBelli(target);
            }
            else
            {
                result += badBoyPointFromBeginingOfWar;
            }
        }

        return result;
    }

    public War CreateWar(GlobalPlayer player, GlobalPlayer other, bool showWarIcon, bool isTerrorWar = false)
    {
        War war = new War();

        // Wars are always fought between block leaders, so a member's declaration brings in its
        // leader.
        GlobalPlayer attacker = player.MemberOfBlock != null ? player.MemberOfBlock.Leader : player;
        GlobalPlayer defender = other.MemberOfBlock != null ? other.MemberOfBlock.Leader : other;

        PlayerAddPlayerWars(attacker, war, true);
        PlayerAddPlayerWars(defender, war, false);

        // A rejected duplicate returns before any player is given a reference to the discarded
        // war.
        if (!IsSameWarExist(war))
            runningWars.Add(war);
        else
            return null;

        PlayerAddRunningWars(attacker, war, true);
        PlayerAddRunningWars(defender, war, false);

        // Travel possibilities are calculated only after both sides and the players' lists are
        // filled.
        war.CalculateTravelPossibilities();

        if (!attacker.IsTemporaryPlayer && !defender.IsTemporaryPlayer)
        {
            war.WarStart();
            // Computed before RemovePeace further down, so an existing peace still adds its
            // warmonger points.
            attacker.BadBoy.ParameterValue += GetWarmongerForStartWar(attacker, defender);
            LanguageManager Lm = LanguageManager.Instance;
            bool playerInvolved = attacker == GlobalManager.Instance.Player || defender == GlobalManager.Instance.Player;
            // Wars between two non-local players only queue a popup, whose focus action moves the
            // camera to the attacker's capital.
            if (!playerInvolved)
            {
                string title = Lm.GetValue("WAR");
                string text = string.Format("{0} {1} {2}", attacker.Country.interialName, Lm.GetValue("IN_WAR_WITH"), defender.Country.interialName);
                string focus = Lm.GetValue("FOCUS");
                UiWindowsManager.PopupDescription newDescription = new UiWindowsManager.PopupDescription(
                    title, 
                    text, 
                    null, 
                    delegate { ScrollToRunningWar(war); }, 
                    false,
                    true, 
                    null, 
                    UiPopupSetupManager.PopupType.warOwn, 
                    null, 
                    focus
                );
                if (GameNotifications != null) GameNotifications.PushNotification(new PopupNotification(newDescription, GameNotificationCategory.POPUPS));
            }
            else if (defender == GlobalManager.Instance.Player)
            {
                if (UnityUiRoot.Instance.PopupWindow != null)
                {
                    string title = Lm.GetValue("WAR");
                    string text = string.Format("{0} {1}", attacker.Country.interialName, Lm.GetValue("IS_AT_WAR_WITH_YOU"));
                    UnityUiRoot.Instance.PopupWindow.ShowOkPopup(delegate { AfterCloseWarPopup(war); }, title, text, UiPopupSetupManager.PopupType.warOwn);
                    GlobalManager.Instance.timer.Pause();
                }
                else
                {
                    AfterCloseWarPopup(war);
                }
            }
        }

        // Peace is cleared between every pairing of members of the two blocks, including when
        // either side is a temporary player.
        RemovePeace(attacker, defender);
        if (showWarIcon && GameNotifications != null)
        {
            GameNotifications.PushNotification(new HintNotification(GameNotifications.HintsLocalizationKeys.NewWar, attacker.Country.interialName, defender.Country.interialName));
        }

        // The achievement is checked only for a human attacker against a non-temporary defender.
        if(attacker.IsHumanPlayer && !defender.IsTemporaryPlayer)
        {
            if(AchievementsManager.Instance != null)
            {
                var manager = AchievementsManager.Instance;
                manager.CheckAchievement(manager.DeclareWarAchievement);
            }
        }
        return war;
    }
    
    /// <summary>
    /// Starts the theatre from the defender's side. A defenders' leader that is not human accepts
    /// it immediately.
    /// </summary>
    private void AfterCloseWarPopup(War war)
    {
        GlobalManager.Instance.timer.Pause();
        war.StartTheatre(TheatreOfWar.ConflictSide.Defender);
        if (!war.DefendersLider.IsHumanPlayer)
        {
            war.Theatre.TheatreAccept(true);
        }
    }

    private void ScrollToRunningWar(War war)
    {
        if (war != null
            && war.AttackersLider != null
            && war.AttackersLider.CapialProvince != null)
        {
            var camera = GlobalManager.Instance.camSelector;
            if (camera != null)
            {
                camera.SetTarget(war.AttackersLider.CapialProvince.Pos);
            }
        }
    }

    /// <summary>
    /// Leaders are matched in both orientations, so an A-versus-B war also blocks B versus A.
    /// </summary>
    private bool IsSameWarExist(War war)
    {
        foreach (var item in runningWars)
        {
            if (item.AttackersLider == war.AttackersLider && item.DefendersLider == war.DefendersLider)
                return true;
            if (item.AttackersLider == war.DefendersLider && item.DefendersLider == war.AttackersLider)
                return true;
        }
        return false;
    }

    private void AddWarIconForHuman(GlobalPlayer player, GlobalPlayer other, War war)
    {
    }

    private void RemovePeace(GlobalPlayer attacker, GlobalPlayer defender)
    {
        // Each leader's PlayersInBlock list is used, so peace is removed between every member of
        // one block and every member of the other.
        RemovePeaceBetweenLists(attacker.PlayersInBlock, defender.PlayersInBlock);
    }

    private void RemovePeaceBetweenLists(List<GlobalPlayer> attackers, List<GlobalPlayer> defenders)
    {
        foreach (GlobalPlayer attacker in attackers)
        {
            foreach (GlobalPlayer defender in defenders)
            {
                peaceHandler.RemovePeaceBetween(attacker, defender);
            }
        }
    }

    public void AddRunningWar(War war)
    {
        // No duplicate check is made, and the war is not added to any player's list.
        runningWars.Add(war);
    }

    /// <summary>
    /// Only running wars are handled. The running theatre window is hidden, and the proposal goes
    /// to the proposer's side. A proposer who leads neither side only gets the window hidden.
    /// </summary>
    public void TryEndWar(War war, GlobalPlayer negotiationProposer)
    {
        if (runningWars.Contains(war))
        {
            UnityUiRoot.Instance.RunningTheatreWindow.HideWindow();
            if (war.AttackersLider == negotiationProposer)
            {
                war.PeaceNegotiationAttacker.PeacePropose();
            }
            else if (war.DefendersLider == negotiationProposer)
            {
                war.PeaceNegotiationDefender.PeacePropose();
            }
        }
    }

    /// <summary>
    /// Wars that are not running are ignored, so this path raises OnWarEnded at most once per war.
    /// Players are detached before the event fires.
    /// </summary>
    public void EndWar(War war)
    {
        if (runningWars.Contains(war))
        {
            war.RemoveWarFromPlayers();
            runningWars.Remove(war);
            if (OnWarEnded != null) OnWarEnded(war);
        }
    }

    /// <summary>
    /// Stores the war count under WARS_COUNT and each war under WAR_0, WAR_1 and so on, plus the
    /// peace handler. The deserializing constructor reads back the same keys.
    /// </summary>
    [Serializable]
    public class WarManagerSaveState : System.Runtime.Serialization.ISerializable
    {
        private const string WARS_COUNT = "WARS_COUNT";
        private const string WAR = "WAR_{0}";
        private const string PEACE_HANDLER = "PEACE_HANDLER";

        public WarManagerSaveState()
        {
            RunningWars = new List<War>();
        }

        public WarManagerSaveState(System.Runtime.Serialization.SerializationInfo info,
                                   System.Runtime.Serialization.StreamingContext context)
        {
            RunningWars = new List<War>();

            int warCount = info.GetInt32(WARS_COUNT);
            for (int i = 0; i < warCount; i++)
            {
                War war = (War)info.GetValue(string.Format(WAR, i.ToString()), typeof(War));
                RunningWars.Add(war);
            }

            Peace = (PeaceHandler)info.GetValue(PEACE_HANDLER, typeof(PeaceHandler));
        }

        public List<War> RunningWars { get; set; }
        public PeaceHandler Peace { get; set; }

        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
                                  System.Runtime.Serialization.StreamingContext context)
        {
            // With no war list, nothing at all is written, including the peace handler.
            if (RunningWars == null)
                return;

            int warCount = RunningWars.Count;
            info.AddValue(WARS_COUNT, warCount);
            for (int i = 0; i < warCount; i++)
            {
                info.AddValue(string.Format(WAR, i.ToString()), RunningWars[i]);
            }

            info.AddValue(PEACE_HANDLER, Peace);
        }
    }

    /// <summary>
    /// Current wars are cleared first, which raises OnWarEnded for each of them. Each loaded war
    /// then gets its theatre back-reference set and its references reloaded. It is then registered
    /// with every block member of both leaders and added to runningWars. The peace state is loaded
    /// last.
    /// </summary>
    public void LoadValues(WarManagerSaveState source)
    {
        ClearAllWars();

        var loadedWars = source.RunningWars;
        for (int i = 0; i < loadedWars.Count; i++) 
        {
            var war = loadedWars[i];
            var theatre = war.Theatre;

            if (theatre != null)
            {
                theatre.War = war;
            }
            war.ReloadReferences();

            AddToRunningWars(war.AttackersLider, war);
            AddToRunningWars(war.DefendersLider, war);

            AddRunningWar(war);
        }

        peaceHandler.LoadValues(source.Peace);
    }

    /// <summary>
    /// Does nothing when there is no notification center, not even the OnNewWarStarted events. Wars
    /// without a theatre are skipped. A riot notification is added when either theatre side is a
    /// riot controlled by a human.
    /// </summary>
    public void NotifyWarsAfterLoad()
    {
        NotificationCenter notificationCenter = GlobalManager.Instance.notificationCenter;

        if (notificationCenter == null)
            return;

        foreach (var war in runningWars)
        {
            if (war == null || war.Theatre == null)
            {
                continue;
            }

            NotifyTheatreCreated(war);

            TheatreOfWar theatre = war.Theatre;
            if (theatre.LeftSidePlayer.IsRiotControlledByHuman || theatre.RightSidePlayer.IsRiotControlledByHuman)
            {
                if (theatre != null)
                    notificationCenter.Conditions.WarNotifications.AddSupportedRiotNotification(war);
            }
        }
    }

    /// <summary>
    /// Unlike PlayerAddRunningWars, this adds the war without a duplicate check. A null leader is
    /// skipped.
    /// </summary>
    private void AddToRunningWars(GlobalPlayer player, War war)
    {
        if (player == null)
        {
            return;
        }

        foreach (var p in player.PlayersInBlock)
        {
            p.RunningWars.Add(war);
        }
    }

    /// <summary>
    /// The war list is copied, so later changes to runningWars do not change the list held by the
    /// snapshot.
    /// </summary>
    public WarManagerSaveState GetManagerSaveState()
    {
        return new WarManagerSaveState()
        {
            RunningWars = new List<War>(runningWars),
            Peace = peaceHandler
        };
    }

    private void ClearAllWars()
    {
        // Iterating backwards keeps the remaining indices valid as wars are removed.
        for (int i = runningWars.Count - 1; i >= 0; --i)
        {
            var war = runningWars[i];
            war.RemoveWarFromPlayers();
            // For internal and terror wars, the defenders' leader's AI is removed and its
            // GameObject destroyed.
            if (war.IsInternalWar || war.IsTerrorWar)
            {
                var gm = GlobalManager.Instance;
                gm.AI.RemoveAI(war.DefendersLider.AIController);
                Destroy(war.DefendersLider.gameObject);
            }
            runningWars.Remove(war);

            if (OnWarEnded != null) OnWarEnded(war);
        }
    }
}
