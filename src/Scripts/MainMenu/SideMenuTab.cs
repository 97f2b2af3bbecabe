/*
 * Sets up a side-menu tab spawned at runtime. The tab exposes its scroll view, scrollbar and
 * content rect, and carries a panel and an index that other code assigns. AfterSpawn must run once
 * after instantiation. It places the tab under root, resets its transform and hides it. It then
 * registers the tab's teleport elements and tutorial buttons with their managers.
 */
using UnityEngine;

public class SideMenuTab : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.ScrollRect scrollView;
    [SerializeField]
    private UnityEngine.UI.Scrollbar scrollToShow;
    [SerializeField]
    private RectTransform contentRect;

    #region Properties
    public UnityEngine.UI.ScrollRect ScrollView
    {
        get { return scrollView; }
    }

    public UnityEngine.UI.Scrollbar ScrollToShow
    {
        get { return scrollToShow; }
    }

    public RectTransform ContentRect
    {
        get { return contentRect; }
    }

    public UiSidePanelTab TabPanel
    {
        get; set;
    }

    public int Idx
    {
        get; set;
    }
    #endregion

    #region Methods
    public void AfterSpawn(Transform root)
    {
        transform.SetParent(root);
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        gameObject.SetActive(false);

        RectTransform rect = GetComponent<RectTransform>();
        // A zero sizeDelta makes the rect exactly as large as its anchor span, so the tab fills
        // the area its anchors cover inside root.
        rect.sizeDelta = Vector2.zero;

        // includeInactive is true because the tab was deactivated just above; without it, none of
        // its children would be found.
        SideMenuElementToTeleport[] teleportElements = GetComponentsInChildren<SideMenuElementToTeleport>(true);
        ImSideMenu.Instance.AddTeleportElement(teleportElements);

        UiTutorialButton[] tutorialButtons = GetComponentsInChildren<UiTutorialButton>(true);
        for (int i = 0; i < tutorialButtons.Length; i++)
        {
            tutorialButtons[i].LoadReferences();
        }
    }
    #endregion
}
