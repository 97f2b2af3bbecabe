/*
 * Flag icon for one trade block member. Refresh stores the player and sets the flag, the tooltip
 * shows that player's country name, and a click focuses the camera on that player's capital.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiBlockMemeberIcon : UiBasicView {
    [SerializeField]
    private Image flag;

    /// <summary>
    /// Within this class, CurrentPlayer means this field, set by Refresh, not the inherited
    /// property.
    /// </summary>
    private GlobalPlayer CurrentPlayer;
        

    public void Refresh(GlobalPlayer currPlayer)
    {
        CurrentPlayer = currPlayer;

        flag.sprite = CurrentPlayer.Country.flagSprite;
    }

    protected override bool SetupTooltip()
    {
        CurrTooltip.Clear();

        CurrTooltip.SetLine(string.Empty);

        CurrTooltip.AddLine(CurrentPlayer.Country.interialName);

        return true;
    }

    public void ClickOnFlag()
    {
        CameraController camSelector = GlobalManager.Instance.camSelector;

        if ((camSelector != null) && (CurrentPlayer != null))
        {
            camSelector.SetTarget(CurrentPlayer.CapialProvince.Pos);
            camSelector.SelectProvince(CurrentPlayer.CapialProvince);
        }
    }
}
