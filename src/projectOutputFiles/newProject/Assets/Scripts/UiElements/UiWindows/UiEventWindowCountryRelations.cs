using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View for relations view for event window.
/// </summary>
public class UiEventWindowCountryRelations : MonoBehaviour
{
    [SerializeField]
    private Image countryFlag;

    [SerializeField]
    private Text countryLabel;

    [SerializeField]
    private Text relationsLabel;

    private GlobalPlayer currPlayer;

    /// <summary>
    /// Loads relation values.
    /// </summary>
    /// <param name="player">Main player country.</param>
    /// <param name="otherPlayer">Other player country.</param>
    public void LoadRelations(GlobalPlayer player, GlobalPlayer otherPlayer)
    {
        var relations = GlobalManager.Instance.relations;
        var relationLevel = relations.GetPlayerRelation(player, otherPlayer);

        // Kept so a later click moves the camera to this other country, not the main player.
        currPlayer = otherPlayer;
        
        countryFlag.sprite = otherPlayer.Country.flagSprite;
        countryLabel.text = otherPlayer.Country.interialName;
        // Shown as a whole number; 42.7 displays as 43.
        relationsLabel.text = relationLevel.ToString("F0");
    }

    /// <summary>
    /// Moves camera to country.
    /// </summary>
    public void ClickOnIt()
    {
        // Clicking does nothing before LoadRelations runs, or without a capital or camera
        // selector.
        if (currPlayer != null && currPlayer.CapialProvince != null && GlobalManager.Instance.camSelector != null)
        {
            GlobalManager.Instance.camSelector.SetTarget(currPlayer.CapialProvince.Pos);
        }
    }
}
