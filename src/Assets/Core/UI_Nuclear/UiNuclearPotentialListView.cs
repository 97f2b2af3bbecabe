/*
 * Lists the players whose nuclear potential is active, one view each, ordered by warhead count,
 * and shows noAtomicPowersLabel while the list is empty. OnPlayerStateChange is the only method
 * that adds or removes views, and it needs OnInitialize to have created the dictionary. Each view
 * calls SortPlayers back when its warhead count changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiNuclearPotentialListView : UiBasePanel
{
	[SerializeField]
	private GameObject noAtomicPowersLabel;

	[SerializeField]
	private UiNuclearPotentialView playerViewPrefab;

	[SerializeField]
	private GameObject spawnRoot;

	private List<UiNuclearPotentialView> playersList = new List<UiNuclearPotentialView>();

	private Dictionary<GlobalPlayer, UiNuclearPotentialView> NuclearPotentialViews { get; set; }

	/// <summary>
	/// Activating a player that already has a view, or deactivating one without a view, changes
	/// nothing, but the empty label and sort still refresh.
	/// </summary>
	public void OnPlayerStateChange(GlobalPlayer player, bool isNuclearPotentialActive)
	{
		NuclearPotentialViews.TryGetValue(player, out var value);
		if (isNuclearPotentialActive && value == null)
		{
			value = Object.Instantiate(playerViewPrefab);
			value.SetPlayer(player);
			value.MainListView = this;
			// Without a spawnRoot, views are placed directly under this panel.
			if (spawnRoot == null)
			{
				value.transform.SetParent(base.transform);
			}
			else
			{
				value.transform.SetParent(spawnRoot.transform);
			}
			value.transform.localScale = Vector3.one;
			NuclearPotentialViews.Add(player, value);
			playersList.Add(value);
		}
		else if (!isNuclearPotentialActive && value != null)
		{
			NuclearPotentialViews.Remove(player);
			playersList.Remove(value);
			value.transform.SetParent(null);
			Object.Destroy(value.gameObject);
		}
		bool flag = playersList.Count == 0;
		if (noAtomicPowersLabel.activeSelf != flag)
		{
			noAtomicPowersLabel.SetActive(flag);
		}
		SortPlayers();
	}

	/// <summary>
	/// Sorts ascending, then walks backwards and moves each view to the end. With sorted [A2, B5,
	/// C9], C, then B, then A go last, giving the sibling order C9, B5, A2, most warheads first.
	/// </summary>
	public void SortPlayers()
	{
		playersList.Sort(CompareViews);
		for (int num = playersList.Count - 1; num >= 0; num--)
		{
			UiNuclearPotentialView uiNuclearPotentialView = playersList[num];
			if (uiNuclearPotentialView != null)
			{
				uiNuclearPotentialView.transform.SetAsLastSibling();
			}
		}
	}

	protected override void OnInitialize()
	{
		NuclearPotentialViews = new Dictionary<GlobalPlayer, UiNuclearPotentialView>();
	}

	protected override void OnGuiUpdate()
	{
	}

	/// <summary>
	/// Orders views ascending by the current warhead count of their players.
	/// </summary>
	private int CompareViews(UiNuclearPotentialView currentView, UiNuclearPotentialView nextView)
	{
		int warheadsNumber = currentView.CurrentPlayer.NuclearPotential.WarheadsNumber;
		int warheadsNumber2 = nextView.CurrentPlayer.NuclearPotential.WarheadsNumber;
		return warheadsNumber.CompareTo(warheadsNumber2);
	}
}
