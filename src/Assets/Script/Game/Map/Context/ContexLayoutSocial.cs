/*
 * Fills the social part of a province's map context: culture and civilization names, population,
 * the dissent percentage with its icon, and the separatism level widget.
 */
using UnityEngine;
using TMPro;

public class ContexLayoutSocial : ContexLayoutBase
{
    public TextMeshPro cultureNewNew;
    public TextMeshPro populationNewNew;
    public TextMeshPro dissentNewNew;
    public GameObject dissentIcon;
    [Space]
    public UiMapSeparatismLevel separatismLevelGui;

    protected override void Awake()
    {
        base.Awake();

        SetLabelNewNewText(cultureNewNew, " ");
        SetLabelNewNewText(populationNewNew, " ");
        SetLabelNewNewText(dissentNewNew, " ");
    }

    public override void UpdatenContex(PlayerProvince province, GlobalPlayer player, GlobalPlayer otherPlayer)
    {
        base.UpdatenContex(province, player, otherPlayer);

        if (province == null || player == null)
            return;

        Culture culture = province.Prov.CurrentCulture;
        Civilization civ = province.Prov.CurrentCivilization;

        // A missing culture or civilization becomes an empty name, so a province without a culture
        // shows as " (CivName)".
        string cultureName = culture != null ? culture.interialName : string.Empty;
        string civName = civ != null ? civ.interialName : string.Empty;

        SetLabelNewNewText(cultureNewNew, string.Format("{0} ({1})", cultureName, civName));
        // F0 formats the population as a whole number with no decimals.
        SetLabelNewNewText(populationNewNew, province.Population.ToString("F0"));

        // Dissent elements are shown only while unhappiness is above zero. The value is treated as
        // a fraction, so 0.237 becomes "24%".
        bool isDissenting = province.CurrentUnhappy > 0f;
        SetObjectActiveMesh(dissentNewNew.gameObject, isDissenting);
        SetObjectActiveMesh(dissentIcon.gameObject, isDissenting);
        if (isDissenting)
        {
            SetLabelNewNewText(dissentNewNew, string.Format("{0}%", (province.CurrentUnhappy * 100).ToString("F0")));
        }

        // Separatism is only passed on for a human player; for any other player the widget
        // receives null.
        if (player.IsHumanPlayer)
        {
            separatismLevelGui.CurrentSeparatism = province.Separatism;
        }
        else
        {
            separatismLevelGui.CurrentSeparatism = null;
        }
    }

    public override void SetupTextMaterial(Material textMaterial)
    {
        cultureNewNew.fontMaterial = textMaterial;
        populationNewNew.fontMaterial = textMaterial;
        dissentNewNew.fontMaterial = textMaterial;
    }
}
