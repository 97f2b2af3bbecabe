/*
 * Shows the terrain icon and current weather icon of a province, using the province's most common
 * terrain. It also hands the province to both attack-modifier tooltips so they refer to it. A null
 * province leaves the previous icons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContexLayoutTerrain : ContexLayoutBase
{
    public SimpleSprite terrainNewSprite;
    public SimpleSprite weatherNewSprite;

    [SerializeField]
    private UiTerrainUnitAttackMod terrainAttackTooltip;
    [SerializeField]
    private UiWeatherUnitAttackMod weatherAttackTooltip;

    public override void UpdatenContex(PlayerProvince province, GlobalPlayer player, GlobalPlayer otherPlayer)
    {
        base.UpdatenContex(province, player, otherPlayer);

        if (province == null)
            return;

        Terrain terrain = province.Prov.MostCommonTerrain;
        terrainNewSprite.SetSprite(terrain.sprite);

        Weather weather = province.CurrWeather;
        weatherNewSprite.SetSprite(weather.sprite);

        terrainAttackTooltip.CurrProvince = province;
        weatherAttackTooltip.CurrProvince = province;
    }
}
