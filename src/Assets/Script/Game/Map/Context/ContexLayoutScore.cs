/*
 * Shows a province's score points as map context text, writing a space placeholder on Awake and
 * the province's scorePoints on each update; a null province leaves the previous text.
 */
using UnityEngine;
using TMPro;

public class ContexLayoutScore : ContexLayoutBase
{
    public TextMeshPro scoreNewNew;

    protected override void Awake()
    {
        base.Awake();

        SetLabelNewNewText(scoreNewNew, " ");
    }

    public override void UpdatenContex(PlayerProvince province, GlobalPlayer player, GlobalPlayer otherPlayer)
    {
        base.UpdatenContex(province, player, otherPlayer);

        if (province == null)
            return;

        SetLabelNewNewText(scoreNewNew, province.Prov.scorePoints.ToString());
    }

    public override void SetupTextMaterial(Material textMaterial)
    {
        scoreNewNew.fontMaterial = textMaterial;
    }
}
