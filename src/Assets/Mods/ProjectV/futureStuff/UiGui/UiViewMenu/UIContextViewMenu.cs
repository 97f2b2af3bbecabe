/*
 * Drives the map-context menu: tab buttons pick which view the shared MapContextView shows, and
 * panels show relation or unrest details for the selected country or province. OnStart sets the
 * politic view, lights its tab and subscribes to province selection on the camera selector, which
 * re-applies the current view so the panels follow the new selection. Each tab handler goes
 * through SetMapContex, which refuses changes while a special selection view is active, then
 * updates the tabs and panels. Update rewrites the label text every frame from the camera
 * selector's selected player and province.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIContextViewMenu : UiBaseWindow
{
    /// <summary>
    /// Pairs a context view with the tab button that is lit while that view is current; filled in
    /// through the inspector.
    /// </summary>
    [System.Serializable]
    public class ContexCategory
    {
        public MapContextView.ContexView type;
        public UITabButton UITabButton;
    }

    public ContexCategory[] categories;
    public GameObject contexRelationRoot;
    public UiParameterIconBar contexRelationBar;
    public Text contexRelationLabel;

    public GameObject contexTradeRoot;
    public Text contexTraceLabel;

    public GameObject contexSocialRoot;
    public UiParameterIconBar contexSocialBar;
    public Text contexSocialLabel;

    /// <summary>
    /// Unrest values are fractions, so they are multiplied by this before being formatted with no
    /// decimals.
    /// </summary>
    float percentageBase = 100;
    string floatPrecision = "F0";

    public override void OnSpawn()
    {
        // Registers this instance on the UI root so other code can reach the menu once it is
        // spawned.
        UnityUiRoot.Instance.ContextViewMenu = this;
    }

    void Update()
    {
        // Labels are rebuilt every frame, so they follow changes in selection and values without
        // any events.
        ShowContexLabel();
    }

    protected override void OnStart()
    {
        GlobalManager.Instance.WorldData.MapContextView.SetContext(MapContextView.ContexView.POLITIC);
        SetContextButtons(MapContextView.ContexView.POLITIC);
        // Selecting a province re-runs SetMapContex with the current view, which refreshes the
        // icon bars for the new province.
        GlobalManager.Instance.camSelector.OnSelectProvince += SelectProvince;
        SetupFonts(transform);
    }

    void ShowContexLabel()
    {
        GlobalManager globalMgr = GlobalManager.Instance;
        CameraController camSelector = globalMgr.camSelector;

        // Without a camera selector there is no selection to read, so the labels are left as they
        // are.
        if (camSelector == null)
            return;

        GlobalPlayer humanPlayer = globalMgr.Player;

        GlobalPlayer selectedPlayer = camSelector.SelectedPlayer;
        PlayerProvince province = camSelector.SelectedPlayerProvince;
        
        if (selectedPlayer != null)
        {
            bool sameCountry = selectedPlayer == humanPlayer;
            MapContextView.ContexView currentContex = globalMgr.WorldData.MapContextView.CurrentContex;
            if (currentContex == MapContextView.ContexView.RELATION)
            {
                // The relation label and panel apply only to a foreign country; selecting the
                // human player's own country hides the panel.
                if (!sameCountry)
                {
                    contexRelationLabel.text = globalMgr.relations.GetPlayerRelationString(humanPlayer, selectedPlayer);
                    if (!contexRelationRoot.gameObject.activeSelf)
                    {
                        contexRelationRoot.gameObject.SetActive(true);
                    }
                }
                else if (contexRelationRoot.gameObject.activeSelf)
                {
                    contexRelationRoot.gameObject.SetActive(false);
                }
            }
            else if (currentContex == MapContextView.ContexView.COMERCE)
            {

            }
            else if (currentContex == MapContextView.ContexView.SOCIETY)
            {
                if (province != null)
                {
                    float unhappy = province.CurrentUnhappy;
                    float unhappyTarget = province.TotalUnhappyTarget;
                    // With unrest at or below zero the label keeps its previous text, unless the
                    // debug flag asks for it to be shown anyway.
                    if (unhappy > 0  || globalMgr.relations.debugShowUnhappyBelowZero)
                    {
                        // Example: unhappy 0.254 and target 0.4 give "25% -> 40%".
                        contexSocialLabel.text = string.Format(
                            "{0}% -> {1}%",
                            (unhappy * percentageBase).ToString(floatPrecision),
                            (unhappyTarget * percentageBase).ToString(floatPrecision));
                    }
                }
                else
                {
                    // Having no selected province reads as zero unrest.
                    contexSocialLabel.text = "0%";
                }
            }
        }
    }

    private void SelectProvince(ProvinceOnMap province, bool contexButton)
    {
        SetMapContex(GlobalManager.Instance.WorldData.MapContextView.CurrentContex);
    }

    public void ContexMapTerrain()
    {
        SetMapContex(MapContextView.ContexView.TERRAIN);
    }

    public void ContexMapPolitic()
    {
        SetMapContex(MapContextView.ContexView.POLITIC);
    }

    public void ContexMapRelation()
    {
        SetMapContex(MapContextView.ContexView.RELATION);
    }

    public void ContexMapSociety()
    {
        SetMapContex(MapContextView.ContexView.SOCIETY);
    }

    public void ContexMapComerce()
    {
        SetMapContex(MapContextView.ContexView.COMERCE);
    }

    public void ContexMapScore()
    {
        SetMapContex(MapContextView.ContexView.SCORE);
    }

    public void SetMapContex(MapContextView.ContexView contex)
    {
        MapContextView mapContext = GlobalManager.Instance.WorldData.MapContextView;
        // The guard checks the view in effect now, not the requested one, so while any of
        // specialContexts is active every tab press is ignored until that view is left.
        if (CanSelectContext(mapContext.CurrentContex))
        {
            GlobalManager.Instance.WorldData.MapContextView.SetContext(contex);
            SetContextButtons(contex);
            SetIconBarContex(contex);
        }
    }

    private static MapContextView.ContexView[] specialContexts = new MapContextView.ContexView[]
    {
         MapContextView.ContexView.ACCQUIRE,
         MapContextView.ContexView.MAKE_CORE_PROVINCE,
         MapContextView.ContexView.LIBERATE_NEGOTIATIONS,
         MapContextView.ContexView.LIBERATE,
         MapContextView.ContexView.STOCK_EXCHANGE_PLAYER_SELECTION,
    };

    /// <summary>
    /// Returns false for any view in specialContexts and true for every other view.
    /// </summary>
    private bool CanSelectContext(MapContextView.ContexView context)
    {
        for (int i = 0; i < specialContexts.Length; i++)
        {
            if (context == specialContexts[i])
                return false;
        }
        return true;
    }

    void SetIconBarContex(MapContextView.ContexView contex)
    {
        PlayerProvince playerProvince = GlobalManager.Instance.camSelector.SelectedPlayerProvince;
        // Without a selected province that has a map instance, the panels keep their current
        // visibility.
        if (playerProvince == null || playerProvince.InstanceOnMap == null)
            return; 

        ProvinceOnMap province = playerProvince.InstanceOnMap; 
        // All three panels are hidden first so that only the one for the chosen view can end up
        // active.
        contexRelationRoot.gameObject.SetActive(false);
        contexTradeRoot.gameObject.SetActive(false);
        contexSocialRoot.gameObject.SetActive(false);

        switch (contex)
        {
            case MapContextView.ContexView.RELATION:
                contexRelationRoot.gameObject.SetActive(true);
                if (province != null)
                {
                    contexRelationBar.Refresh(province, false);
                }
                break;
            case MapContextView.ContexView.COMERCE:
                contexTradeRoot.gameObject.SetActive(false);
                break;
            case MapContextView.ContexView.SOCIETY:
                // && binds tighter than ||, so the debug flag alone shows the panel even when the
                // province has no unrest.
                if (playerProvince != null && playerProvince.CurrentUnhappy > 0 || GlobalManager.Instance.relations.debugShowUnhappyBelowZero)
                {
                    contexSocialRoot.gameObject.SetActive(true);
                    if (province != null)
                    {
                        contexSocialBar.Refresh(province, false);
                    }
                }
                break;
        }
    }

    void SetContextButtons(MapContextView.ContexView contex)
    {
        // The panels follow the view stored in MapContextView, which SetMapContex and OnStart set
        // just before calling here, while the tabs follow the argument.
        SetIconBarContex(GlobalManager.Instance.WorldData.MapContextView.CurrentContex);
        foreach (ContexCategory category in categories)
        {
            // Each tab whose type equals contex is lit and every other tab is unlit; a view with
            // no matching category leaves all tabs unlit.
            bool isCurrent = category.type == contex;
            category.UITabButton.Active = isCurrent;
        }
    }
}
