/*
 * Drives the map context menu. Tab buttons choose the active map context view, and a small icon
 * bar shows a value for the selected player in the relation, commerce and society views. Start
 * sets the politic view and subscribes to province selection. Each FixedUpdate rewrites the
 * visible label from the selected player and province, and selecting a province re-applies the
 * current view so the icon bar matches the new selection. No view change is applied while the map
 * is in the acquire or liberate view.
 */
using UnityEngine;
using System;

public class ContexViewMenu : BaseGuiSpawnElement
{
    public ContexCategory[] categories;

    public GameObject contexRelationRoot;
    public UILabel contexRelationLabel;
    
    public GameObject contexTradeRoot;
    public UILabel contexTraceLabel;

    public GameObject contexSocialRoot;
    public UILabel contexSocialLabel;

    /// <summary>
    /// Pairs a context view with the tab button that is highlighted when that view is active; it is
    /// serializable so it can be filled in the Inspector.
    /// </summary>
    [Serializable]
    public class ContexCategory
    {
        public MapContextView.ContexView type;
        public TabButton tabButton;
    }

    public override void OnSpawn(MainMenu mainMenu)
    {
        // Registers itself with the main menu when spawned.
        mainMenu.ContexMenu = this;
    }

    /// <summary>
    /// Runs at the physics rate, so the label follows relation, trade and unrest changes without
    /// any event.
    /// </summary>
    void FixedUpdate()
    {
        ShowContexLabel();
    }

    /// <summary>
    /// Values are shown as percents with one decimal, so 0.125 becomes 12.5.
    /// </summary>
    float percentageBase = 100f;
    string floatPrecision = "F1";

    void Start()
    {
        // The map opens on the politic view with its tab highlighted.
        GlobalManager.Instance.WorldData.MapContextView.SetContext(MapContextView.ContexView.POLITIC);
        SetContextButtons(MapContextView.ContexView.POLITIC);

        GlobalManager.Instance.camSelector.OnSelectProvince += SelectProvince;
    }

    private void ShowContexLabel()
    {
        CameraController controller = GlobalManager.Instance.camSelector;
        if (controller == null)
            return;

        GlobalPlayer humanPlayer = GlobalManager.Instance.Player;
        GlobalPlayer otherPlayer = GlobalManager.Instance.camSelector.SelectedPlayer;
        PlayerProvince prov = GlobalManager.Instance.camSelector.SelectedPlayerProvince;

        if (otherPlayer != null)
        {
            // Relation and trade are shown relative to the human player; when the selected player
            // is the human player, a fixed value or its own value is used instead.
            bool isHumanPlayer = otherPlayer == humanPlayer;

            MapContextView.ContexView currContex = GlobalManager.Instance.WorldData.MapContextView.CurrentContex;
            if (currContex == MapContextView.ContexView.RELATION)
            {
                if (!isHumanPlayer)
                {
                    contexRelationLabel.text = GlobalManager.Instance.relations.GetPlayerRelation(humanPlayer, otherPlayer).ToString(floatPrecision);
                }
                else
                {
                    // The human player's relation with itself is shown as 100.
                    contexRelationLabel.text = (100f).ToString(floatPrecision);
                }
            }
            else if (currContex == MapContextView.ContexView.COMERCE)
            {
                if (!isHumanPlayer)
                {
                    // Other players show their trade share with the human player, and the human
                    // player shows its own export efficiency; both are multiplied by 100.
                    contexTraceLabel.text = string.Format("{0}%", (humanPlayer.Economy.ExportEffiency.GetTradeReltion(otherPlayer).TradeShareTotal * percentageBase).ToString(floatPrecision));
                }
                else
                {
                    contexTraceLabel.text = string.Format("{0}%", (otherPlayer.Economy.ExportEffiency * percentageBase).ToString(floatPrecision));
                }
            }
            else if(currContex == MapContextView.ContexView.SOCIETY && prov != null)
            {
                float unhappier = prov.CurrentUnhappy;
                float targetUnhappier = prov.TotalUnhappyTarget;

                // The social label is only rewritten while unhappiness is above zero. It shows
                // current and target percents, so 0.1 and 0.25 give "10.0% -> 25.0%".
                if (unhappier > 0)
                {
                    contexSocialLabel.text = string.Format("{0}% -> {1}%", (unhappier * percentageBase).ToString(floatPrecision), (targetUnhappier * percentageBase).ToString(floatPrecision));
                }
            }
        }
    }

    private void SelectProvince(ProvinceOnMap province, bool contexButton)
    {
        // Re-applies the current view so the society icon reflects the newly selected province's
        // unhappiness.
        SetMapContex(GlobalManager.Instance.WorldData.MapContextView.CurrentContex);
    }

    //--------------------------------
    #region Contex view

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

    #endregion //----------------------

    private void SetMapContex(MapContextView.ContexView contex)
    {
        MapContextView view = GlobalManager.Instance.WorldData.MapContextView;
        // While acquiring or liberating, tab presses and province selection change nothing.
        if(view.CurrentContex != MapContextView.ContexView.ACCQUIRE && view.CurrentContex != MapContextView.ContexView.LIBERATE)
        {
            GlobalManager.Instance.WorldData.MapContextView.SetContext(contex);
            SetContextButtons(contex);
            SetIconBarContex(contex);
        }
    }

    /// <summary>
    /// All three roots are hidden first, then at most one is shown; the society root also needs a
    /// selected province with unhappiness above zero.
    /// </summary>
    private void SetIconBarContex(MapContextView.ContexView contex)
    {
        PlayerProvince province = GlobalManager.Instance.camSelector.SelectedPlayerProvince;
        contexRelationRoot.gameObject.SetActive(false);
        contexTradeRoot.gameObject.SetActive(false);
        contexSocialRoot.gameObject.SetActive(false);
        switch (contex)
        {
            case MapContextView.ContexView.RELATION:
                contexRelationRoot.gameObject.SetActive(true);
                break;
            case MapContextView.ContexView.COMERCE:
                contexTradeRoot.gameObject.SetActive(true);
                break;
            case MapContextView.ContexView.SOCIETY:
                if (province != null && province.CurrentUnhappy > 0) contexSocialRoot.gameObject.SetActive(true);
                break;
        }
    }

    private void SetContextButtons(MapContextView.ContexView contex)
    {
        // The icon bar uses the map's current view, which callers have just set, while the tab
        // loop below uses the argument.
        SetIconBarContex(GlobalManager.Instance.WorldData.MapContextView.CurrentContex);

        foreach(ContexCategory category in categories)
        {
            // Tabs whose type matches the view are active; all others are turned off.
            category.tabButton.Active = category.type == contex;
        }
    }
}
