using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row in the available-resolutions list: shows the name and effect icons, and grays itself out
/// when the player cannot propose or cannot afford the resolution.
/// </summary>
public class UiUNAviableResolutionView : UiUNBasicView
{
    [SerializeField]
    private Text resolutionName;
    [SerializeField]
    private Transform effectListRoot;
    [SerializeField]
    private UiEffectIcon effectPrafab;
    private List<UiEffectIcon> effects = new List<UiEffectIcon>();


    public bool IsInactive { get; set; }
	   
	// --------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
	}
    // ------------------------------------------------
    public void UpdateResolution(ResolutionDefinition resolution)
    {
        CurrentResolution = resolution;
        resolutionName.text = CurrentResolution.ResolutionName;

        UpdateEffectsIcons(CurrentResolution.EffectsToDisplay, effects, effectPrafab, effectListRoot);
		ResolutionsManager resolutionsManager = GlobalManager.Instance.resolutionsManager;

		// Active only when the player may propose at all and can afford this resolution's cost.
		if (resolutionsManager.CheckIfCanPropose(CurrentPlayer) && CurrentResolution.CanAffordToPropose(CurrentPlayer))
		{
			IsInactive = false;
		}
		else
        {
			IsInactive = true;
		}

		// The selected row keeps its selection color; only the other rows get the active or
		// inactive color.
		if (ParentList.SelectedResolution != this)
			DeactiveColor();
	}
	public override void DeactiveColor()
	{
		// White for proposable rows, gray for inactive ones.
		if (!IsInactive)
		{
			background.color = Color.white;
		}
		else
		{
			background.color = Color.gray;
		}
	}
}
