using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI view that shows when will be the next interval of the ranking
/// </summary>
public class UiScoreRankingIntervalView : MonoBehaviour
{
    /// <summary>
    /// Sets the text for the next interval date
    /// </summary>
    [SerializeField]
    private Text intervalText;

    /// <summary>
    /// Sets the value for the slider with the progress of the ranking
    /// </summary>
    [SerializeField]
    private Slider progressSlider;

    /// <summary>
    /// Key for the complete date text
    /// </summary>
    [SerializeField]
    private string dateTextKey = "SCORE_RANKING_NEXT_INTERVAL_DATE";

    /// <summary>
    /// Complete date text to avoid language query
    /// </summary>
    private string dateText = string.Empty;

    /// <summary>
    /// Sets the ranking progress and the date of the next interval
    /// </summary>
    public void LoadRanking()
    {
        if(GlobalManager.Instance == null ||
            GlobalManager.Instance.RankingManager == null)
        {
            return;
        }

        ScoreRankingManager manager = GlobalManager.Instance.RankingManager;

        progressSlider.value = manager.CurrentProgress;

        if(string.IsNullOrEmpty(dateText) == true)
        {
            dateText = LanguageManager.Instance.GetValue(dateTextKey);
        }

        intervalText.text = string.Format(dateText, manager.DateWhenNextInterval);
    }
}
