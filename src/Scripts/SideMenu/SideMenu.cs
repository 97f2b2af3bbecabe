/*
 * Registers itself with the main menu on spawn. It subscribes to province selection at Start and
 * unsubscribes on destroy. When a foreign player is selected, it switches to the other-country tab
 * and remembers the tab that was open. When the selection returns to the local player or to none,
 * it restores that remembered tab.
 */
using UnityEngine;

public class SideMenu : BaseGuiSpawnElement
{
    #region Constructors
    #endregion

    #region Fields
    private GlobalPlayer prevSelectPlayer;
    public GrowChartTexture chartTexture;
    public TabMenu tabMenu;
    public TabButton otherCountryButton;
    private TabButton curSelectTab;
    private TabButton prevSelectTab;
    public ProjectsMenu projectsTabRoot;
    public UILabel worldGrow;
    public float chartTextureScale = 10.0f;
    #endregion

    #region Properties
    #endregion

    #region Methods
    public override void OnSpawn(MainMenu mainMenu)
    {
        mainMenu.SideMenu = this;
    }

    private void Start()
    {
        chartTexture.Init();
        // This handler is removed in OnDestroy so the selector does not keep calling a destroyed
        // menu.
        GlobalManager.Instance.camSelector.OnSelectProvince += SelectProvince;
        projectsTabRoot.OnStart();

        SetupFonts(transform);
    }

    void OnDestroy()
    {
        GlobalManager.Instance.camSelector.OnSelectProvince -= SelectProvince;
    }

    void SelectProvince(ProvinceOnMap province, bool contex)
    {
        GlobalPlayer wPlayer = GlobalManager.Instance.camSelector.SelectedPlayer;
        if (wPlayer != null && wPlayer != GlobalManager.Instance.Player)
        {
            // The open tab is remembered only when the selected player changes, so repeated clicks
            // on the same foreign player keep the tab from before that player was selected.
            if (prevSelectPlayer != wPlayer)
            {
                prevSelectTab = tabMenu.CurrTabButton;
            }
            curSelectTab = otherCountryButton;
            tabMenu.SwitchTab(curSelectTab);
        }
        else
        {
            // The remembered tab is restored only when the selection changes, and only if a tab
            // was ever remembered.
            if (prevSelectPlayer != wPlayer)
            {
                if (prevSelectTab != null)
                {
                    curSelectTab = prevSelectTab;
                    tabMenu.SwitchTab(curSelectTab);
                }
            }
        }
        prevSelectPlayer = wPlayer;
    }
    #endregion
}
