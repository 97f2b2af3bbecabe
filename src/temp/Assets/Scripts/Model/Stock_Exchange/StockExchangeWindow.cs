/*
 * Popup widget that groups the stock exchange management, members and world views with a shared
 * container, scroll view and scroll bar, all set in the Inspector.
 */
using UnityEngine;

public class StockExchangeWindow : PopupWidget {
    #region Serialized fields
    
    [SerializeField]
    private StockExchangeManagementView managementView;

    [SerializeField]
    private StockExchangeMembersView membersView;

    [SerializeField]
    private StockExchangeWorldView worldStockExchangeView;
    
    [SerializeField]
    private ObjectContainer mainContainer;
    
    [SerializeField]
    private UIScrollView scrollView;

    [SerializeField]
    private UIScrollBar scrollBar;
    #endregion
}
