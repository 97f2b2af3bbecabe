/*
 * Lists only the provinces of human-controlled countries. It fills them in InitEvents rather than
 * on first enable and, when the inspector flag allows, follows the local player's province gains
 * and losses. Each accepted change adds or removes one row, forces the visible rows to reload and
 * re-sorts the list by name.
 */
using UnityEngine;

public class UiProvincePlayerStatisticsList : UiProvinceStatisticsList
{
    protected override void InitializeList()
    {
        // Replaces the base fill of every country's provinces, so only the content height is set
        // here and the rows come from InitEvents.
        RecalculateRectSize();
    }

    public override void InitEvents() {
        var countries = GlobalManager.Instance.Countries.Gplayers;

        for (int i = 0; i < countries.Count; i++)
        {
            var country = countries[i];
            if (country != null && country.IsHumanPlayer)
            {
                foreach (var currentProvince in country.Provinces)
                {
                    AddElement(currentProvince);
                }
            }
        }

        if (UseOnProvinceAddEvent)
        {
            GlobalManager.Instance.Player.OnProvinceGet += OnProvinceAdd;
            GlobalManager.Instance.Player.OnProvinceGive += OnProvinceRemove;
        }

        SortValues(ValuesList, 0, false);
    }

    protected override void OnDestroy()
    {
        GlobalManager.Instance.Player.OnProvinceGet -= OnProvinceAdd;
        GlobalManager.Instance.Player.OnProvinceGive -= OnProvinceRemove;
    }

    protected virtual void OnProvinceAdd(PlayerProvince province)
    {
        if (province == null)
        {
            return;
        }

        string provinceId = province.Prov.id;
        // Provinces already listed, matched by id, are skipped so a repeated event adds no
        // duplicate row.
        var elem = ValuesList.Find(obj => obj.Prov.id == provinceId);

        if (elem != null) {
            return;
        }

        AddElement(province);
        RefreshViews();
        SortValues(ValuesList, 0, false);
    }

    private void OnProvinceRemove(PlayerProvince province)
    {
        RemoveElement(province);
        RefreshViews();
        SortValues(ValuesList, 0, false);
    }
}
