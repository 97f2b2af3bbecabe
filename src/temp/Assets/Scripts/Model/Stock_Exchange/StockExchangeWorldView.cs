/*
 * Holds the stock slot prefab and container for the world stock exchange list and keeps a list of
 * StockExchangeStockSlot views. It implements the stock-exchange-modified listener, so it can
 * receive StockExchangeManager callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class StockExchangeWorldView : MonoBehaviour, StockExchangeManager.IOnStockExchangeModifiedListener {
    #region Serialized fields
    
    [SerializeField]
    private GameObject stockExchangeStockSlotPrefab;
    
    [SerializeField]
    private ObjectContainer mainContainer;
    #endregion

    #region Private getters and setters

    private GlobalPlayer HumanPlayer { get; set; }

    private StockExchangeManager StockManager { get; set; }
    
    private GameObject StockExchangeslotPrefab {
        get { return stockExchangeStockSlotPrefab; }
    }

    private ObjectContainer MainContainer {
        get { return mainContainer; }
    }

    /// <summary>
    /// Starts empty with the component, so it is never null.
    /// </summary>
    private List<StockExchangeStockSlot> listOfViews = new List<StockExchangeStockSlot>();
    #endregion

    #region IOnStockExchangeModifiedListener

    public void OnStockExchangeListModified() {
    }

    #endregion
}
