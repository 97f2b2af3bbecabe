/*
 * Keeps a side panel's background sized to the window and routes jump requests to registered
 * teleport elements. Awake registers the instance as a static singleton and disables the component
 * when GlobalManager reports a mobile run, which stops Update from resizing. Elements must be
 * added with AddTeleportElement before SetupTeleporters or SetupTeleportersForMobile is called,
 * since both only touch elements already in the list. TeleportToElement then looks them up by id.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Class used to take care of Side Panel in the upedate game
/// </summary>
public class ImSideMenu : MonoBehaviour
{
    [SerializeField]
    private UiSidePanelTabPanel tabPanel;

    [SerializeField]
    private RectTransform backgroundPanel;

    private static ImSideMenu instance;
    public static ImSideMenu Instance
    {
        get
        {
            return instance;
        }
    }

    private int prevWindowHeight;

    [SerializeField]
    private int spaceAboveSidePanel = 300;

    private List<SideMenuElementToTeleport> elementsToTeleport = new List<SideMenuElementToTeleport>();


    private void Awake()
    {
        instance = this;

        if(GlobalManager.Instance.IsRunningOnMobile())
        {
            enabled = false;
        }
    }

    void Update()
    {        
        // prevWindowHeight starts at 0, so the first frame resizes; after that only a change of
        // Screen.height does. Example: height 1080, spaceAboveSidePanel 300 and scale 1 give a
        // panel height of 780.
        if( prevWindowHeight != Screen.height)
        {
            float scale = 1f;
            if (GlobalManager.IsRunningOnMobileStatic())
            {
                scale = GameLayout.Instance.GuiScale * GameLayout.Instance.SideMenuHeightScaleForMobile;
            }
            
            Vector2 newSize = backgroundPanel.sizeDelta;            
            newSize.y = (Screen.height - spaceAboveSidePanel) * scale;
            backgroundPanel.sizeDelta = newSize;
            prevWindowHeight = Screen.height;
        }        
    }

    /// <summary>
    /// Calle on game start to find all elements able to teleport, and define their tabs.
    /// </summary>
    public void SetupTeleporters()
    {
        foreach(SideMenuElementToTeleport element in elementsToTeleport)
        {
            // The search includes inactive objects, and the first tab returned becomes the
            // element's tab; elements with no tab above them are left unchanged.
            SideMenuTab [] elementOwnerTab = element.GetComponentsInParent<SideMenuTab>(true);
            if (tabPanel != null && elementOwnerTab != null && elementOwnerTab.Length>0)
            {
                element.CurrTab = tabPanel.GetTabFromRoot(elementOwnerTab[0].gameObject);
            }
        }
    }

    public void SetupTeleportersForMobile(UiMobileSideButtonsPanel sidePanel)
    {
        foreach (SideMenuElementToTeleport element in elementsToTeleport)
        {
            element.MobileSidePanel = sidePanel;
        }
    }

    public void AddTeleportElement(SideMenuElementToTeleport[] teleportsList)
    {
        for(int i=0; i< teleportsList.Length; i++)
        {
            elementsToTeleport.Add(teleportsList[i]);
        }
    }

    public void TeleportToElement(string id)
    {
        // The list accepts duplicate ids, so Find takes the first match; an unknown id does
        // nothing.
        SideMenuElementToTeleport element = elementsToTeleport.Find(elm => elm.TeleportId == id);

        if (element != null)
        {
            element.Teleport();
        }

    }

}
