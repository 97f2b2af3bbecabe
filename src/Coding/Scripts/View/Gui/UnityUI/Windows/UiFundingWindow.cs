/*
 * Window for one global funding. While the funding runs, it shows the end date, the days left, the
 * player's participation and the reward tiers. Once the funding is finished, it switches to result
 * mode and lists each funder that funded, with that funder's rewards. LoadFunding picks the mode
 * and fills the static parts, and OnGuiUpdate refreshes the live values each tick. Reward
 * containers, effect views and result rows are created only when more are needed; otherwise they
 * are reused, and any extras are deactivated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UiFundingWindow : UiBaseWindow
{

	[SerializeField]
	private Text fundingNameLabel;

	[SerializeField]
	private Image fundingIcon;

	[SerializeField]
	private RawImage fundingImage;

	[SerializeField]
	private GameObject imageObject;

	[SerializeField]
	private Text fundingTextLabel;

	[SerializeField]
	private GameObject textObject;

	[SerializeField]
	private Transform rewardRegion;

	[SerializeField]
	private UiFundingButton FundingButton;

	[SerializeField]
	private Text dateLabel;

	[SerializeField]
	private Text daysLeftLabel;

    [SerializeField]
    private Text participationLabel;


	[SerializeField]
	private GameObject effectPrefab;

	[SerializeField]
	private GameObject rewardsContainerPrefab;

	[SerializeField]
	private GameObject funderResultPrefab;

	[SerializeField]
	private GameObject resultsRegion;

	[SerializeField]
	private Text widowsTitle;

	[SerializeField]
	private string fundingTitleKey;

	[SerializeField]
	private string fundingResultTitleKey;

    [SerializeField]
    private Scrollbar slider;

    /// <summary>
    /// ParticipationPercentage is scaled by this, so 0.25 shows as "25%" with the default format.
    /// </summary>
    private int percentageMultiplier = 100;

    [SerializeField]
    private string participationFormat = "{0}%";

    /// <summary>
    /// SetObjectsState makes these active only outside result mode; objectsToShowOnResults are
    /// active only inside it.
    /// </summary>
    [SerializeField]
	private List<GameObject> objectsToHideOnResults = new List<GameObject>();

	[SerializeField]
	private List<GameObject> objectsToShowOnResults = new List<GameObject>();

	/// <summary>
	/// Pools that persist across LoadFunding calls; entries are never removed, only deactivated
	/// when a load needs fewer.
	/// </summary>
	private List<UiFundingEffectsContainer> effectContainersList = new List<UiFundingEffectsContainer>();

	private List<UiFunderResult> funderResultsList = new List<UiFunderResult>();

	private List<UiProjectEffectView> activeEffects = new List<UiProjectEffectView>();


	public GlobalFunding CurrentFunding
	{
		private set;
		get;
	}

	public Funder CurrentFunder
	{
		private set;
		get;
	}

	/// <summary>
	/// Taken from FundingFinished at load time and not re-read; OnGuiUpdate compares it with the
	/// live value to catch a funding that ended while shown.
	/// </summary>
	public bool IsResultMode
	{
		private set;
		get;
	}

	protected override void OnStart()
	{
		base.OnStart();
		// Registers the window on the UI root so other code reaches it through
		// UnityUiRoot.Instance.FundingWindow.
		UnityUiRoot.Instance.FundingWindow = this;
	}

	public void LoadFunding( GlobalFunding funding)
	{

		// Only a different funding scrolls back to the top; reloading the same one keeps the
		// scroll position.
		if (CurrentFunding != funding)
        {
            StartCoroutine(ScrollTuUpLate());            
        }
        

        LanguageManager lm = LanguageManager.Instance;
		CurrentFunding = funding;
		// The current player's entry in this funding; participation is not shown while it is null.
		CurrentFunder = CurrentFunding.GetFunder(CurrentPlayer);

		fundingNameLabel.text = funding.FundingName;
		LoadText(funding);
		LoadImage(funding);

		IsResultMode = CurrentFunding.FundingFinished;

		SetObjectsState(objectsToHideOnResults, !IsResultMode);
		SetObjectsState(objectsToShowOnResults, IsResultMode);

		if (!IsResultMode)
		{
			// Active funding: pauseGameOnShow is cleared, and the date, button and reward tiers
			// are filled.
			pauseGameOnShow = false;
			dateLabel.text = CurrentFunding.DateWhenEndString;

			FundingButton.SetFunding(funding);
			LoadRewardEffects(funding);

			widowsTitle.text = lm.GetValue(fundingTitleKey);
		}
        else
		{
			// Result mode sets pauseGameOnShow and stacks the background blend, which
			// OnBeforeHideWindow closes.
			pauseGameOnShow = true;
			LoadResults(funding);
            
            widowsTitle.text = lm.GetValue(fundingResultTitleKey);
			UnityUiRoot.Instance.BackgroundBlend.ShowStacked();
		}
    }

    protected override void OnBeforeHideWindow()
    {
		UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
    }

    /// <summary>
    /// Waits for the end of two frames before setting the scrollbar to 1, so the newly loaded
    /// content has had frames to lay out first.
    /// </summary>
    private IEnumerator ScrollTuUpLate()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        slider.value = 1f;
    }

    protected override void OnGuiUpdate()
	{

		// With no funding loaded, there is nothing to show, so the window hides itself.
		if (CurrentFunding == null )
		{
			HideWindow();
			return;
		}

		// An active funding that ends while visible closes the window instead of switching it to
		// results in place.
		if (!IsResultMode && CurrentFunding.FundingFinished && IsWindowVisible)
		{
			HideWindow();
			return;
		}

		if (!IsResultMode)
		{
			UpdateDays();
            UpdateParticipation();
            FundingButton.UpdateView();
		}

		
	}

    private void UpdateParticipation()
    {
        if (CurrentFunder != null)
        {
            // F0 rounds to a whole number: 0.456 * 100 = 45.6 prints "46", shown as "46%".
            string participationPercentage = (CurrentFunder.ParticipationPercentage * percentageMultiplier).ToString("F0");

            participationLabel.text = string.Format(participationFormat, participationPercentage);
        }
    }

    /// <summary>
    /// Grows the row pool to FundersList.Count, then maps row i to funder i. Funders with
    /// TimesFunded 0 and rows past the list stay hidden. For example, with 3 pooled rows and 2
    /// funders, no row is created and row 2 is hidden.
    /// </summary>
    private void LoadResults(GlobalFunding funding)
	{
		DisableResults();

		List<Funder> funderList = funding.FundersList;

		// This is negative when the pool is already larger, and then the creation loop does not
		// run.
		int missingResults = funderList.Count - funderResultsList.Count;

		for (int i = 0; i < missingResults; i++)
		{
			GameObject resultGO = GameObject.Instantiate(funderResultPrefab);
			UiFunderResult result = resultGO.GetComponent<UiFunderResult>();
			resultGO.transform.SetParent(resultsRegion.transform);
			resultGO.transform.localScale = Vector3.one;
			funderResultsList.Add(result);
		}

		for (int i = 0; i < funderResultsList.Count; i++)
		{

			UiFunderResult result = funderResultsList[i];

			if (i < funderList.Count)
			{
				Funder funder = funderList[i];

				if (funder.TimesFunded == 0)
				{
					result.gameObject.SetActive(false);
					continue;
				}

				result.SetFunder(funder);

				GlobalFunding.FundingRewards rewards = funder.Rewards;

				if (rewards != null)
				{
					// Each result row is passed as an effects container, so its effect views are
					// pooled the same way as the tier containers.
					LoadRewardEffects(funder.Rewards.EffectsList, result, funding.EffectsDuration);
				}
				else
				{
					// With no rewards, effect views left over from an earlier load are hidden.
					HideAllRewardEffects(result);
				}
				result.gameObject.SetActive(true);

			}
			else
			{
				result.gameObject.SetActive(false);
			}


		}
	}


	/// <summary>
	/// Null entries are skipped, and SetActive is called only when the state actually changes.
	/// </summary>
	private void SetObjectsState(List<GameObject> objectsList, bool isActive)
	{
		foreach (GameObject current in objectsList)
		{
			if (current != null && current.activeSelf != isActive)
			{
				current.SetActive(isActive);
			}
		}
	}

	private void UpdateDays()
	{
		int days = CurrentFunding.DaysToFinish;
		string daysToEnd = CurrentFunding.DaysToFinish.ToString();
		// The label is assigned only when the day count changed, not on every tick.
		if (daysLeftLabel.text != daysToEnd)
		{
			daysLeftLabel.text = daysToEnd;
		}
	}

	

	/// <summary>
	/// One container per reward tier, labelled by 1-based position. An empty reward list hides the
	/// region and returns, leaving the pooled containers untouched.
	/// </summary>
	private void LoadRewardEffects(GlobalFunding funding)
	{
		if (funding.RewardEffects.Count == 0)
		{
			rewardRegion.gameObject.SetActive(false);
			return;
		}

		DisableContainers();

		List<GlobalFunding.FundingRewards> rewards = funding.RewardEffects;

		// For example, 2 pooled containers and 5 tiers create 3 new ones.
		int missingContainers = rewards.Count - effectContainersList.Count;
		for (int i = 0; i < missingContainers; i++)
		{
			GameObject containerGO = GameObject.Instantiate<GameObject>(rewardsContainerPrefab);
			UiFundingEffectsContainer container = containerGO.GetComponent<UiFundingEffectsContainer>();
			containerGO.transform.SetParent(rewardRegion);
			containerGO.transform.localScale = Vector3.one;
			effectContainersList.Add(container);
		}

		for (int i = 0; i < effectContainersList.Count; i++)
		{
			UiFundingEffectsContainer container = effectContainersList[i];

			if (i < rewards.Count)
			{
				List<EffectValue> effects = rewards[i].EffectsList;
				
				// Tier index 0 becomes "1", shown as "#1" with the default container format.
				container.Position = (i+1).ToString();

				LoadRewardEffects(effects, container, funding.EffectsDuration);


				container.gameObject.gameObject.SetActive(true);
			}
			else
			{
				container.gameObject.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Grows the container's view pool to effects.Count, then loads view i with effect i. Views
	/// beyond the effect count are hidden.
	/// </summary>
	private void LoadRewardEffects(List<EffectValue> effects, UiFundingEffectsContainer effectContainer, int timeDuration)
	{
		List<UiProjectEffectView> viewsList = effectContainer.Effects;

		int missingContainers = effects.Count - viewsList.Count;
		if (missingContainers > 0)
		{
			for (int i = 0; i < missingContainers; i++)
			{
				GameObject containerGO = GameObject.Instantiate<GameObject>(effectPrefab);
				UiProjectEffectView view = containerGO.GetComponent<UiProjectEffectView>();
				containerGO.transform.SetParent(effectContainer.EffectsRegion.transform);
				containerGO.transform.localScale = Vector3.one;
				viewsList.Add(view);
				activeEffects.Add(view);
			}
		}

		for (int i = 0; i < viewsList.Count; i++)
		{
			UiProjectEffectView view = viewsList[i];

			if (i < effects.Count)
			{
				// A view stays hidden when LoadEffect returns false for its effect.
				bool enabled = view.LoadEffect(effects[i], null, false, true, timeDuration);
				view.gameObject.SetActive(enabled);
			}
			else
			{
				view.gameObject.SetActive(false);
			}
		}
	}

	private void HideAllRewardEffects(UiFundingEffectsContainer effectContainer)
	{
		List<UiProjectEffectView> viewsList = effectContainer.Effects;
		for (int i = 0; i < viewsList.Count; i++)
		{
			viewsList[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The image block is shown only when the funding has a texture.
	/// </summary>
	private void LoadImage(GlobalFunding funding)
	{
		if (funding.ImageTexture == null)
		{
			imageObject.SetActive(false);
		}
		else
		{
			imageObject.SetActive(true);
			fundingImage.texture = funding.ImageTexture;
		}
	}

	private void LoadText(GlobalFunding funding)
	{
		LanguageManager lm = LanguageManager.Instance;

		// The text block is hidden for a null or empty funding text.
		if (string.IsNullOrEmpty(funding.FundingText))
		{
			textObject.SetActive(false);
		}
		else
		{
			textObject.SetActive(true);
			fundingTextLabel.text = funding.FundingText;
		}
	}

	/// <summary>
	/// Hides every pooled row so that LoadResults reactivates only the ones it fills.
	/// </summary>
	private void DisableResults()
	{
		foreach (UiFunderResult current in funderResultsList)
		{
			current.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides every pooled container so that the tier loop reactivates only the ones in use.
	/// </summary>
	private void DisableContainers()
	{
		foreach (UiFundingEffectsContainer current in effectContainersList)
		{
			current.gameObject.SetActive(false);
		}
	}

}
