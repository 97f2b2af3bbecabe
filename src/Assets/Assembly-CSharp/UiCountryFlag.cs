/*
 * Shows the current player's country name and flag. Clicking the flag moves the camera to the
 * capital province and selects it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Country name and flag of current player
/// </summary>
public class UiCountryFlag : UiBasicView
{
    [SerializeField]
    protected Image flag;

    private Country currCountry;

    public override void UpdateMe()
    {
        // Without a player, the previous name and flag stay shown.
        if (CurrentPlayer != null) {
            currCountry = CurrentPlayer.Country;
            Label.text = currCountry.interialName.ToString();

            flag.sprite = currCountry.flagSprite;
        }
    }

    public void ClickOnFlag()
    {
        // Skipped when there is no capital province or no camera controller.
        if ((CurrentPlayer.CapialProvince != null) && (GlobalManager.Instance.camSelector != null))
        {
            GlobalManager.Instance.camSelector.SetTarget(CurrentPlayer.CapialProvince.Pos);
            GlobalManager.Instance.camSelector.SelectProvince(CurrentPlayer.CapialProvince);
        }
    }
}
