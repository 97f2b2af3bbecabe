/*
 * Fills an icon-and-text view. Setup sets the inherited label and the image. SetupWithTitle also
 * writes a description into whichever of the UI Text or TextMeshPro fields is assigned. Clicking
 * the view moves the camera selector to CurrPlayer's capital.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class UiTextWithIcon : UiBasicView
{
	[SerializeField]
	private Image image;

	[SerializeField]
	private Text descriptionText;

	[SerializeField]
	private TextMeshProUGUI descriptionLabel;

	private GlobalPlayer currPlayer;

	public GlobalPlayer CurrPlayer
	{
		get
		{
			return currPlayer;
		}
		set
		{
			currPlayer = value;
		}
	}

	public void Setup(string text, Sprite icon)
	{
		if (label != null)
		{
			label.text = text;
		}
		if (image != null)
		{
			image.sprite = icon;
		}
	}

	public void SetupWithTitle(string title, Sprite icon, string description)
	{
		if (label != null)
		{
			label.text = title;
		}
		if (image != null)
		{
			image.sprite = icon;
		}
		if (descriptionLabel != null)
		{
			descriptionLabel.SetText(description);
		}
		if (descriptionText != null)
		{
			descriptionText.text = description;
		}
	}

	public void ClickOnIt()
	{
		// Each link is checked, so a view with no player or capital ignores the click.
		if (CurrPlayer != null && CurrPlayer.CapialProvince != null && GlobalManager.Instance.camSelector != null)
		{
			GlobalManager.Instance.camSelector.SetTarget(CurrPlayer.CapialProvince.Pos);
		}
	}
}
