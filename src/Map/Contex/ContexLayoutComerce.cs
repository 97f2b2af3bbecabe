/*
 * Commerce overlay for a province, showing its resources and GDP. On the capital of a player with
 * an open stock exchange, it also shows that player's stock exchange share and estimated income.
 * Each UpdatenContex runs the base bonus refresh first, then writes the labels, toggles the stock
 * objects and records in showContexRoot whether the main root has anything to show.
 */
using TMPro;
using UnityEngine;

public class ContexLayoutComerce : ContexLayoutBase
{

    public GameObject stockRoot;

    public TextMeshPro gdpNewNew;
    public TextMeshPro resourcesNewNew;
    public TextMeshPro stockExchangePartNewNew;
    public TextMeshPro stockExchangeIncomeNewNew;

    [SerializeField]
    private MeshRenderer frameMeshRenderer;

    protected override void Awake()
	{
        base.Awake();
        // Seeds the four labels with a space before any province data arrives.
        SetLabelNewNewText(this.resourcesNewNew, " ");
        SetLabelNewNewText(this.gdpNewNew, " ");
        SetLabelNewNewText(this.stockExchangePartNewNew, " ");
        SetLabelNewNewText(this.stockExchangeIncomeNewNew, " ");
    }

    public override void UpdatenContex(PlayerProvince province, GlobalPlayer player, GlobalPlayer otherPlayer)
	{
        base.UpdatenContex(province, player, otherPlayer);
        if (province == null || player == null)
        {
            // Hides the whole layout object; nothing in this method shows it again.
            this.ChangeVisible(false);
            return;
        }
        bool flag2 = province.IsCapitalProvince == true;
        // Resources are scaled by the player's modifier and floored; for example, 12.5 times 1.1
        // gives 13.75, shown as 13.
        int num = Mathf.FloorToInt(province.Resources * player.Economy.NaturalResources.NaturalResourcesMod);
        this.SetLabelNewNewText(this.resourcesNewNew, num.ToString());
        this.SetLabelNewNewText(this.gdpNewNew, (province.GDP).ToString("F0"));
        bool flag3 = player.Economy.StockExchange.IsStockExchangeOpen;
        if (flag3 && flag2)
        {
            // The share is a fraction turned into a percent with two decimals; for example, 0.0345
            // gives "3.45%".
            float num2 = player.Economy.StockExchange.GlobalStockExchangeValuePercentage * 100f;
            int num3 = player.Economy.StockExchange.EstimatedMoneyIncome;
            this.showContexRoot = flag2;
            this.SetLabelNewNewText(this.stockExchangePartNewNew, string.Format("{0}%", num2.ToString("F2")));
            this.SetObjectActiveMesh(this.stockExchangePartNewNew.gameObject, true);
            this.SetLabelNewNewText(this.stockExchangeIncomeNewNew, num3.ToString());
            this.SetObjectActiveMesh(this.stockExchangeIncomeNewNew.gameObject, true);
            this.SetObjectActiveMesh(stockRoot, true);
        }
        else
        {
            this.showContexRoot = false;
            this.SetObjectActiveMesh(stockRoot, false);
            this.SetObjectActiveMesh(this.stockExchangePartNewNew.gameObject, false);
            this.SetObjectActiveMesh(this.stockExchangeIncomeNewNew.gameObject, false);
        }
    }

    /// <summary>
    /// Only mainContexRoot depends on the update result; every other element may be shown.
    /// </summary>
    protected override bool CanShowElement(ContexHideDistanceElement element)
	{
        if (element.root == mainContexRoot)
        {
            return showContexRoot;
        }

        return true;
    }

    /// <summary>
    /// Applies one material to all four labels, so each must be assigned.
    /// </summary>
    public override void SetupTextMaterial(Material textMaterial)
    {
        gdpNewNew.fontMaterial = textMaterial;
        resourcesNewNew.fontMaterial = textMaterial;
        stockExchangePartNewNew.fontMaterial = textMaterial;
        stockExchangeIncomeNewNew.fontMaterial = textMaterial;
    }

    private void SetMeshRendererActive(MeshRenderer meshRenderer, bool isActive)
    {
        if (meshRenderer != null && meshRenderer.enabled != isActive)
        {
            meshRenderer.enabled = isActive;
        }
    }
}
