/*
 * Upper-menu element that shows the player's country name and flag, with a tooltip listing every
 * province in the player's province list.
 */
using UnityEngine;
using UnityEngine.UI;
public class UpperMenuCountryFlag : UpperMenuElement
{

    [SerializeField]
    protected Image flag;


    protected override bool SetupTooltip()
    {
        var player = CurrentPlayer;
        // Does not call base.SetupTooltip, so no category header or value lines appear; the
        // localized PROVINCES heading comes first.
        CurrTooltip.SetLine(string.Format("{0}:", LanguageManager.Instance.GetValue("PROVINCES")));
        for(int i = 0; i < player.Provinces.Count; i++)
        {
            CurrTooltip.AddLine(player.Provinces[i].Prov.interialName);
        }

        return true;
    }

    public override void UpdateMe()
    {
        var player = CurrentPlayer;
        Label.text = player.Country.interialName.ToString();
        flag.sprite = player.Country.flagSprite;
    }
}
