using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View for funder result.
/// </summary>
public class UiFunderResult : UiFundingEffectsContainer
{
    [SerializeField]
    private Text positionLabel;

    [SerializeField]
    private Text countryNameLabel;

    [SerializeField]
    private Text percentageLabel;

    [SerializeField]
    private Image countryFlagImage;

    [SerializeField]
    private string percentageFormat = "{0}%";

    /// <summary>
    /// Reference to the player.
    /// </summary>
    private GlobalPlayer Player
    {
        get;
        set;
    }

    /// <summary>
    /// Sets the funder.
    /// </summary>
    /// <param name="funder">Funder.</param>
    public void SetFunder(Funder funder)
    {
        var position = funder.FinalPosition;
        var isPositionValid = position > 0;

        positionLabel.gameObject.SetActive(isPositionValid);

        if (isPositionValid)
        {
            positionLabel.text = string.Format(positionFormat, funder.FinalPosition.ToString());
        }

        var disableExAequo = funder.Funding.DisableExAequo && funder.Funding.FundingFinished;

        SetObjectActive(percentageLabel.gameObject, !disableExAequo);

        if (!disableExAequo)
        {
            percentageLabel.text = string.Format(percentageFormat, (funder.ParticipationPercentage * 100).ToString("F2"));
        }

        Player = funder.Player;
        countryNameLabel.text = Player.Country.interialName;
        countryFlagImage.sprite = Player.Country.flagSprite;
    }

    /// <summary>
    /// Sets the object active if its state differs from the new one.
    /// </summary>
    /// <param name="currentObject">Current object.</param>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    protected virtual void SetObjectActive(GameObject currentObject, bool isActive)
    {
        if (currentObject != null && currentObject.activeSelf != isActive)
        {
            currentObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// Called on click on the result panel.
    /// </summary>
    public void OnClickAction()
    {
        if (Player != null && Player.CapialProvince != null && GlobalManager.Instance.camSelector != null)
        {
            GlobalManager.Instance.camSelector.SelectProvince(Player.CapialProvince);
            GlobalManager.Instance.camSelector.SetTarget(Player.CapialProvince.Pos);
        }
    }
}
