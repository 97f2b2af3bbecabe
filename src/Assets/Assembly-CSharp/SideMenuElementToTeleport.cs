/*
 * Side-menu entry that scrolls or switches the side menu to itself when Teleport is called. When a
 * UiSidePanelTab is assigned through CurrTab, it turns its own vertical offset inside that tab
 * into a 0 to 1 scroll value and passes it to the tab. Otherwise, when a mobile tab is set, it
 * selects that tab on MobileSidePanel and then the category button at MobileCategoryIdx.
 * MobileSidePanel must be set whenever MobileTab is.
 */
using UnityEngine;

public class SideMenuElementToTeleport : MonoBehaviour {
    [SerializeField]
    private string teleportId;

    private UiSidePanelTab currTab;
    private RectTransform viewportTab;

    private UiMobileSideButtonsPanel mobileSIdePanel;
    private UiMobileSideTabButton mobileTab;
    private int mobileCategoryIdx;



    /// <summary>
    /// Last computed scroll value. It starts at 1 and keeps its previous value while no tab is
    /// assigned.
    /// </summary>
    private float currPos = 1f;

    public string TeleportId
    {
        get
        {
            return teleportId;
        }
    }

    public UiSidePanelTab CurrTab
    {
        get
        {
            return currTab;
        }
        set
        {
            currTab = value;
            // Caches the tab's RectTransform for GetScrollPosUpdate. Assigning null leaves the old
            // cached value in place.
            if (currTab != null) {
                viewportTab = currTab.gameObject.GetComponent<RectTransform>();
            }
        }
    }

    public ImSideMenu SideMenu
    {
        get
        {
            return ImSideMenu.Instance;
        }
    }

    public UiMobileSideButtonsPanel MobileSidePanel
    {
        get
        {
            return mobileSIdePanel;
        }
        set
        {
            mobileSIdePanel = value;
        }
    }

    public UiMobileSideTabButton MobileTab
    {
        get
        {
            return mobileTab;
        }
        set
        {
            mobileTab = value;
        }
    }

    public int MobileCategoryIdx
    {
        get
        {
            return mobileCategoryIdx;
        }
        set
        {
            mobileCategoryIdx = value;
        }
    }

    public float GetScrollPosUpdate()
    {
        if (currTab != null) {
            float height = currTab.PanelHeight;
            // Example: a 200 unit vertical gap with PanelHeight 1000 gives 0.2. A sizeDelta.y of
            // 300 adds 0.3, giving 0.5, which is clamped and then inverted to 0.5.
            currPos = Mathf.Abs(currTab.TransRect.transform.position.y - transform.position.y) / height;
            currPos += viewportTab.sizeDelta.y / height;
            currPos = Mathf.Clamp01(currPos);
            currPos = 1f - currPos;
        }

        return currPos;
    }

    public void Teleport()
    {
        if (CurrTab != null) {
            GetScrollPosUpdate();
            CurrTab.ActivateObject(currPos);
        }
        else if (MobileTab != null) {
            MobileSidePanel.TabSelect(MobileTab, false);
            
            // The category lookup may return null, and then only the tab selection above applies.
            UiMobileSideCategoryButton categoryButton = MobileSidePanel.SideMenuWindow.GetCategoryButton(mobileCategoryIdx);
            if (categoryButton != null) { 
                MobileSidePanel.SideMenuWindow.TabSelect(categoryButton);
            }
        }
    }
}
