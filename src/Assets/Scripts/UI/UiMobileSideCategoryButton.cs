/*
 * Category button on a mobile side menu tab page. A click asks the window in Window to select this
 * category, and SetSelected turns its mark and content on or off. Window is assigned from outside;
 * until it is set, clicks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Category button on a tab page of the mobile side menu window: shows its category content.
/// </summary>
public class UiMobileSideCategoryButton : MonoBehaviour
{
    [SerializeField]
    private Button buttonToUse;
    [SerializeField]
    private GameObject categoryContent;
    [SerializeField]
    private GameObject selectedMark;

    public UiMobileSideMenuWindow Window { get; set; }
    public GameObject CategoryContent { get { return categoryContent; } }

    private void Awake()
    {
        // Uses the assigned Button, or else one on this object; with neither, the button gets no
        // click handler.
        Button button = buttonToUse != null ? buttonToUse : GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnCategoryClick);
        }
    }

    public void OnCategoryClick()
    {
        if (Window != null)
        {
            Window.TabSelect(this);
        }
    }

    public void SetSelected(bool isSelected)
    {
        if (selectedMark != null)
        {
            selectedMark.SetActive(isSelected);
        }
        if (categoryContent != null)
        {
            categoryContent.SetActive(isSelected);
        }
    }
}
