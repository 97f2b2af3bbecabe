/*
 * Shows the current player's estimated stock exchange income: the income of its own exchange plus
 * its member share from each other exchange it takes part in.
 */
using UnityEngine;

public class UiStockExchangeIncome : UiBasicView {
    [SerializeField]
    private GameObject lineAboveIt;

    public override void UpdateMe() {
        int otherExchangeMoney = 0;
        PlayerStockExchange playerStockExchange = CurrentPlayer.Economy.StockExchange;
        for (int i = 0; i < playerStockExchange.StockExchangeParticipation.Count; i++) {
            StockExchangeMember exchange = playerStockExchange.StockExchangeParticipation[i];
            PlayerStockExchange currentSe = exchange.CurrentStockExchange;
            // Skipping the player's own exchange keeps it from being counted twice. Own income of
            // 50 plus shares of 10 and 5 shows 65.
            if (currentSe != playerStockExchange) {
                otherExchangeMoney += currentSe.EstimatedMoneyIncomeForMember;
            }
        }

        int playerSeMoney = playerStockExchange.EstimatedMoneyIncome;
        playerSeMoney += otherExchangeMoney;
        Label.text = playerSeMoney.ToString();
    }

    /// <summary>
    /// Calls SetActive only when the state would change, and ignores null objects.
    /// </summary>
    private void SetObjectActive(GameObject currentObject, bool isActive) {
        if (currentObject != null && currentObject.activeSelf != isActive) {
            currentObject.SetActive(isActive);
        }
    }
}
