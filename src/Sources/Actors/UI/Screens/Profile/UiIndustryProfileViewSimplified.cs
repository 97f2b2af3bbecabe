/*
 * A compact card that can load its configured level on Awake and raises its click event for any
 * loaded level, without the base confirmation flow. After each base state routine it toggles the
 * implementing mark and applies that state's background images.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiIndustryProfileViewSimplified : UiIndustryProfileView
{
	#region Fields
	[SerializeField] private bool loadSelfOnAwake;
	[SerializeField]private GameObject isImplementingMark;
	[SerializeField] private Image panelBackgroundImage;
	[SerializeField] private Image iconBackgroundImage;
	[SerializeField] private Image titleBackgroundImage;
	[SerializeField] private UiProjectDetails.BackgroundSettings readySettings;
	[SerializeField] private UiProjectDetails.BackgroundSettings activeSettings;
	[SerializeField] private UiProjectDetails.BackgroundSettings disabledSettings;
	#endregion

	/// <summary>
	/// Overrides the base event; this class's OnButtonClick raises it for any loaded level.
	/// </summary>
	public override event Action<IndustryLevel> OnIndustryProfileViewClick;

	#region Main methods

	protected override void Awake()
	{
		base.Awake();

		if (loadSelfOnAwake && GlobalManager.Instance != null && GlobalManager.Instance.economy != null)
		{
			IndustryLevel levelToLoad = GlobalManager.Instance.economy.GetIndustryLevel(IndustryLevelType);
			if (levelToLoad != null)
			{
				LoadIndustryLevel(levelToLoad);
			}
		}
	}

	public override void OnButtonClick()
	{
		if (CurrentIndustryLevel!= null && OnIndustryProfileViewClick != null)
		{
			OnIndustryProfileViewClick(CurrentIndustryLevel);
		}
	}


	protected override void SetAsActive()
	{
		base.SetAsActive();

		isImplementingMark.SetActive(false);
		activeSettings.SetImages(panelBackgroundImage, titleBackgroundImage, iconBackgroundImage);
	}

	/// <summary>
	/// Implementing reuses the active backgrounds, and only the mark tells the two states apart.
	/// </summary>
	protected override void SetAsImplementing()
	{
		base.SetAsImplementing();
	
		isImplementingMark.SetActive(true);
		activeSettings.SetImages(panelBackgroundImage, titleBackgroundImage, iconBackgroundImage);
	}
	
	protected override void SetAsAvailable()
	{
		base.SetAsAvailable();
	
		isImplementingMark.SetActive(false);
		readySettings.SetImages(panelBackgroundImage, titleBackgroundImage, iconBackgroundImage);

		// An available level is grayed out when no implementation slot is free.
		if (CurrentPlayer.Programs.AvailableSlots <= 0)
		{
			panelBackgroundImage.color = Color.gray;
			iconBackgroundImage.color  = Color.gray;
			titleBackgroundImage.color = Color.gray;
		}
		else
		{
			panelBackgroundImage.color = Color.white;
			iconBackgroundImage.color  = Color.white;
			titleBackgroundImage.color = Color.white;
		}
	}
	
	protected override void SetAsDisabled()
	{
		base.SetAsDisabled();

		isImplementingMark.SetActive(false);
		disabledSettings.SetImages(panelBackgroundImage, titleBackgroundImage, iconBackgroundImage);
	}
	#endregion
}
