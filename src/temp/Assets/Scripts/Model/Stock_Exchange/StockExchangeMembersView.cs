/*
 * Holds the prefabs, list panel and window reference for the stock exchange members list, together
 * with two lists that track its member slot views and empty slot views. It implements the
 * members-list listener interface, so it can receive PlayerStockExchange change callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class StockExchangeMembersView : MonoBehaviour,PlayerStockExchange.IMembersListChanged {
    #region Serialized fields

    [SerializeField]
    private GameObject memberPrefab;

    [SerializeField]
    private GameObject emptySlotPrefab;

    [SerializeField]
    private GameObject listPanel;

    [SerializeField]
    private StockExchangeWindow mainWindow;
    #endregion

    #region Private getters and setters
    public GameObject MemberPrefab {
        get { return memberPrefab; }
    }

    private GameObject ListPanel {
        get { return listPanel; }
    }

    private List<StockExchangeMemberSlotView> MemberViewsList {
        get { return memberViewsList; }
        set { memberViewsList = value; }
    }

    private List<StockExchangeEmptySlotView> EmptySlotsList {
        get { return emptySlotsList; }
        set { emptySlotsList = value; }
    }

    private StockExchangeWindow MainWindow {
        get { return mainWindow; }
    }

    private GlobalPlayer HumanPlayer { get; set; }

    #endregion

    /// <summary>
    /// Both lists start empty with the component, so slot views can be added without a null check.
    /// </summary>
    private List<StockExchangeMemberSlotView> memberViewsList = new List<StockExchangeMemberSlotView>();

    private List<StockExchangeEmptySlotView> emptySlotsList = new List<StockExchangeEmptySlotView>();

    #region IMembersListChanged

    public void OnMembersListChanged(PlayerStockExchange stockExchange) {
    }

    #endregion
}
