using UnityEngine;

/// <summary>
/// Show total economic development label, (without gdp per capita and modyfiers)
/// </summary>
public class UiEDLevelForAI : UiBasicView
{
    private string perCapita;

    [SerializeField]
    private string perCapitaKey = "PER_CAPITA";

    [SerializeField]
    private int floatingPoint = 2;

    private string FloatFormat
    {
        get
        {
            return "F" + floatingPoint;
        }
    }

    void Start()
    {
        perCapita = LanguageManager.Instance.GetValue(perCapitaKey);
    }

    public override void UpdateMe()
    {
        // Shows only the level name, with no GDP figures or modifiers, unlike UiEDLevel.
        Label.text = CurrentPlayer.Economy.EconomicDevelopment.EDLevel.interialName;
    }
}
