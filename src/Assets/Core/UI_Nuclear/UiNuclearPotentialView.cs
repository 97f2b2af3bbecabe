/*
 * Shows one player's flag, country name and warhead count, and hides itself when the potential is
 * inactive or no warheads remain. SetPlayer moves the warhead-changed subscription from the
 * previous player to the new one and redraws the view; OnDestroy detaches it. Every warhead change
 * also asks the owning list to re-sort.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiNuclearPotentialView : UiBasicView
{
	[SerializeField]
	private Image flagImage;

	[SerializeField]
	private Text countryText;

	[SerializeField]
	private Text warheadsText;

	public GlobalPlayer CurrentPlayer { get; private set; }

	public UiNuclearPotentialListView MainListView { get; set; }

	public void SetPlayer(GlobalPlayer player)
	{
		DisconnectPlayer();
		CurrentPlayer = player;
		ConnectPlayer();
		RefreshView();
	}

	public void RefreshView()
	{
		if (CurrentPlayer != null)
		{
			PlayerNuclearPotential nuclearPotential = CurrentPlayer.NuclearPotential;
			int warheadsNumber = nuclearPotential.WarheadsNumber;
			// The view is visible only when the potential is active and at least one warhead is
			// held.
			bool flag = nuclearPotential.IsNuclearPotentialActive && warheadsNumber > 0;
			if (base.gameObject.activeSelf != flag)
			{
				base.gameObject.SetActive(flag);
			}
			countryText.text = CurrentPlayer.Country.interialName;
			warheadsText.text = warheadsNumber.ToString();
			flagImage.sprite = CurrentPlayer.Country.flagSprite;
		}
	}

	public void ClickOnFlag()
	{
		CameraController camSelector = GlobalManager.Instance.camSelector;
		if (camSelector != null && CurrentPlayer != null)
		{
			camSelector.SetTarget(CurrentPlayer.CapialProvince.Pos);
		}
	}

	private void ConnectPlayer()
	{
		if (CurrentPlayer != null)
		{
			PlayerNuclearPotential nuclearPotential = CurrentPlayer.NuclearPotential;
			nuclearPotential.OnWarheadsNumberChanged += OnWarheadsNumberChange;
		}
	}

	private void DisconnectPlayer()
	{
		if (CurrentPlayer != null)
		{
			PlayerNuclearPotential nuclearPotential = CurrentPlayer.NuclearPotential;
			nuclearPotential.OnWarheadsNumberChanged -= OnWarheadsNumberChange;
		}
	}

	/// <summary>
	/// Visibility here depends only on the count. At zero the old number is kept in the label while
	/// the view is hidden.
	/// </summary>
	private void OnWarheadsNumberChange(int warheadsNumber)
	{
		bool flag = warheadsNumber > 0;
		if (base.gameObject.activeSelf != flag)
		{
			base.gameObject.SetActive(flag);
		}
		if (flag)
		{
			warheadsText.text = warheadsNumber.ToString();
		}
		if (MainListView != null)
		{
			MainListView.SortPlayers();
		}
	}

	/// <summary>
	/// Redraws whenever the view becomes active, so values missed while hidden are picked up again.
	/// </summary>
	private void OnEnable()
	{
		RefreshView();
	}

	private void OnDestroy()
	{
		DisconnectPlayer();
	}
}
