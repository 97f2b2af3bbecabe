/*
 * Keeps the member list panel of the human player's stock exchange in step with the exchange's
 * members and free slots. UpdatePanel, or the OnMembersListChanged callback registered in
 * OnEnable, runs UpdateMembers. UpdateMembers first destroys the views whose member left and
 * reloads the rest, then creates views for new members, then adds or removes empty-slot views, and
 * finally sorts the member views and sets their sibling order. Member views and empty-slot views
 * share listPanel as their parent. Empty-slot views are also tracked per StockExchangeMemberSlot
 * in a dictionary created in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiStockExchangeMembersView : MonoBehaviour, PlayerStockExchange.IMembersListChanged {
    
    [SerializeField]
    UiStockExchangeMemberSlotView memberPrefab;
    
    [SerializeField]
    UiStockExchangeEmptySlotView emptySlotPrefab;

    [SerializeField]
    GameObject listPanel;

    [SerializeField]
    UiStockExchangeWindow mainWindow;
    
    GlobalManager gManager;
    
    /// <summary>
    /// Member views; SortMembers reorders them so that list index equals sibling index.
    /// </summary>
    List<UiStockExchangeMemberSlotView> memberViewsList = new List<UiStockExchangeMemberSlotView>();
    
    List<UiStockExchangeEmptySlotView> emptySlotsList = new List<UiStockExchangeEmptySlotView>();

    public UiStockExchangeMemberSlotView MemberPrefab { get { return memberPrefab; } }

    GameObject ListPanel { get { return listPanel; } }
    
    List<UiStockExchangeMemberSlotView> MemberViewsList { get { return memberViewsList; } set { memberViewsList = value; } }
    
    List<UiStockExchangeEmptySlotView> EmptySlotsList { get { return emptySlotsList; } set { emptySlotsList = value; } }

    /// <summary>
    /// Maps each free slot to its view so AddMissingSlots never creates a second view for the same
    /// slot. It must exist before the first update, so Awake creates it.
    /// </summary>
    Dictionary<StockExchangeMemberSlot, UiStockExchangeEmptySlotView> EmptySlotsDictionary { get; set; }

    UiStockExchangeWindow MainWindow { get { return mainWindow; } }

    /// <summary>
    /// Caches GlobalManager on first use; the result is null while no player exists.
    /// </summary>
    GlobalPlayer HumanPlayer { get { if (gManager == null) { gManager = GlobalManager.Instance; } return gManager.Player; } }
    
    public void UpdatePanel()
    {
        if(HumanPlayer == null)
        {
            return;
        }

        PlayerStockExchange stockExchange = HumanPlayer.Economy.StockExchange;
        bool IsStockExchangeOpen = stockExchange.IsStockExchangeOpen;
        // The whole panel hides while the exchange is closed, and members are updated only while
        // it is open.
        gameObject.SetActive(IsStockExchangeOpen);
        
        if (IsStockExchangeOpen)
        {
            UpdateMembers(stockExchange);
        }
    }
    
    public void OnMembersListChanged(PlayerStockExchange stockExchange)
    {
        UpdateMembers(stockExchange);
    }
    
    public void AddNewPlayerContextView()
    {
        MainWindow.HideWindow();
        UnityUiRoot.Instance.StockExchangeSelectCountry.ShowSelectionMode(HumanPlayer.Economy.StockExchange, MainWindow);
    }
    
    void UpdateMembers(PlayerStockExchange stockExchange)
    {		
        // Order matters: stale views are dropped before new members are matched, and sorting runs
        // last so newly created views are placed too.
        List<StockExchangeMember> membersList = stockExchange.Members;
        UpdateAndClearMembers(membersList);
        FillMissingMembers(membersList);
        UpdateEmptySlots(stockExchange);
        SortMembers();
    }

    void UpdateEmptySlots(PlayerStockExchange stockExchange)
    {
        // Free slots are capacity minus members, e.g. 5 slots with 3 members gives 2. If 4 empty
        // views exist, RemoveSlots then drops 2 of them.
        int availableSlots = stockExchange.MemberSlotsAmount - stockExchange.Members.Count;
        int emptySlotsCount = EmptySlotsList.Count;
        if (emptySlotsCount > availableSlots) {
            RemoveSlots(availableSlots);
        } else if (emptySlotsCount < availableSlots) {
            AddMissingSlots(stockExchange);
        }
        
        if(availableSlots > 0)
        {
            foreach (var emptySlot in EmptySlotsList)
            {
                emptySlot.UpdateView(stockExchange);
            }
        }
    }
    
    void AddMissingSlots(PlayerStockExchange stockExchange)
    {
        // Creates a view for each memberless slot not yet in the dictionary; slots that already
        // have a view are left alone.
        List<StockExchangeMemberSlot> stockSlot = stockExchange.StockSlots;
        for (int i = 0; i < stockSlot.Count; i++)
        {
            StockExchangeMemberSlot item = stockSlot[i];
            if (item.CurrentMember != null) {
                continue;
            }
            
            UiStockExchangeEmptySlotView slot;
            EmptySlotsDictionary.TryGetValue(item, out slot);
            if (slot == null) {
                slot = GameObject.Instantiate<UiStockExchangeEmptySlotView>(emptySlotPrefab);
                slot.transform.SetParent(listPanel.transform);
                slot.transform.localScale = Vector3.one;
                EmptySlotsList.Add(slot);
                EmptySlotsDictionary.Add(item, slot);
                slot.CurrentView = this;
                slot.StockSlot = item;
            }
        }
    }

    void RemoveSlots(int availableSlots)
    {
        int emptySlotsCount = EmptySlotsList.Count;
        // Number of surplus empty views, removed from the end. A null entry is skipped but still
        // counts toward the surplus.
        int withoutLockedCount = emptySlotsCount - availableSlots;

        for (int i = EmptySlotsList.Count - 1; i >= 0 && withoutLockedCount > 0; withoutLockedCount--, i--) {
            UiStockExchangeEmptySlotView emptySlot = EmptySlotsList[i];
            if (emptySlot != null) {
                EmptySlotsDictionary.Remove(emptySlot.StockSlot);
                EmptySlotsList.Remove(emptySlot);
                GameObject.Destroy(emptySlot.gameObject);
            }
        }
    }
        
    void SortMembers()
    {
        // Setting sibling indices from 0 upward moves member views to the top, leaving the
        // empty-slot views after them.
        MemberViewsList.Sort(CompareMemberViews);
        for (int i = 0; i < MemberViewsList.Count; i++)
        {
            UiStockExchangeMemberSlotView member = MemberViewsList[i];
            if (!member.gameObject.activeSelf) {
                member.gameObject.SetActive(true);
            }
            member.transform.SetSiblingIndex(i);
        }
    }

    void FillMissingMembers(List<StockExchangeMember> membersList)
    {
        // Matches members to views by reference. A new view gets CurrentMember assigned, which
        // loads it immediately; its position is fixed later by SortMembers.
        for (int i = membersList.Count - 1; i >= 0; i--)
        {
            StockExchangeMember currentMember = membersList[i];
            UiStockExchangeMemberSlotView memberView = MemberViewsList.Find(view => view.CurrentMember != null && view.CurrentMember == currentMember);
            if (memberView == null) {
                memberView = GameObject.Instantiate<UiStockExchangeMemberSlotView>(MemberPrefab);
                memberView.transform.SetParent(listPanel.transform);
                memberView.transform.localScale = Vector3.one;
                
                if (memberView != null) {
                    memberView.CurrentMember = currentMember;
                    
                    MemberViewsList.Add(memberView);
                }
            }
        }
    }

    void UpdateAndClearMembers(List<StockExchangeMember> membersList)
    {
        // Walks backward so RemoveAt keeps the unvisited indices valid. Surviving views are
        // reloaded with fresh data.
        for (int i = MemberViewsList.Count - 1; i >= 0; i--)
        {
            UiStockExchangeMemberSlotView memberView = memberViewsList[i];
            StockExchangeMember currentMember = memberView.CurrentMember;
            if (currentMember == null || !membersList.Contains(currentMember)) {
                if (memberView != null) {
                    GameObject.Destroy(memberView.gameObject);
                }
                
                MemberViewsList.RemoveAt(i);
            } else {
                memberView.LoadMember();
            }
        }
    }
    
    int CompareMemberViews(UiStockExchangeMemberSlotView currentView, UiStockExchangeMemberSlotView nextView)
    {
        StockExchangeMember currentMember = currentView.CurrentMember;
        StockExchangeMember nextMember = nextView.CurrentMember;
        // Arguments are swapped for descending income, so incomes 80 and 50 put 80 first. Ties are
        // ordered by country name in ascending order. Views with null members were already removed
        // by UpdateAndClearMembers.
        int comparisonValue = nextMember.IncomeFromMember.CompareTo(currentMember.IncomeFromMember);
        if (comparisonValue == 0) {
            comparisonValue += currentMember.PlayerMember.Country.interialName.CompareTo(nextMember.PlayerMember.Country.interialName);
        }
        return comparisonValue;
    }
    
    void Awake() {
        EmptySlotsDictionary = new Dictionary<StockExchangeMemberSlot, UiStockExchangeEmptySlotView>();
    }
    
    void OnEnable()
    {
        if(HumanPlayer != null) {
            // Registers this panel for member list changes on every enable, but only once a human
            // player exists.
            HumanPlayer.Economy.StockExchange.ManageStockExchangeListeners(this, true);
        }
    }
}
