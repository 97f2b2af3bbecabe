/*
 * Shows the player's debt and manages the pay-debt button. The button is hidden when there is no
 * debt, is clickable only when the player has positive money, and is disabled while its tutorial
 * button is locked. PayDebt opens the pay-debt window for the local player.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show current debt, "PayDebt" button
/// </summary>
public class UiDebtView : UiBasicView
{
    public Text debt;
    public Button payDebtButton;

    private UiTutorialButton tutorialButton;

    [SerializeField]
    private string payDebtKey = "PAY_DEBT";

    void Start()
    {
        if (payDebtButton != null)
        {
            tutorialButton = payDebtButton.GetComponent<UiTutorialButton>();
        }
    }

    public override void UpdateMe()
    {
        if ((debt == null) || (payDebtButton == null))
        {
            return;
        }

        int playerDebt = PlayerInfo.GetPlayerDebt(checkForHumanPlayer);
        debt.text = playerDebt.ToString();

        // A locked tutorial button returns early here, leaving the button's visibility as it was.
        if ((tutorialButton != null) && !tutorialButton.CurrentButtonUnlocked)
        {
            payDebtButton.interactable = false; 
            return;
        }

        if (playerDebt == 0)
        {
            payDebtButton.gameObject.SetActive(false); 
        }
        else
        {
            int money = PlayerInfo.GetPlayerMoney(checkForHumanPlayer);
            bool activate = money > 0;

            payDebtButton.gameObject.SetActive(true);

            if (payDebtButton.interactable != activate)
            {
                payDebtButton.interactable = activate;
            }
        }
    }

    public void PayDebt()
    {
        // Uses GlobalManager's player directly, independent of checkForHumanPlayer, and opens the
        // window only while that player's debt is above zero.
        GlobalPlayer player = GlobalManager.Instance.Player;
        UiPayDebtWindow payDebtWindow = UnityUiRoot.Instance.PayDabtWindow;

        if (player.Economy.Debt.ParameterValue > 0)
        {
            payDebtWindow.ShowPayDebt(player);
        }
    }
}
