using UnityEngine;
using UnityEngine.UI;


public class UiStockExchangeEmptySlotView : UiBasicView {
    [SerializeField]
    private GameObject apObject;
    [SerializeField]
    private Text apLabel;
    [SerializeField]
    private GameObject cooldownObject;
    [SerializeField]
    private Text cooldownLabel;
    [SerializeField]
    private Color normalColor;
    [SerializeField]
    private Color missingColor;

    private string pointsFormat = "{0}/{1}";

    #region Properties
    public UiStockExchangeMembersView CurrentView
    {
        get;
        set;
    }

    public StockExchangeMemberSlot StockSlot
    {
        get;
        set;
    }
    #endregion
    #region Public Methods    
    public void OnSlotClick()
    {
        if (StockSlot == null || !ContextLocker.CheckIfActive())
        {
            return;
        }

        PlayerStockExchange stock = GlobalManager.Instance.Player.Economy.StockExchange;
        if (stock.IsStockExchangeOpen && stock.Owner.ActionPoints.ParameterValue >= stock.StockManager.AddMemberApCost &&
            StockSlot.Cooldown <= 0 && CurrentView != null)
        {
            CurrentView.AddNewPlayerContextView();
        }
    }

    public void UpdateView(PlayerStockExchange stockExchange)
    {
        if (StockSlot == null)
        {
            return;
        }

        int actualAp = stockExchange.Owner.ActionPoints.ParameterValue;
        int addApCost = stockExchange.StockManager.AddMemberApCost;

        bool isNumberVisible = StockSlot.Cooldown <= 0;
        bool isActionPointsVisible = addApCost != 0 && isNumberVisible;
        bool isCoolDownVisible = !isNumberVisible;

        if (apObject.activeSelf != isActionPointsVisible)
        {
            apObject.SetActive(isActionPointsVisible);
        }

        if (cooldownObject.activeSelf != isCoolDownVisible)
        {
            cooldownObject.SetActive(isCoolDownVisible);
        }


        if (isActionPointsVisible)
        {
            actualAp = Mathf.Clamp(actualAp, 0, addApCost);
            string pointsString = string.Format(this.pointsFormat, actualAp.ToString(), addApCost.ToString());
            Color color = actualAp < addApCost ? missingColor : normalColor;
            if (apLabel.text != pointsString)
            {
                apLabel.text = pointsString;
            }

            if (apLabel.color != color)
            {
                apLabel.color = color;
            }
        }


        if (isCoolDownVisible)
        {
            string stringValueCoolDown = StockSlot.Cooldown.ToString();
            if (cooldownLabel.text != stringValueCoolDown)
            {
                cooldownLabel.text = stringValueCoolDown;
            }
        }
    }
    #endregion
}
