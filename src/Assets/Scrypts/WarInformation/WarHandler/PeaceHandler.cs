/*
 * Keeps the list of timed peaces between pairs of players and a queue of pending peace
 * propositions, and is advanced once per Tick. Each tick counts every peace down by a day and
 * drops expired or broken ones, showing an end-of-peace hint. It also shows at most one queued
 * proposition when no other window is in the way. SetPeaceBetween creates or renews a peace,
 * GetPeaceBetween and GetPlayerPeace look peaces up, and the removal methods end them early.
 * Peaces are saved as player ids, durations and end days under indexed keys, and queued
 * propositions are saved as serialized objects.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class PeaceHandler : ITick, ISerializable {
	
	// --- Private fields ---
	
	private const string PEACE_NR = "PEACE_NR";
	/// <summary>
	/// Formatted with the entry position, so entry 3 is stored under PLAYER_A_ID3; the loading
	/// constructor must use the same formats.
	/// </summary>
	private const string PLAYER_A = "PLAYER_A_ID{0}";
	private const string PLAYER_B = "PLAYER_B_ID{0}";
	private const string DURATION = "DURATION{0}";
	private const string END_DAY = "END_DAY{0}";
	private const string PEACE_QUEUE_NR = "PEACE_QUEUE_NR";
	private const string PEACE_QUEUE = "PEACE_QUEUE_{0}";
	
	private List<Peace> peaceList = new List<Peace>();
	/// <summary>
	/// Scratch list used only inside Tick to prevent duplicate end-of-peace hints.
	/// </summary>
	private List<Peace> removedPeaceList = new List<Peace>();
	private Queue<PeaceNegotiation> peacePropositionQueue = new Queue<PeaceNegotiation>();

	////////////////////////////////////////////////////////////////

	public PeaceHandler() {}
	
	////////////////////////////////////////////////////////////////
	
	public PeaceHandler(SerializationInfo info, StreamingContext context) {
		CountriesProvider playerProvider = GlobalManager.Instance.Countries;
		int peaceCount = info.GetInt32(PEACE_NR);
		
		for (int i = 0; i < peaceCount; i++) {
			string idString = i.ToString();
			// Ids are resolved through the countries provider, so it must be ready before loading;
			// peaces whose players no longer resolve are dropped.
			GlobalPlayer playerA = playerProvider.GetPlayerFromId(info.GetInt32(string.Format(PLAYER_A, idString)));
			GlobalPlayer playerB = playerProvider.GetPlayerFromId(info.GetInt32(string.Format(PLAYER_B, idString)));
			
			int duration = info.GetInt32(string.Format(DURATION, idString));
			int endDay = info.GetInt32(string.Format(END_DAY, idString));
			
			if (playerA != null && playerB != null) {
				// The saved end day is passed in so it is not recalculated from the current time.
				Peace peace = new Peace(playerA, playerB, duration, endDay);
				
				peaceList.Add(peace);
			}
		}
		
		int peaceWishCount = info.GetInt32(PEACE_QUEUE_NR);
		for (int i = 0; i < peaceWishCount; i++) {
			// Dequeue order matches the saved order because the queue is written in its
			// enumeration order.
			PeaceNegotiation peaceNegotiation = (PeaceNegotiation)(info.GetValue(string.Format(PEACE_QUEUE, i.ToString()), typeof(PeaceNegotiation)));
			
			peacePropositionQueue.Enqueue(peaceNegotiation);
		}
	}

	////////////////////////////////////////////////////////////////

	private NotificationCenter GameNotifications {
		get {return GlobalManager.Instance.notificationCenter;}
	}

	////////////////////////////////////////////////////////////////	
	
	private CountriesProvider Countries {
		get {return GlobalManager.Instance.Countries;}
	}

	////////////////////////////////////////////////////////////////
	
	private UnityUiRoot UiRoot {
		get {return UnityUiRoot.Instance;}
	}

	////////////////////////////////////////////////////////////////

	public void Tick() {
		removedPeaceList.Clear();
		// Walks backwards so that RemoveAt does not shift entries not yet visited.
		for (int i = peaceList.Count-1; i >= 0; i--) {
			Peace currentPeace = peaceList[i];
			
			// A peace with a missing side is removed without a hint.
			if (currentPeace.Key == null || currentPeace.Value == null) {
				peaceList.RemoveAt(i);
				continue;
			}
			
			// DecreaseDay counts down first, so a peace with 1 day left expires on this tick.
			bool peaceExpired = currentPeace.DecreaseDay();
			if (peaceExpired) {
				GlobalPlayer leftSide = currentPeace.Key;
				GlobalPlayer rightSide = currentPeace.Value;
				// If a peace between the same players or their blocks already ended this tick,
				// this one ends silently, so a settlement between blocks produces only one hint.
				bool peaceInfoAlredyShown = leftSide != null && rightSide != null && PeaceInfoAlreadyShown(leftSide, rightSide, removedPeaceList); 
				if (!peaceInfoAlredyShown) {	

					removedPeaceList.Add(currentPeace);
					AddNewHint(currentPeace, GameNotifications.HintsLocalizationKeys.EndOfPeace);
				}
				
				peaceList.RemoveAt(i);
			}
		}
		
		removedPeaceList.Clear();
		if (peacePropositionQueue.Count > 0) {
			UiBaseWindow currentWindow = UiRoot.WindowsManager.CurrentVisibleWindow;
			// A proposition waits in the queue while any window other than the running theatre
			// window is open, and only one is shown per tick.
			if (currentWindow == null || currentWindow == UiRoot.RunningTheatreWindow) {	
				PeaceNegotiation peaceNegotiation = peacePropositionQueue.Dequeue();
				
				UiPeaceNegotiationWindow peaceNegotiationWindow = UiRoot.PeaceNegotiationWindow;
				// Human proposers get the negotiation window; AI proposals open the window meant
				// for AI-created offers.
				if (peaceNegotiation.PlayerPeaceProposer.IsHumanPlayer) {
					peaceNegotiationWindow.ShowPeaceNegotiationWindow(peaceNegotiation);
				} else {
					peaceNegotiationWindow.ShowPeacePropositionCretedByAIWindow(peaceNegotiation);	
				}
			}
		}
	}
	
	////////////////////////////////////////////////////////////////
	
	private bool PeaceInfoAlreadyShown(GlobalPlayer leftSide, GlobalPlayer rightSide, List<Peace> listToCheck) {
		// Matches any mix of the two players and their blocks, so a peace between members of the
		// same blocks counts for the whole block.
		Peace foundPeace = listToCheck.Find(p => (p.ContainsSide(leftSide) && p.ContainsSide(rightSide)) || (p.ContainsSide(leftSide.MemberOfBlock) && p.ContainsSide(rightSide.MemberOfBlock)) || (p.ContainsSide(leftSide) && p.ContainsSide(rightSide.MemberOfBlock)) || (p.ContainsSide(leftSide.MemberOfBlock) && p.ContainsSide(rightSide)));
		return foundPeace != null;
	}
	
	////////////////////////////////////////////////////////////////
	
	public void GetPlayerPeace(GlobalPlayer player, List<Peace> result) {
		// Clears the caller's list first, so the list can be reused between calls.
		result.Clear();
		for (int i = 0; i < peaceList.Count; i++) {
			Peace peace = peaceList[i];
			
			if (peace.ContainsSide(player)) {
				result.Add(peace);
			}
		}
	}

	////////////////////////////////////////////////////////////////

	public void PushPeaceProposition(PeaceNegotiation peaceNegotiation) {
		peacePropositionQueue.Enqueue(peaceNegotiation);
	}
	
	////////////////////////////////////////////////////////////////
	
	public void RemovePeaceBetween(GlobalPlayer leftSide, GlobalPlayer rightSide) {
		Peace removedPeace = GetPeaceBetween(leftSide, rightSide);
		if (removedPeace != null) {
			peaceList.Remove(removedPeace);
			// The duration is set to -1 so any code still holding this Peace sees it as expired.
			removedPeace.Duration = -1;
			removedPeace = null;
		}
	}
	
	////////////////////////////////////////////////////////////////
	
	public void RemovePeace(Peace peaceToRemove) {
		if (peaceToRemove != null) {
			peaceList.Remove(peaceToRemove);
		}
	}
	
	////////////////////////////////////////////////////////////////	
	
	public void SetPeaceBetween(GlobalPlayer leftSide, GlobalPlayer rightSide, bool showNotification = true) {
		// Uses the war settings' maxPeaceDuration as the length.
		SetPeaceBetween(leftSide, rightSide, GlobalManager.Instance.war.maxPeaceDuration, showNotification);
	}
	
	////////////////////////////////////////////////////////////////

	public void SetPeaceBetween(GlobalPlayer leftSide, GlobalPlayer rightSide, int daysDuration, bool showNotification) {
		// Players that are null or no longer exist get no peace and no hint.
		bool notExist = leftSide == null || leftSide.NoneExist || rightSide == null || rightSide.NoneExist; 
		if (notExist) {
			return;
		}
		
		Peace currentPeace = GetPeaceBetween(leftSide, rightSide);
		if (currentPeace != null) {
			// An existing peace between the pair is renewed with the new length instead of adding
			// a second entry; its EndDay keeps its first value.
			currentPeace.Duration = daysDuration;
		} else {
			currentPeace = new Peace(leftSide, rightSide, daysDuration);
			peaceList.Add(currentPeace);
		}

		if (showNotification) {
			AddNewHint(currentPeace, GameNotifications.HintsLocalizationKeys.NewPeace);
		}
	}
	
	////////////////////////////////////////////////////////////////
	
	public Peace GetPeaceBetween(GlobalPlayer leftSide, GlobalPlayer rightSide) {
		for (int i = 0; i < peaceList.Count; i++) {
			Peace existPeace = peaceList[i];
			
			bool opositeSides = CheckPeaceSides(leftSide, rightSide, existPeace);
			if (opositeSides) {
				return existPeace;
			}
		}
		
		return null;
	}

	////////////////////////////////////////////////////////////////

	private bool CheckPeaceSides(GlobalPlayer leftSide, GlobalPlayer rightSide, Peace peace) {
		bool twoSideIsExpected = true;
		bool peaceContainsLeftSide = peace.ContainsSide(leftSide);
		bool peaceContainsRightSide = peace.ContainsSide(rightSide);
		
		// Because == binds before &&, this is true only when the peace contains both players.
		return peaceContainsRightSide && peaceContainsLeftSide == twoSideIsExpected;
	}
	
	////////////////////////////////////////////////////////////////
	
	private void AddNewHint(Peace currentPeace, string messageKey) {
		GlobalPlayer leftSide = currentPeace.Key;
		GlobalPlayer rightSide = currentPeace.Value;
		Block blockLeft = leftSide.MemberOfBlock;
		Block blockRight = rightSide.MemberOfBlock;
		
		// Members of a block are named by their block, and other players by their country's
		// interialName.
		string newsLeftSide = blockLeft != null ? blockLeft.BlockName : leftSide.Country.interialName;
		string newsRightSide = blockRight != null ? blockRight.BlockName : rightSide.Country.interialName;
		
		bool mainPlayersLoaded = leftSide != null && rightSide != null;
		if (mainPlayersLoaded) {
			HintNotification hint = new HintNotification(messageKey, newsLeftSide, newsRightSide);
			GameNotifications.PushNotification(hint);
		}
	}
	
	////////////////////////////////////////////////////////////////
	
	public void LoadValues(PeaceHandler source) {
		// Takes the same Peace objects from source rather than copies; the proposition queue is
		// left as it is.
		peaceList.Clear();
		
		foreach (Peace peace in source.peaceList) {
			peaceList.Add(peace);
		}
	}

	////////////////////////////////////////////////////////////////
	
	public void GetObjectData(SerializationInfo info, StreamingContext context) {
		info.AddValue(PEACE_NR, peaceList.Count);
		for (int i = 0; i < peaceList.Count; i++) {
			Peace peace = peaceList[i];
			string idString = i.ToString();
			info.AddValue(string.Format(PLAYER_A, idString), peace.PlayerA.ID);
			info.AddValue(string.Format(PLAYER_B, idString), peace.PlayerB.ID);
			
			info.AddValue(string.Format(DURATION, idString), peace.Duration);
			info.AddValue(string.Format(END_DAY, idString), peace.EndDay);
		}
		
		// Queue entries are indexed in enumeration order, front first.
		int i1 = 0;
		info.AddValue(PEACE_QUEUE_NR, peacePropositionQueue.Count);
		foreach (PeaceNegotiation peaceMessage in peacePropositionQueue) {
			info.AddValue(string.Format(PEACE_QUEUE, i1.ToString()), peaceMessage);
			i1++;
		}
	}
	
	////////////////////////////////////////////////////////////////	
	
	public class Peace : Pair<GlobalPlayer, GlobalPlayer> {
		
		// --- Private fields ---
		
		private int duration;
		private int endDay;
		
		////////////////////////////////////////////////////////////////
		
		public Peace(GlobalPlayer leftSide, GlobalPlayer rightSide, int duration, int endDay = -1) : base(leftSide, rightSide) {
			this.duration = duration;
			// A negative endDay means none was given, so it is computed as the current time plus
			// duration; a time of 100 and a duration of 30 give 130.
			if (endDay < 0) {
				this.endDay = GlobalManager.Instance.timer.GetCurentTime() + duration;
			} else {
				this.endDay = endDay;
			}
		}

		////////////////////////////////////////////////////////////////
		
		public int Duration {
			get {return duration;}
			set {duration = value;}
		}
		
		////////////////////////////////////////////////////////////////

		public int EndDay {
			get {return endDay;}
		}

		////////////////////////////////////////////////////////////////

		public bool PeaceExpired {
			// Expiry is decided by Duration, not EndDay.
			get {return duration <= 0;}
		}
		
		////////////////////////////////////////////////////////////////	
		
		public GlobalPlayer PlayerA {
			get {return Key;}
		}

		////////////////////////////////////////////////////////////////
		
		public GlobalPlayer PlayerB {
			get {return Value;}
		}
		
		////////////////////////////////////////////////////////////////

		public bool ContainsSide(GlobalPlayer side) {
			return Key == side || Value == side;
		}
		
		////////////////////////////////////////////////////////////////
		
		public bool ContainsSide(Block block) {
			// A player with no block never matches through this overload.
			bool blockIsEmpty = block == null;
			if (blockIsEmpty) {
				return false;
			}
			
			return Key.MemberOfBlock == block || Value.MemberOfBlock == block;
		}
		
		////////////////////////////////////////////////////////////////

		public bool DecreaseDay() {
			// Called once per Tick, so duration counts whole ticks.
			duration--;
			return PeaceExpired;
		}
	}
}
