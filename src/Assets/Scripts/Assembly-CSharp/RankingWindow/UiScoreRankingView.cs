using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI entry that shows the score view list for one player.
/// </summary>
public class UiScoreRankingView : UiBasicView
{
    /// <summary>
    /// Sets the text field for the country name
    /// </summary>
    [SerializeField]
    private Text countryNameLabel;

    /// <summary>
    /// Sets the image field for the country flag
    /// </summary>
    [SerializeField]
    private Image countryFlagImage;

    /// <summary>
    /// Sets the number or position of the ranking
    /// </summary>
    [SerializeField]
    private Text rankingLabel;

    /// <summary>
    /// Sets the number for the score points
    /// </summary>
    [SerializeField]
    private Text scoreLabel;

    /// <summary>
    /// Selector button to change the country
    /// </summary>
    [SerializeField]
    private UiCountrySelectorButton selectorButton;

    /// <summary>
    /// Sets the image we want to change color for the player
    /// </summary>
    [SerializeField]
    private Image imageToModify;

    /// <summary>
    /// Sets the color for the human player
    /// </summary>
    [SerializeField]
    private Color humanPlayerColor;

    /// <summary>
    /// Sets the color for the ai player
    /// </summary>
    [SerializeField]
    private Color aiColor;

    /// <summary>
    /// Format string for the ranking rank text
    /// </summary>
    [SerializeField]
    private string rankTextFormat = "#{0}";

    /// <summary>
    /// Load a new player into the visual elements
    /// </summary>
    /// <param name="player">Player data to show in the fields.</param>
    /// <param name="playerRank">Rank of this player.</param>
    public void LoadPlayer(GlobalPlayer player, int playerRank , UiBaseWindow windowToHide = null)
    {
        if(player == null || player.NoneExist)
        {
            return;
        }

        if(selectorButton != null)
        {
            selectorButton.PlayerToSelect = player;
            selectorButton.WindowToHideOnClick = windowToHide;
        }

        countryFlagImage.sprite = player.Country.flagSprite;
        rankingLabel.text = string.Format(rankTextFormat, playerRank.ToString());
        scoreLabel.text = player.ScorePoints.ParameterValue.ToString();
        countryNameLabel.text = player.Country.interialName;
        imageToModify.color = (player.IsHumanPlayer == false) ? aiColor : humanPlayerColor;
    }

}
