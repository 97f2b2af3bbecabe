/*
 * One row in the approved-resolutions list: shows the resolution name, its remaining duration when
 * it has one, its effect icons, and a close button whose visibility follows the resolutions
 * manager's cancel check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiUNActiveResolutionView : UiUNBasicView
{
	[SerializeField]
	private Text resolutionName;
	[SerializeField]
	private Text durationTime;
	[SerializeField]
	private GameObject durationObject = null;
	[SerializeField]
	private GameObject closeResolutionButton;
	[SerializeField]
	private Transform effectListRoot;
	[SerializeField]
	private UiEffectIcon effectPrafab;

	private string durationText;

	[SerializeField]
	private string durationKey = "DURATION";

	private List<UiEffectIcon> effects = new List<UiEffectIcon>();

	// ------------------------------------------------
	private void Start()
	{
		// The localized label is fetched once in Start and reused by each UpdateResolution.
		durationText = LanguageManager.Instance.GetValue(durationKey);
	}

	// ------------------------------------------------
	public void UpdateResolution(ResolutionProposition resolution)
	{
		CurrentActiveResolution = resolution;
		resolutionName.text = CurrentActiveResolution.ResolutionName;

		//duration
		bool hasDuration = CurrentActiveResolution.HasDuration;
		// Resolutions without a duration hide the whole duration line, so its text is written only
		// when shown.
		durationObject.SetActive(hasDuration);
		if (hasDuration)
		{
			// Example: a label "Duration" and a TimeDuration of 6 give "Duration 6".
			durationTime.text = string.Format("{0} {1}", durationText, CurrentActiveResolution.TimeDuration.ToString());
		}

		UpdateEffectsIcons(CurrentActiveResolution.EffectsToDisplay, effects, effectPrafab, effectListRoot);
		UpdateCancelButton();
	}
	// --------------------------------------------
	private void UpdateCancelButton()
	{
		ResolutionsManager resolutionsManager = GlobalManager.Instance.resolutionsManager;
		// Rechecked on every UpdateResolution.
		if (resolutionsManager.CheckIfCancelCanBeProposed(CurrentActiveResolution))
		{
			closeResolutionButton.gameObject.SetActive(true);
		}
		else
		{
			closeResolutionButton.gameObject.SetActive(false);
		}
	}
}
