/*
 * Shows every province of every country in a sortable scrolling table. The table is filled on
 * first enable and grows whenever a province is unlocked, once InitEvents has subscribed. Column
 * buttons pass a column index to SortValues, which picks one of eight comparers. Apart from the
 * name comparer, they break ties by alphabetical province name so equal values keep a fixed order.
 * The direction flag and column are stored before each sort, because the comparers read the flag
 * and unlock events repeat the last column.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UiProvinceStatisticsList : UiScrollingView<PlayerProvince>
{
    /// <summary>
    /// Read by the player-only subclass to decide whether to follow the player's province gain and
    /// loss events.
    /// </summary>
    [SerializeField]
    private bool useOnProvinceAddEvent = true;

    public bool UseOnProvinceAddEvent
    {
        get
        {
            return useOnProvinceAddEvent;
        }
    }



    private int CurrentSortColumn { get; set; }

    public virtual void InitEvents() {
        var countriesRoot = GlobalManager.Instance.Countries;

        // Removing before adding keeps exactly one subscription if InitEvents is called more than
        // once.
        countriesRoot.OnNewProvinceUnlocked -= OnNewProvinceUnlocked;

        countriesRoot.OnNewProvinceUnlocked += OnNewProvinceUnlocked;
    }

    protected override void InitializeList()
    {
        var countries = GlobalManager.Instance.Countries.Gplayers;

        // Clears earlier rows so re-running the fill doesn't duplicate provinces.
        if (ValuesList != null && ValuesList.Count > 0)
        {
            ValuesList.Clear();
        }

        for (int i = 0; i < countries.Count; i++)
        {
            var country = countries[i];
            if (country != null)
            {
                foreach (var currentProvince in country.Provinces)
                {
                    AddElement(currentProvince);
                }
            }
        }

        // Column 0 with ascending false gives the starting alphabetical order; this overload
        // neither raises OnSortEnd nor resets the scroll.
        SortValues(ValuesList, 0, false);
    }

    protected override void SortValues(System.Collections.Generic.List<PlayerProvince> valuesToSort, int sortColumn, bool ascending)
    {
        // Stored first because CompareInt, CompareFloat and CompareString read SortAscending
        // during the sort. A column outside 0 to 7 leaves the order unchanged but still records
        // the column and flag.
        SortAscending = ascending;
        CurrentSortColumn = sortColumn;
        switch (sortColumn)
        {
            case 0:
                valuesToSort.Sort(SortByName);
                break;
            case 1:
                valuesToSort.Sort(SortByGdp);
                break;
            case 2:
                valuesToSort.Sort(SortByPopulation);
                break;
            case 3:
                valuesToSort.Sort(SortByCulture);
                break;
            case 4:
                valuesToSort.Sort(SortByScore);
                break;
            case 5:
                valuesToSort.Sort(SortByUnhappy);
                break;
            case 6:
                valuesToSort.Sort(SortByResources);
                break;
            case 7:
                valuesToSort.Sort(SortByCountry);
                break;
        }
    }

    private int SortByResources(PlayerProvince province, PlayerProvince nextProvince)
    {
        int firstResource = province.Resources;
        int secondResource = nextProvince.Resources;

        // Direction comes from CompareInt, and ties fall back to name: two provinces with 12
        // resources each are ordered alphabetically whichever direction is chosen.
        int result = CompareInt(firstResource, secondResource);
        if (result == 0)
        {
            result = SortByNameConstant(province, nextProvince);
        }
        return result;
    }

    private int SortByUnhappy(PlayerProvince province, PlayerProvince nextProvince)
    {
        float firstUnhappy = province.CurrentUnhappy;
        float secondUnhappy = nextProvince.CurrentUnhappy;

        int result = CompareFloat(firstUnhappy, secondUnhappy);
        if (result == 0)
        {
            result = SortByNameConstant(province, nextProvince);
        }
        return result;
    }

    private int SortByScore(PlayerProvince province, PlayerProvince nextProvince)
    {
        int firstScore = province.Prov.scorePoints;
        int secondScore = nextProvince.Prov.scorePoints;

        int result = CompareInt(firstScore, secondScore);
        if (result == 0)
        {
            result = SortByNameConstant(province, nextProvince);
        }
        return result;
    }

    private int SortByCulture(PlayerProvince province, PlayerProvince nextProvince)
    {
        string firstCultureName = province.Prov.CurrentCulture.interialName;
        string secondCultureName = nextProvince.Prov.CurrentCulture.interialName;

        int result = CompareString(firstCultureName, secondCultureName);
        if (result == 0)
        {
            result = SortByNameConstant(province, nextProvince);
        }
        return result;
    }

    private int SortByPopulation(PlayerProvince province, PlayerProvince nextProvince)
    {
        float firstPopulation = province.Population;
        float secondPopulation = nextProvince.Population;

        int result = CompareFloat(firstPopulation, secondPopulation);
        if (result == 0)
        {
            result = SortByNameConstant(province, nextProvince);
        }

        return result;
    }

    private int SortByGdp(PlayerProvince province, PlayerProvince nextProvince)
    {
        float firstGdp = province.GDP;
        float secondGdp = nextProvince.GDP;

        int result = CompareFloat(firstGdp, secondGdp);
        if (result == 0)
        {
            result = SortByNameConstant(province, nextProvince);
        }

        return result;
    }

    private int SortByName(PlayerProvince province, PlayerProvince nextProvince)
    {
        string firstName = province.Prov.interialName;
        string secondName = nextProvince.Prov.interialName;

        // Unlike the other comparers, this one follows the sort direction and has no tie-break.
        return CompareString(firstName, secondName);
    }

    private int SortByNameConstant(PlayerProvince province, PlayerProvince nextProvince)
    {
        string firstName = province.Prov.interialName;
        string secondName = nextProvince.Prov.interialName;

        // Always alphabetical and ignores SortAscending, so the order of tied rows doesn't flip
        // with the column direction.
        return firstName.CompareTo(secondName);
    }

    private int SortByCountry(PlayerProvince province, PlayerProvince nextProvince) {
        GlobalPlayer firstCountry = province.Owner;
        GlobalPlayer nextCountry = nextProvince.Owner;

        // If either owner is missing the pair counts as equal, and List.Sort may then place them
        // in any relative order.
        if(firstCountry != null && nextCountry != null)
        {
            int result = CompareString(firstCountry.Country.interialName, nextCountry.Country.interialName);
            if(result == 0)
            {
                result = SortByNameConstant(province, nextProvince);
            }
            return result;
        }

        return 0;
    }

    protected virtual void OnDestroy()
    {
        var countriesRoot = GlobalManager.Instance.Countries;
        // Unsubscribes only when the countries root still exists, avoiding a null access.
        if (countriesRoot != null)
        {
            countriesRoot.OnNewProvinceUnlocked -= OnNewProvinceUnlocked;
        }
    }

    private void OnNewProvinceUnlocked(PlayerProvince province)
    {
        if (province == null || province.Prov == null)
        {
            return;
        }

        string provinceId = province.Prov.id;
        // Matches by id or by reference so the same province isn't listed twice.
        var elem = ValuesList.Find(obj => obj.Prov.id == provinceId || obj == province);

        if (elem == null)
        {
            AddElement(province);
            // Uses the public overload to repeat the last column and direction; it also raises
            // OnSortEnd and forces the visible rows to reload.
            SortValues(CurrentSortColumn, SortAscending);
        }
    }
}
