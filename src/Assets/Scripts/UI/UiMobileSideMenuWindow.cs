/*
 * Shows the mobile side menu panel for one tab and keeps one of that tab's categories selected.
 * ShowTab remembers the tab, opens the panel and selects its first category. TabSelect turns on
 * the given category and turns off every other category of the current tab.
 */
using UnityEngine;

/// <summary>
/// Side menu window of the mobile side panel: shows the page of the selected tab and one category of it.
/// </summary>
public class UiMobileSideMenuWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject mainPanel;

    private UiMobileSideTabButton currentTab;

    public bool IsVisible { get { return mainPanel.activeSelf; } }

    public void ShowTab(UiMobileSideTabButton tab)
    {
        currentTab = tab;
        mainPanel.SetActive(true);
        // If the tab has no category buttons, GetCategoryButton returns null and TabSelect returns
        // early, so category states stay as they were.
        TabSelect(GetCategoryButton(0));
    }

    public void Hide()
    {
        mainPanel.SetActive(false);
    }

    public UiMobileSideCategoryButton GetCategoryButton(int index)
    {
        if (currentTab == null || index < 0 || index >= currentTab.CategoryButtons.Count)
        {
            return null;
        }
        return currentTab.CategoryButtons[index];
    }

    public void TabSelect(UiMobileSideCategoryButton categoryButton)
    {
        if (currentTab == null || categoryButton == null)
        {
            return;
        }
        foreach (UiMobileSideCategoryButton category in currentTab.CategoryButtons)
        {
            category.SetSelected(category == categoryButton);
        }
    }
}
