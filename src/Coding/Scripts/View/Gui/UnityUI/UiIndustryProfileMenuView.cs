/*
 * Builds one profile view per industry level of the global economy when Start runs, then passes
 * each UpdateMe on to those views.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiIndustryProfileMenuView : UiBasicView
{
	[SerializeField]
	private GameObject industryProfilePrefab;

    [SerializeField]
    private GameObject viewsContainer;

	private List<UiIndustryProfileView> ViewsList
	{
		get;
		set;
	}

	private void Start()
	{
		InitializeGUI();
	}

    private void InitializeGUI()
    {
        List<IndustryLevel> levelList = GlobalManager.Instance.economy.industryLeveles;

		ViewsList = new List<UiIndustryProfileView>();

        // Null levels get no view, and an instance whose prefab lacks UiIndustryProfileView stays
        // in the container but is never loaded or updated.
        foreach (IndustryLevel current in levelList)
        {
            if (current != null)
            {
                GameObject goSector = GameObject.Instantiate(industryProfilePrefab);
                goSector.transform.SetParent(viewsContainer.transform);
                // SetParent keeps the world transform, so the local scale is reset to one
                // afterwards to match the container.
                goSector.transform.localScale = Vector3.one;
                UiIndustryProfileView sectorView = goSector.GetComponent<UiIndustryProfileView>();
                if (sectorView != null)
                {
                    sectorView.LoadIndustryLevel(current);
					ViewsList.Add(sectorView);
                }
            }
        }
    }

	public override void UpdateMe()
	{
		foreach (UiIndustryProfileView current in ViewsList)
		{
			current.UpdateMe();
		}
	}
}
