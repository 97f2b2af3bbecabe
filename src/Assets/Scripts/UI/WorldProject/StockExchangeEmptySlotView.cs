/*
 * Slot component that carries a settable reference to a members view.
 */
using UnityEngine;

public class StockExchangeEmptySlotView : MonoBehaviour
{
    public StockExchangeMembersView CurrentView { get; set; }

    public void OnSlotClick()
    {
    }
}
