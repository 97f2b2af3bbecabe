/*
 * Keeps a scrolling list of country players in step with the countries provider and sorts it by
 * one of ten columns. InitEvents fills the list from the current players, skipping nulls,
 * subscribes to creation and removal events, and sorts by name. OnDestroy unsubscribes those
 * handlers. Each creation or removal refreshes the views and re-sorts by name, and enabling the
 * view drops null or non-existing players. Every comparer except the name one breaks ties by
 * country name, so rows with equal values keep a fixed order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UiCountryStatisticsList : UiScrollingView<GlobalPlayer>
{
	/// <summary>
	/// Caches the first unit flagged as a transport in the game data. It is looked up lazily before
	/// each sort and used only by the transport column.
	/// </summary>
	private MilitaryUnit TransportMilitaryUnit {get; set;}

    protected override void OnEnable()
    {
        base.OnEnable();
	    // Each time the view is enabled, this prunes null or NoneExist players and resizes the
	    // content rect.
	    RemoveDestroyedPlayers();
    }

	/// <summary>
	/// Intended to run once after the countries provider exists. It checks neither ValuesList for
	/// players already added nor for earlier subscriptions, so calling it again would duplicate
	/// both.
	/// </summary>
	public void InitEvents()
	{
        List<GlobalPlayer> players = GlobalManager.Instance.Countries.Gplayers;
		for (int i = 0; i < players.Count; i++)
		{
            GlobalPlayer player = players[i];

            if (player != null)
			{
				AddElement(player);
			}
		}

        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;

        countriesProvider.OnNewPlayerCreated += OnNewPlayerCreated;
        countriesProvider.OnPlayerRemoved += OnPlayerDestroyed;

        // Initial order is column 0 (name), with the default descending flag.
        SortValues(ValuesList, 0);
	}

	protected virtual void OnDestroy()
	{
        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;
        // Guards against a provider that is null at teardown before unsubscribing.
        if (countriesProvider != null)
        {
            countriesProvider.OnNewPlayerCreated -= OnNewPlayerCreated;
            countriesProvider.OnPlayerRemoved -= OnPlayerDestroyed;
        }
	}

	private void OnNewPlayerCreated(GlobalPlayer newPlayer)
	{
		// Ignores a player already in the list, so a repeated creation event adds no second row.
		if (!ValuesList.Contains(newPlayer))
		{
			AddElement(newPlayer);

			RefreshViews();

			// Any column chosen earlier is replaced by the name order.
			SortValues(ValuesList, 0);
		}
	}

	private void OnPlayerDestroyed(GlobalPlayer removedPlayer)
	{
		RemoveElement (removedPlayer);

		RefreshViews();

		// Removal likewise falls back to the name order.
		SortValues(ValuesList, 0);
	}

    /// <summary>
    /// Stores the direction, caches the transport unit, then sorts the list in place with the
    /// comparer for the column. A column outside 0 to 9 leaves the order unchanged but still
    /// updates SortAscending.
    /// </summary>
    protected override void SortValues(List<GlobalPlayer> valuesToSort, int sortColumn, bool ascending = false)
    {
        SortAscending = ascending;

		// Runs before the switch so that SortByTransportPower compares counts of the looked-up
		// unit.
		FindTransportMilitaryUnit ();

        switch (sortColumn)
        {
            case 0:
        		valuesToSort.Sort(SortByName);
                break;

            case 1:
        		valuesToSort.Sort(SortByScore);
                break;

            case 2:
        		valuesToSort.Sort(SortByMoney);
                break;

            case 3:
        		valuesToSort.Sort(SortByProvinces);
                break;

            case 4:
        		valuesToSort.Sort(SortByGDP);
                break;

            case 5:
        		valuesToSort.Sort(SortByArmyPower);
                break;

            case 6:
        		valuesToSort.Sort(SortByPopulation);
                break;

            case 7:
        		valuesToSort.Sort(SortByPoliticSystem);
                break;

            case 8:
        		valuesToSort.Sort(SortByWarmonger);
                break;

            case 9:
        		valuesToSort.Sort(SortByTransportPower);
                break;
        }
    }

	private void FindTransportMilitaryUnit()
	{
		// Only the first unit flagged isTransportUnit is kept. If none is flagged, the property
		// stays null and the search repeats on every sort.
		if (TransportMilitaryUnit == null)
		{
		    var units = GlobalManager.Instance.Data.units;
		    for (int i = 0; i < units.Count; i++)
			{
				MilitaryUnit unit = units[i];
				if (unit.isTransportUnit)
				{
					TransportMilitaryUnit = unit;
					break;
				}
			}
		}
	}

    private void RemoveDestroyedPlayers()
    {
        // Walks backwards so that RemoveAt does not shift entries still to be visited.
        for (int i = ValuesList.Count - 1; i >= 0; i--)
        {
            GlobalPlayer player = ValuesList[i];

            if (player == null || player.NoneExist)
            {
                ValuesList.RemoveAt(i);
            }
        }

        // The rect is resized even when nothing was removed.
        RecalculateRectSize ();
    }

	private int SortByWarmonger(GlobalPlayer firstPlayer, GlobalPlayer nextPlayer)
	{
		// BadBoy is converted through IntParameter to get its int value.
		int firstValue = (int)(IntParameter)firstPlayer.BadBoy;
		int nextValue = (int)(IntParameter)nextPlayer.BadBoy;
		
		int compare = CompareInt(firstValue, nextValue);
		return (compare != 0) ? compare : SortByNameConstant(firstPlayer, nextPlayer);
	}

	private int SortByPoliticSystem(GlobalPlayer firstPlayer, GlobalPlayer nextPlayer)
	{
		string firstValue = firstPlayer.PoliticSystem.interialName;
		string nextValue = nextPlayer.PoliticSystem.interialName;
		
		int compare = CompareString(firstValue, nextValue);
		return (compare != 0) ? compare : SortByNameConstant(firstPlayer, nextPlayer);
	}

	private int SortByPopulation(GlobalPlayer firstPlayer, GlobalPlayer nextPlayer)
	{
		int firstValue = firstPlayer.Population.ParameterValue;
		int nextValue = nextPlayer.Population.ParameterValue;
		
		int compare = CompareInt(firstValue, nextValue);
		return (compare != 0) ? compare : SortByNameConstant(firstPlayer, nextPlayer);
	}

	private int SortByArmyPower(GlobalPlayer firstPlayer, GlobalPlayer nextPlayer)
	{
		int firstValue = firstPlayer.Army.ArmyPower.ParameterValue;
		int nextValue = nextPlayer.Army.ArmyPower.ParameterValue;
		
		int compare = CompareInt(firstValue, nextValue);
		return (compare != 0) ? compare : SortByNameConstant(firstPlayer, nextPlayer);
	}

	private int SortByTransportPower(GlobalPlayer firstPlayer, GlobalPlayer nextPlayer)
	{
		// Counts each player's units of the cached transport type.
		int firstValue = firstPlayer.Army.GetUnitNumber(TransportMilitaryUnit);
		int nextValue = nextPlayer.Army.GetUnitNumber(TransportMilitaryUnit);
		
		int compare = CompareInt(firstValue, nextValue);
		return (compare != 0) ? compare : SortByNameConstant(firstPlayer, nextPlayer);
	}

	private int SortByGDP(GlobalPlayer firstPlayer, GlobalPlayer nextPlayer)
	{
		int firstValue = firstPlayer.Economy.GDP.ParameterValue;
		int nextValue = nextPlayer.Economy.GDP.ParameterValue;
		
		int compare = CompareInt(firstValue, nextValue);
		return (compare != 0) ? compare : SortByNameConstant(firstPlayer, nextPlayer);
	}
	
	private int SortByProvinces(GlobalPlayer firstPlayer, GlobalPlayer nextPlayer)
	{
		int firstValue = firstPlayer.Provinces.Count;
		int nextValue = nextPlayer.Provinces.Count;
		
		int compare = CompareInt(firstValue, nextValue);
		return (compare != 0) ? compare : SortByNameConstant(firstPlayer, nextPlayer);
	}

	private int SortByMoney(GlobalPlayer firstPlayer, GlobalPlayer nextPlayer)
	{
		// Money is ranked by net balance: money 500 with debt 200 gives 300, which ranks the same
		// as 300 with no debt before the name tie-break.
		int firstBalance = firstPlayer.Economy.Money.ParameterValue - firstPlayer.Economy.Debt.ParameterValue;
		int nextBalance = nextPlayer.Economy.Money.ParameterValue - nextPlayer.Economy.Debt.ParameterValue;
		
		int compare = CompareInt(firstBalance, nextBalance);
		return (compare != 0) ? compare : SortByNameConstant(firstPlayer, nextPlayer);
	}

	private int SortByScore(GlobalPlayer firstPlayer, GlobalPlayer nextPlayer)
	{
		int firstScore = firstPlayer.ScorePoints.ParameterValue;
		int nextScore = nextPlayer.ScorePoints.ParameterValue;
		
		int compare = CompareInt(firstScore, nextScore);
		return (compare != 0) ? compare : SortByNameConstant(firstPlayer, nextPlayer);
	}

	private int SortByName(GlobalPlayer firstPlayer, GlobalPlayer nextPlayer)
	{
		string firstName = firstPlayer.Country.interialName;
		string nextName = nextPlayer.Country.interialName;

        // Goes through CompareString like the other primary keys, and has no further tie-break.
        return CompareString(firstName, nextName);
	}
	
	private int SortByNameConstant(GlobalPlayer firstPlayer, GlobalPlayer nextPlayer)
	{
		string firstName = firstPlayer.Country.interialName;
		string nextName = nextPlayer.Country.interialName;

		// Plain CompareTo ignores SortAscending, so ties resolve in the same name order whichever
		// direction is chosen.
		return firstName.CompareTo(nextName);
	}
}
