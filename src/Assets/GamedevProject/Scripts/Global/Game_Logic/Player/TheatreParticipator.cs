/*
 * Represents one side's part in a theatre of war: its player, conflict side, theatre army, current
 * operation, won operations and riot-support state, plus the choice of which operation to start.
 * BlockChanges ends both filling constructors; it rebuilds the per-player upkeep table and
 * replaces the stored player with its block leader. UpdateUnitsUnkeepCost fills that table and
 * GetUnkeepCostForPlayer reads it. GetBestOperationToStart ranks what GetAvailableOperations lets
 * through CanStart, using theatre progress, transport and the opponent's army, so Opponent and
 * CurrentTheatre must be set first. ISerializable methods save ids and state and rebuild the links
 * on load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;

[Serializable]
public class TheatreParticipator : ISerializable {

	/// <summary>
	/// Keys for the SerializationInfo entries written by GetObjectData and read back by the
	/// deserializing constructor; both sides must use the same strings or saved data stops loading.
	/// </summary>
	const string PLAYER_ID = "PLAYER_ID";
	const string PLAYER_IS_TEMPORARY = "PLAYER_IS_TEMPORARY";
	const string IS_RIOT_CONTORLLED_BY_HUMAN = "IS_RIOT_CONTORLLED_BY_HUMAN";
	const string CONFLICT_SIDE = "CONFLICT_SIDE";
    const string ARMY = "ARMY";
    const string OPERATIONS_COUNT = "OPERATIONS_COUNT";
    /// <summary>
    /// Format for the per-index keys of won operations, e.g. index 2 gives OPERATION_2.
    /// </summary>
    const string OPERATION = "OPERATION_{0}";
    const string IS_OPERATION_SET = "IS_OPERATION_SET";
    const string CURRENT_OPERATION = "CURRENT_OPERATION";
    const string SUPPORT_RIOT_COOLDOWN = "SUPPORT_RIOT_COOLDOWN";

    /// <summary>
    /// Runtime links are not serialized: the deserializing constructor rebuilds the player, army,
    /// current operation and won operations, while the theatre and opponent stay null there until
    /// set from outside.
    /// </summary>
    [NonSerialized]
    GlobalPlayer player = null;
    [NonSerialized]
    TheatreOfWar warTheatre = null;
    TheatreOfWar.ConflictSide conflictSide;
    [NonSerialized]
    TheatreParticipator opponent;
    [NonSerialized]
    TheatreArmy theatreArmy = null;
    [NonSerialized]
    List<Operation> operationsWon = new List<Operation>();
    [NonSerialized]
    OperationOfWar currentOperation = null;
    bool isRiotControlledByHuman = false;

    TheatreRiotSupport riotSupport = new TheatreRiotSupport();

    /// <summary>
    /// Upkeep per player of the block, rebuilt by BlockChanges and refilled by
    /// UpdateUnitsUnkeepCost; the FloatInClass wrapper lets values change while the dictionary is
    /// enumerated, which assigning to the entry itself would not allow.
    /// </summary>
    public Dictionary<GlobalPlayer, FloatInClass> unkeepCostForPlayers = new Dictionary<GlobalPlayer, FloatInClass>();

    /// <summary>
    /// Reused buffer returned by GetAvailableOperations; it is cleared on every call, so a caller
    /// holding the list sees it change.
    /// </summary>
    List<Operation> aviableOperations = new List<Operation>();

    public TheatreParticipator() {}

    /// <summary>
    /// Army is created with this participant as owner; BlockChanges at the end builds the upkeep
    /// table from this player's block and then swaps the stored player for its block leader.
    /// </summary>
    public TheatreParticipator(GlobalPlayer player, TheatreOfWar warTheatre) {
        this.player = player;
        this.warTheatre = warTheatre;
        IsTemporaryPlayer = player.IsTemporaryPlayer;
        theatreArmy = new TheatreArmy(this);
        LoadRiotSupportLocalization();
        BlockChanges();
    }

    /// <summary>
    /// Field initializers have already created the riot support and lists. The player is looked up
    /// by id in the temporary or the regular registry according to the saved flag.
    /// </summary>
    public TheatreParticipator(SerializationInfo info, StreamingContext context) {
		PlayerId = info.GetInt32 (PLAYER_ID);
		IsTemporaryPlayer = info.GetBoolean (PLAYER_IS_TEMPORARY);
        if (!IsTemporaryPlayer)
        {
			Player = GlobalManager.Instance.Countries.GetPlayerFromId (PlayerId);
		} else 
        {
			Player = GlobalManager.Instance.Countries.GetTemoraryPlayerFromId(PlayerId);
		}

		// Runs the property setter: CurrentOperation is still null so no retreat happens, and
		// CurrentTheatre is null so the notification and window steps are skipped.
		IsRiotControlledByHuman = info.GetBoolean(IS_RIOT_CONTORLLED_BY_HUMAN);
        if(IsRiotControlledByHuman) {
            // This entry exists only when the riot was human-controlled at save time, so it is
            // read only in that case.
            RiotSupport.CurrentCooldown = info.GetInt32(SUPPORT_RIOT_COOLDOWN);
            LoadRiotSupportLocalization();
        }
        ConflictSide = (TheatreOfWar.ConflictSide) info.GetValue(CONFLICT_SIDE, typeof(TheatreOfWar.ConflictSide));
        theatreArmy = (TheatreArmy) info.GetValue(ARMY, typeof(TheatreArmy));
        // The nested army is deserialized without its owner, so the back reference is restored
        // here; the same is done for the operation below.
        theatreArmy.ArmyOwner = this;
        bool isOperationSet = info.GetBoolean(IS_OPERATION_SET);
        if (isOperationSet) {
            CurrentOperation = (OperationOfWar) info.GetValue(CURRENT_OPERATION, typeof(OperationOfWar));
            CurrentOperation.OperationInitiator = this;
        } else {
            CurrentOperation = null;
        }

        // Won operations are stored by name and resolved through the war manager; names that no
        // longer resolve are dropped, so the list can come back shorter than OPERATIONS_COUNT.
        OperationsWon.Clear();
        int operationsCount = info.GetInt32(OPERATIONS_COUNT);
        WarManager warManager = GlobalManager.Instance.war;
        for (int i = 0; i < operationsCount; i++) {
            string operationId = info.GetString(string.Format(OPERATION, i.ToString()));
            Operation operation = warManager.GetOperation(operationId);
            if (operation != null) {
                OperationsWon.Add(operation);
            }
        }
        BlockChanges();
	}

	//
	// Properties
	//
	public GlobalPlayer Player {
		// For a non-human block member this returns the block leader instead of the stored player,
		// so serialized ids and riot-support unit delivery follow the leader.
		get {
			if (player == null) {
				return null;
			}
			// If we are not human and in block, we must refer to leader
			if (player.MemberOfBlock != null && !player.IsHumanPlayer) {
				return player.MemberOfBlock.Leader;
			}
			
			return player;
		}

		set {
			player = value;
		}
	}

	public TheatreOfWar CurrentTheatre {
		get {
			return warTheatre;
		}
		set {
			warTheatre = value;
		}
	}

    public List<Operation> OperationsWon {
        get {
            return operationsWon;
        }
    }

    public TheatreOfWar.ConflictSide ConflictSide {
        get {
            return conflictSide;
        }
        set {
            conflictSide = value;
        }
    }

	public TheatreParticipator Opponent {
		get {
			return opponent;
		}
		set {
			opponent = value;
		}
	}

    public TheatreArmy CurrentArmy {
		get {
			return theatreArmy;
		}
	}

	public OperationOfWar CurrentOperation {
		get {
			return currentOperation;
		}
		set {
			currentOperation = value;
		}
	}

	public bool IsRiotControlledByHuman {
		get {
			return isRiotControlledByHuman;
		}
		set {
			// If we have operation and we are switching ai -> human, stop operations
			if (CurrentOperation != null && value != isRiotControlledByHuman) {
				CurrentOperation.OperationRetreat(this, true);
				CurrentOperation = null;
			}
			
			isRiotControlledByHuman = value;
			if(isRiotControlledByHuman) {
                LoadRiotSupportLocalization();
                NotificationCenter notificationCenter = GlobalManager.Instance.notificationCenter;
                if (notificationCenter != null && CurrentTheatre != null) {
                    notificationCenter.Conditions.WarNotifications.AddSupportedRiotNotification(CurrentTheatre.War);
                }
				if(CurrentTheatre != null && UnityUiRoot.Instance.RunningTheatreWindow != null) {
					UnityUiRoot.Instance.RunningTheatreWindow.Show(CurrentTheatre);
				}
            }
		}
	}

    public TheatreRiotSupport RiotSupport {
        get {
            return riotSupport;
        }
    }

	public bool IsTemporaryPlayer
	{
		get;set;
	}

	public int PlayerId
	{
		get;set;
	}

	//
	// Public methods
	//
	public void GetObjectData (SerializationInfo info, StreamingContext context) {
		// Writes the leader-resolved player's id, or -1 with a non-temporary flag when there is no
		// player.
		info.AddValue (PLAYER_ID, Player != null ? Player.ID : -1);
		info.AddValue (PLAYER_IS_TEMPORARY, Player != null ? Player.IsTemporaryPlayer : false);

        info.AddValue(IS_RIOT_CONTORLLED_BY_HUMAN, IsRiotControlledByHuman);
        if(IsRiotControlledByHuman) {
            info.AddValue(SUPPORT_RIOT_COOLDOWN, RiotSupport.CurrentCooldown);
        }

        info.AddValue(CONFLICT_SIDE, ConflictSide);
        info.AddValue(ARMY, CurrentArmy);
        bool isOperationSet = (CurrentOperation != null);
        info.AddValue(IS_OPERATION_SET, isOperationSet);
        if (isOperationSet) {
            info.AddValue(CURRENT_OPERATION, CurrentOperation);
        }

        int operationsWonCount = OperationsWon.Count;
        info.AddValue(OPERATIONS_COUNT, operationsWonCount);
        for (int i = 0; i < operationsWonCount; i++) {
            // Only the operation name is stored; the constructor resolves it back through
            // WarManager.GetOperation.
            info.AddValue(string.Format(OPERATION, i.ToString()), OperationsWon[i].name);
        }
    }

    /// <summary>
    /// Acts only for a human-controlled riot. Costs are paid by the game's own player from
    /// GlobalManager while units go to this army's owner; the fail popup appears both for a refused
    /// attempt (cooldown, missing references, too few action points) and for a failed roll.
    /// </summary>
    public void SupportRiotArmy() {
		if(IsRiotControlledByHuman) {
            GlobalManager gm = GlobalManager.Instance;
            GlobalPlayer plr = gm.Player;
            WorldDataProvider worldData = gm.WorldData;

            bool isSupportSuccess = RiotSupport.SupportArmy(plr, CurrentArmy, worldData, true);

            // Localization loads at most once per TheatreRiotSupport, so later calls do nothing.
            RiotSupport.LoadLocalization(LanguageManager.Instance);

            string popupTitle;
            string popupText;

            if (isSupportSuccess) {
                popupTitle = RiotSupport.SuccessTitle;
                popupText = RiotSupport.SuccessText;
            } else {
                popupTitle = RiotSupport.FailTitle;
                popupText = RiotSupport.FailText;
            }
            UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, popupTitle, popupText, UiPopupSetupManager.PopupType.empty, true);
		}
    }

	public void AddUnitsToTheatre(MilitaryUnit unitDefinition, int amount) {
		theatreArmy.AddUnits(unitDefinition, amount, false);
	}

	public void RecallUnitFromTheatre(MilitaryUnit unitDefinition, int amount) {
		theatreArmy.RecallUnits(unitDefinition, amount);
	}

	public void RecallAllUnitFromTheatre() {
		theatreArmy.RecallAllUnits();
	}

	public void AddUnitsToOperation(OperationOfWar operation, TheatreOfWar.ConflictSide side) {
		theatreArmy.AddUnitToOperation(operation, side);
	}

	public void ReturnAllUnitsFromOperation(OperationOfWar operation) {
		theatreArmy.ReturnAllUnitsFromOperation(operation);
	}

	public void SetupStartUnits() {
		theatreArmy.AddStartUnits();
	}

	/// <summary>
	/// The upkeep table is built from the stored player's block before RecalculatePlayerReferences
	/// replaces that player with the leader; nothing happens when no player is set.
	/// </summary>
	public void BlockChanges() {
		if(player != null) {
			unkeepCostForPlayers.Clear();
			foreach(GlobalPlayer plr in player.PlayersInBlock) {
				unkeepCostForPlayers.Add(plr, new FloatInClass(0));
			}

			RecalculatePlayerReferences();
		}
	}

	/// <summary>
	/// For each block player, sums over army unit types: units that player put in, times the
	/// maintain price, times the attacker or defender multiplier, times the block-member multiplier
	/// if the player is in a block but not its leader. Example: 4 units at price 10 with attacker
	/// multiplier 1.5 give 60; a non-leader with member multiplier 0.5 pays 30.
	/// </summary>
	public void UpdateUnitsUnkeepCost() {
		WarManager war = GlobalManager.Instance.war;
		
		foreach(KeyValuePair<GlobalPlayer, FloatInClass> elem in unkeepCostForPlayers) {
			GlobalPlayer plr = elem.Key;
			float cost = 0;
			foreach(KeyValuePair<MilitaryUnit, TheatreUnits> element in CurrentArmy.ArmyUnits) {
				int unitsCount = 0;
				TheatreUnits.PlayerForces forces = null;
				// A player with no entry for this unit type adds 0 for it.
				element.Value.TakedForces.TryGetValue(plr, out forces);
				if (forces != null)
				{
					unitsCount = forces.unitTaked;
				}
				float maintainCost = unitsCount * element.Value.UnitDefinition.maintainPrice;

				if(ConflictSide == TheatreOfWar.ConflictSide.Attacker) {
					maintainCost *= war.unitMaintanceMoneyAttacker;
				}
				else {
					maintainCost *= war.unitMaintanceMoneyDeffender;
				}

				if(plr.MemberOfBlock != null && plr.MemberOfBlock.Leader != plr) {
					maintainCost *= war.unitMaintanceBlockMember;
				}

				cost += maintainCost;
			}
			elem.Value.value = cost;
		}
	}

	/// <summary>
	/// Players outside the upkeep table get 0.
	/// </summary>
	public float GetUnkeepCostForPlayer(GlobalPlayer player) {
		FloatInClass outParam = null;
		unkeepCostForPlayers.TryGetValue(player, out outParam);
		if(outParam != null) {
			return outParam.value;
		}
		return 0;
	}

	/// <summary>
	/// Filters the war's full operation list through CanStart, keeping its order.
	/// </summary>
	public List<Operation> GetAvailableOperations() {
		aviableOperations.Clear();
		List<Operation> allOperations = GlobalManager.Instance.war.operations;
		int count = allOperations.Count;
		for(int i = 0; i < count; ++i) {
			if(CanStart(allOperations[i])) {
				aviableOperations.Add(allOperations[i]);
			}
		}
		return aviableOperations;
	}

	/// <summary>
	/// With minimal advantage 0 the static fallback is taken only when the best non-static
	/// advantage is negative; if every available operation is static the result is null.
	/// </summary>
	public Operation GetBestOperationToStart() {
		float outAdvantage = 0.0f;
		return GetBestOperationToStart(0.0f, out outAdvantage, false);
	}

    //Trigger for final attack
    public Operation GetBestOperationToStart(float minimalAdvantage, out float advantage, bool withModifiers = false) {
		// The first available operation seeds the best; static operations are never compared but
		// kept as fallback, the first one found winning. AI advantages are scaled by
		// ProbabilityModifierForAI. Below minimalAdvantage the static candidate, possibly null, is
		// returned with float.MaxValue. Example: minimal 0.6 and best 0.4 give the static
		// operation; best 0.7 gives that operation with advantage 0.7. Opponent must be set
		// whenever any operation is available.
		advantage = 0.0f;
		List<Operation> availableOperations = GetAvailableOperations();
		int count = availableOperations.Count;
        Operation bestOperation = null;
        Operation staticOperationCandidate = null;
        if (count > 0) {
			OperationOfWar opponentOperation = Opponent.CurrentOperation;
			Operation opponentOperationDefinition = null;
			if(opponentOperation != null) {
				opponentOperationDefinition = opponentOperation.OperationDefinition;
			}

			bestOperation = availableOperations[0];
			float bestAdvantage = GetOperationAdvantage(bestOperation, opponentOperationDefinition, withModifiers);

			if(!Player.IsHumanPlayer) {
				bestAdvantage *= bestOperation.ProbabilityModifierForAI;
			}
            // A static first element is only a fallback, so the comparison restarts from null and
            // 0.
            if (bestOperation.isStaticOperation) {
                staticOperationCandidate = bestOperation;
                bestOperation = null;
                bestAdvantage = 0.0f;
            }

            for (int i = 1; i < count; ++i) {
				Operation operationToCheck = availableOperations[i];
                if (operationToCheck.isStaticOperation) {
                    if (staticOperationCandidate == null) {
                        staticOperationCandidate = operationToCheck;
                    }
                } else {
                    float operationAdvantage = GetOperationAdvantage(operationToCheck, opponentOperationDefinition, withModifiers);
					
					if(!Player.IsHumanPlayer) {
						operationAdvantage *= operationToCheck.ProbabilityModifierForAI;
					}
					if (operationAdvantage > bestAdvantage) {
						bestOperation = operationToCheck;
						bestAdvantage = operationAdvantage;
					}
				}
			}

			if(bestAdvantage < minimalAdvantage) {
                bestOperation = staticOperationCandidate;
                advantage = float.MaxValue; // Force start static operation, due to we decide to fight
            } else {
                advantage = bestAdvantage;
            }
		}

		return bestOperation;
	}

    /// <summary>
    /// Turns the forces ratio between this side and Opponent for the operation into its advantage
    /// percentage.
    /// </summary>
    public float GetOperationAdvantage(Operation operationToCheck, Operation staticOperation, bool withModifiers = false) {
        Pair<int, int> ratio = operationToCheck.CalculateForcesRatio(this, Opponent, withModifiers);
        return operationToCheck.GetAdvantagePercentage(ratio);
    }

	/// <summary>
	/// Only riot players copy the war's riot-support settings and load the popup texts; for others
	/// the riot support keeps its field defaults.
	/// </summary>
	public void LoadRiotSupportLocalization() {
        if(player != null && player.IsRiotPlayer) {
            RiotSupport.CopyValuesFrom(GlobalManager.Instance.war.RiotSupportSettings);
            RiotSupport.LoadLocalization(LanguageManager.Instance);
        }
	}

	/// <summary>
	/// When the player belongs to a block, the stored player becomes the block leader, so later
	/// reads of the field see the leader.
	/// </summary>
	void RecalculatePlayerReferences() {
		if(player == null || player.MemberOfBlock == null) {
			return;
		}

		GlobalPlayer blockLeader = player.MemberOfBlock.Leader;
		if(player != blockLeader) {
			player = blockLeader;
		}
	}

	//
	// Private methods
	//
	private bool CanStart(Operation operationToStart) {
		// See start of operation comment for additional info
		bool canStart = false;
		// Negative progress counts as a major defeat; progress at or above the war's final-attack
		// state limits choices to final offensive and static operations.
		int operationProgress = CurrentTheatre.GetProgressForParticipator(this);
		bool isMajorDefeat = operationProgress < 0;
		bool isFinalAttack = CurrentTheatre.GetProgressForParticipator(this) >= (int)GlobalManager.Instance.war.operationFinalAttackState;
		// If transport units are required and aren't available. Except major defeat case.
		bool canTransport = !CurrentArmy.IsTransportUnitRequired || CurrentArmy.TransportUnitsAvailable() || isMajorDefeat;

		// Static operations can be started in every state.
		if(operationToStart.isStaticOperation) {
			canStart = true;
		}
		else if(!isFinalAttack) {
			// Unit and transport destruction return at once, skipping the won-operation check;
			// unit destruction also needs the opponent to still hold units of the targeted id.
			if(operationToStart.isUnitDestructionOperation) {
				TheatreUnits targetUnits = Opponent.CurrentArmy.GetUnits(operationToStart.unitIdToDestroy);
				if(targetUnits == null) {
					return false;
				}

				return canTransport && targetUnits.UnitsAmount > 0;
			}
			else if(operationToStart.isTransportdestructionOperation) {
				return canTransport && Opponent.CurrentArmy.TransportUnitsAvailable();
			}
			else if(!operationToStart.isFinalOffensiveOperation) {
				if(isMajorDefeat) {
					// If we don't have any forces and opponent has won this operation
					canStart = Opponent.OperationsWon.Contains(operationToStart);
				} else {

					// Default operation
					// We can start operation if we have forces to spare and we haven't won it
					canStart = canTransport && !OperationsWon.Contains(operationToStart);
				}
			}
		}
		else if(operationToStart.isFinalOffensiveOperation && canTransport) {
			canStart = true;
		}

		return canStart;
	}

	/// <summary>
	/// Mutable float holder so upkeep entries can be updated in place during dictionary
	/// enumeration.
	/// </summary>
	public class FloatInClass
	{
		public FloatInClass(float startVal)
		{
			value = startVal;
		}
		public float value = 0.0f;
	}
}
