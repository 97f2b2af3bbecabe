using UnityEngine;
using UnityEngine.UI;

// One country of a war side in the declare war window.
public class UiWarSidesCountry : UiBasicView
{
    [SerializeField]
    private Image countryFlag;
    [SerializeField]
    private Text countryName;

    public void Setup(GlobalPlayer player)
    {
        countryFlag.sprite = player.Country.flagSprite;
        countryName.text = player.Country.interialName;
    }
}
