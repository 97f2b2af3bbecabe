using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI ranking score view, which shows game score (could be active button).
/// </summary>
public class UiScoreRankView : UiBasicView
{
    public static UiScoreRankView Instance { get; private set; }

    [SerializeField]
    private Text scoreLabel;

    private string[] tooldtipLines;

    /// <summary>
    /// Starts at -1, so the first UpdateMe writes the label unless the rank itself is -1.
    /// </summary>
    private int previousRank = -1;
    private Button CurrentButton { get; set; }

    /// <summary>
    /// Awake abstract callback.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // The first instance to wake keeps Instance; later ones never replace it.
        if (Instance == null)
        {
            Instance = this;
        }

        // The Button must be on the same GameObject, or SetActive fails.
        CurrentButton = GetComponent<Button>();
    }

    /// <summary>
    /// Start callback.
    /// </summary>
    private void Start()
    {
        // Split once here; the first line is a format string for the modifier value, and
        // SetupTooltip needs at least one line.
        this.tooldtipLines = SplitLines(this.TooltipBasicText);
    }

    /// <summary>
    /// Abstract function, which internal data.
    /// </summary>
    public override void UpdateMe()
    {
        int newRank = CurrentPlayer.CurrentScoreRank;

        // The label is rewritten only when the rank changes, not on every update.
        if (newRank != this.previousRank)
        {
            this.scoreLabel.text = newRank.ToString();
            this.previousRank = newRank;
        }
    }

    /// <summary>
    /// Setups active state for this button.
    /// </summary>
    /// <param name="isActive">New active state for button.</param>
    public void SetActive(bool isActive)
    {
        CurrentButton.interactable = isActive;
    }

    /// <summary>
    /// Call this function when button is clicked.
    /// </summary>
    public void OnScoreRankClick()
    {
        GlobalManager glManager = GlobalManager.Instance;
        if (glManager != null && glManager.RankingManager != null)
        {
            // The projects window is closed first so it is not open alongside the ranking window.
            if (UnityUiRoot.Instance.ProjectsWindow.IsWindowVisible)
            {
                UnityUiRoot.Instance.ProjectsWindow.HideWindow();
            }

            // ShowWindow is skipped when the ranking window is already visible.
            if (!UnityUiRoot.Instance.RankingWindow.IsWindowVisible)
            {
                glManager.RankingManager.ShowWindow(false);
            }
        }
    }

    /// <summary>
    /// Setups tooltip specyfic to score rank.
    /// </summary>
    /// <returns>True on setup success.</returns>
    protected override bool SetupTooltip()
    {
        // Set basic text with current values.
        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty);

        ParameterModifier modifier = CurrentPlayer.Programs.ScoreSlotsModifier;

        CurrTooltip.AddLine(
            string.Format(this.tooldtipLines[0], modifier.StringValue),
            modifier.IconSprite);

        // Lines after the first are added unchanged, without the modifier icon.
        for (int i = 1; i < this.tooldtipLines.Length; i++)
        {
            CurrTooltip.AddLine(this.tooldtipLines[i]);
        }

        return true;
    }
}
