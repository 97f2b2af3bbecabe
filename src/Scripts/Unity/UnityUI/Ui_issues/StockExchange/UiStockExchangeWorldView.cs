/*
 * Shows one slot per open stock exchange known to the human player's stock exchange manager, keeps
 * those slots in sync and ordered, and toggles a placeholder label when there are none. OnEnable
 * fetches the manager from the human player and registers this view as a listener, after which
 * each list change arrives through OnStockExchangeListModified and runs UpdateViews. UpdateViews
 * first refreshes or removes existing slots, then creates slots for newly opened exchanges, then
 * sorts them and reorders their transforms to match.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class UiStockExchangeWorldView : MonoBehaviour, StockExchangeManager.IOnStockExchangeModifiedListener
{
    [SerializeField]
    GameObject noStockExchangeLabel = null;
    [SerializeField]
    UiStockExchangeStockSlot stockExchangeStockSlotPrefab = null;
    [SerializeField]
    GameObject mainContainer = null;

    /// <summary>
    /// Slots parented under the main container; after SortSlots their list order equals their
    /// sibling order.
    /// </summary>
    List<UiStockExchangeStockSlot>  listOfViews = new List<UiStockExchangeStockSlot>();

    private GlobalPlayer HumanPlayer { get; set; }
    private StockExchangeManager StockManager { get; set; }
    private UiStockExchangeStockSlot StockExchangeslotPrefab { get { return stockExchangeStockSlotPrefab; } }
    private GameObject MainContainer { get { return mainContainer; } }

    public void OnStockExchangeListModified()
    {
        UpdateViews();
    }

    public void UpdateViews()
    {
        // Does nothing until OnEnable has found a human player and its manager.
        if (StockManager == null)
            return;
        List<PlayerStockExchange> stockExchangeList = StockManager.StockExchangeList;
        // Runs before AddMissingViews, so slots created in this call are neither counted in the
        // influence sum nor given UpdateView until the next update.
        UpdateCurrentViews();
        AddMissingViews(stockExchangeList);
        SortSlots();

        bool listviewshouldbeempty = listOfViews.Count == 0;
        // The label is switched only when its current state differs from the wanted one.
        if (noStockExchangeLabel.activeSelf != listviewshouldbeempty)
            noStockExchangeLabel.SetActive(listviewshouldbeempty);
    }

    void UpdateCurrentViews()
    {
        // Sums GlobalStockExchangeValuePercentage over slots whose exchange is still open and
        // passes the inverse to each remaining slot; e.g. open shares 0.3 and 0.2 sum to 0.5, so
        // every slot gets 2. A zero sum passes 0 instead of dividing by zero.
        float localInfluanceSum = 0f;
        for (int i = 0; i < listOfViews.Count; i++)
        {
            var stockView = listOfViews[i];
            if (stockView != null && stockView.CurrentStock != null && stockView.CurrentStock.IsStockExchangeOpen)
                localInfluanceSum += stockView.CurrentStock.GlobalStockExchangeValuePercentage;
        }

        float invertLocalInfluanceSum = (localInfluanceSum != 0) ? 1f / localInfluanceSum : 0f;
        // Walks backward so RemoveAt does not shift slots not yet visited; slots that were
        // destroyed, have no exchange or whose exchange closed are dropped from the list.
        for (int i = listOfViews.Count - 1; i >= 0; i--)
        {
            var stockView = listOfViews[i];
            if (stockView != null && stockView.CurrentStock != null && stockView.CurrentStock.IsStockExchangeOpen)
                stockView.UpdateView(invertLocalInfluanceSum);
            else
            {
                if (stockView != null)
                    Destroy(stockView.gameObject);
                listOfViews.RemoveAt(i);
            }
        }
    }

    void SortSlots()
    {
        // Sibling indices are rewritten after sorting so the layout order in the container follows
        // the list order.
        listOfViews.Sort(CompareSlotViews);
        for (int i = 0; i < listOfViews.Count; i++)
            listOfViews[i].transform.SetSiblingIndex(i);
    }

    void AddMissingViews(List<PlayerStockExchange> stockExchangeList)
    {
        for (int i = stockExchangeList.Count - 1; i >= 0; i--)
        {
            PlayerStockExchange currentStock = stockExchangeList[i];
            if (currentStock != null && currentStock.IsStockExchangeOpen)
            {
                // Matches by reference to the exchange object, so an exchange that already has a
                // slot gets no second one.
                UiStockExchangeStockSlot slot = listOfViews.Find((stockSlot) =>
                {
                    return stockSlot != null && stockSlot.CurrentStock == currentStock;
                });
                if (slot == null)
                {
                    slot = Instantiate(StockExchangeslotPrefab);
                    // Reparenting can change the scale, so it is reset to one afterwards.
                    slot.transform.SetParent(mainContainer.transform);
                    slot.transform.localScale = Vector3.one;
                    if (slot != null)
                    {
                        slot.CurrentStock = currentStock;
                        slot.MainView = this;
                        listOfViews.Add(slot);
                    }
                }
            }
        }
    }

    private void OnEnable()
    {
        HumanPlayer = GlobalManager.Instance.Player;
        if (HumanPlayer != null)
        {
            var playerStock = HumanPlayer.Economy.StockExchange;
            StockManager = playerStock.StockManager;
            StockManager.ManageStockExchangeListeners(this);
        }
    }

    /// <summary>
    /// Descending order: higher GlobalStockExchangeValuePercentage first, ties broken by higher
    /// WorldGdpCoverage, then higher owner GDP, then the owner country's interialName in reverse
    /// order. Both slots need a CurrentStock; UpdateCurrentViews drops slots without one and
    /// AddMissingViews sets it on new slots.
    /// </summary>
    int CompareSlotViews(UiStockExchangeStockSlot currentView, UiStockExchangeStockSlot nextView)
    {
        PlayerStockExchange currentStock = currentView.CurrentStock;
        PlayerStockExchange nextStock = nextView.CurrentStock;

        // greater first
        int result = nextStock.GlobalStockExchangeValuePercentage.CompareTo( currentStock.GlobalStockExchangeValuePercentage);

        if(result == 0)
        {
            result = nextStock.WorldGdpCoverage.CompareTo(currentStock.WorldGdpCoverage);
            if(result == 0)
            {
                result = nextStock.Owner.Economy.GDP.ParameterValue.CompareTo(currentStock.Owner.Economy.GDP.ParameterValue);
                if(result == 0)
                {
                    result = nextStock.Owner.Country.interialName.CompareTo(currentStock.Owner.Country.interialName);
                }
            }
        }
        return result;
    }

}
