/*
 * Shows the stock exchange relation between the province's player and another player. It displays
 * the estimated income from CalculateStockExchange and three fill bars: the other player's GDP,
 * the attraction toward this exchange, and this exchange's share of the other player's total
 * attraction. It appears only at a capital province when the other player is non-null and
 * different. Otherwise showContexRoot is cleared and the whole GameObject is deactivated, and
 * CanShowElement uses that flag for the main root.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContextLayoutStockExchange : ContexLayoutBase
{
    [SerializeField]
    private Text estimatedIncomeLabel;

    [SerializeField]
    private TMPro.TextMeshProUGUI estimatedIncomeLabelNew;

    [SerializeField]
    private TMPro.TextMeshPro estimatedIncomeLabelNewNew;

    [SerializeField]
    private Text attractionPercentage;
    [SerializeField]
    private GameObject attractionPercentageIcon;

    [SerializeField]
    private Image attractionSlider;
    [SerializeField]
    private Image gdpSlider;
    [SerializeField]
    private Image attractionFactorySlider;

    [SerializeField]
    private SimpleSprite attractionSliderMesh;
    [SerializeField]
    private SimpleSprite gdpSliderMesh;
    [SerializeField]
    private SimpleSprite attractionFactorySliderMesh;

    [SerializeField]
    private float percentageMultiplier = 100f;
    [SerializeField]
    private string floatFormat = "F2";
    [SerializeField]
    private string percentageFormat = "{0}%";

    protected override void Awake()
    {
        base.Awake();

        SetLabelNewNewText(estimatedIncomeLabelNewNew, " ");
    }

    public override void UpdatenContex(PlayerProvince province, GlobalPlayer player, GlobalPlayer otherPlayer)
    {
        // Compared with IsCapitalProvince below, so only capital provinces pass.
        const bool isCapital = true;
        base.UpdatenContex(province, player, otherPlayer);

        if (province == null || player == null)
            return;

        bool some = province.IsCapitalProvince == isCapital;

        GlobalPlayer humanPlayer = GlobalManager.Instance.Player;

        if (some && otherPlayer != null && player != otherPlayer)
        {
            showContexRoot = true;
            gameObject.SetActive(true);

            float retainetPercent = 0f;
            int expectedRevenue = province.CalculateStockExchange(player, out retainetPercent, true);

            SetLabelNewNewText(estimatedIncomeLabelNewNew, expectedRevenue.ToString());
            PlayerStockExchange stockExchange = player.Economy.StockExchange;
            PlayerStockExchange otherStockExchange = otherPlayer.Economy.StockExchange;
            StockExchangeManager mgr = stockExchange.StockManager;
            
            StockExchangeAttractionContainer container;
            Color color = Color.red;
            // The GDP bar uses the other player's GDP check, with the ignore-limit flags taken
            // from this player's stock manager.
            float gdpValue = otherPlayer.Economy.GDP.CheckGdpSlider(out color, mgr.IgnoreLowestGDPLimit, mgr.IgnoreTopGdpLimit);
                
            SetMeshFillAmount(gdpSliderMesh, gdpValue);

            // The container is this player's entry in the other exchange's attraction table.
            // Without an entry, the two attraction bars keep what the previous update gave them.
            if (otherStockExchange.AttractionFactors.TryGetValue(stockExchange, out container))
            {
                float currAttractionValue = container.ScaledPercentageDistance + container.ScaledPercentageRelations + container.ScaledPercentageSameBlock + container.ScaledPercentageSameCiv;
                // The four scaled percentages are summed, divided by MaxPercentageScale and
                // clamped. A sum of 30 against a maximum of 60 fills half the bar, and any sum
                // above the maximum fills it fully.
                float attractionValue = Mathf.Clamp01(currAttractionValue / stockExchange.StockManager.MaxPercentageScale);
                SetMeshFillAmount(attractionSliderMesh, attractionValue);

                // This exchange's attraction value divided by the other exchange's global
                // attraction gives this exchange's share; values of 20 and 80 fill a quarter of
                // the bar.
                float maxAttraction = container.AttractionFactorValue / otherStockExchange.GlobalStockAttraction;
                SetMeshFillAmount(attractionFactorySliderMesh, maxAttraction);
            }
        }
        else
        {
            showContexRoot = false;
            gameObject.SetActive(false);
        }
    }

    public override void SetupTextMaterial(Material textMaterial)
    {
        estimatedIncomeLabelNewNew.fontMaterial = textMaterial;
    }

    private void SetImageColor(Image image, Color color)
    {
        if (image != null)
        {
            if (image.color != color)
                image.color = color;
        }
    }

    private void SetImageFillAmount(Image image, float value)
    {
        if (image != null)
        {
            if (image.fillAmount != value)
                image.fillAmount = value;
        }
    }

    /// <summary>
    /// An unassigned sprite is skipped; otherwise Fillout is written on every call.
    /// </summary>
    private void SetMeshFillAmount(SimpleSprite sprite, float value)
    {
        if(sprite != null)
        {
            sprite.Fillout = value;
        }
    }

    /// <summary>
    /// Only the main context root depends on showContexRoot; all other elements stay allowed.
    /// </summary>
    protected override bool CanShowElement(ContexHideDistanceElement element)
    {
        if (element.root == mainContexRoot)
        {
            return showContexRoot;
        }
        return true;
    }
}
