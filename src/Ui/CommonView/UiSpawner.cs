using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class responsible for view spawning and ordering.
/// </summary>
public class UiSpawner : MonoBehaviour
{
    /// <summary>
    /// Parent for every spawned element. SetParent keeps the world transform, so local scale is
    /// reset to one after parenting.
    /// </summary>
    [SerializeField]
    private Transform spawnPlace;

    [SerializeField]
    private List<Transform> firstStageSpawnElemnts =
        new List<Transform>();

    [SerializeField]
    private List<Transform> secondStageSpawnElemnts =
        new List<Transform>();

    private List<Transform> firstSpawnedElemnts = new List<Transform>();

    private List<Transform> secondSpawnedElemnts = new List<Transform>();

    /// <summary>
    /// Holds the elements of both stages. Each spawn re-sorts all of them, including first-stage
    /// elements that are hidden.
    /// </summary>
    private List<Transform> allListSpawned = new List<Transform>();

    /// <summary>
    /// Behaves like a Prefab Spawner.
    /// </summary>
    /// <param name="spawnList">Element to spawn.</param>
    /// <param name="listToAddSpawned">Respawn adding.</param>
    private void SpawnList(
        List<Transform> spawnList, List<Transform> listToAddSpawned)
    {
        // Read once, so every element in this list gets the same prefab choice.
        bool isMobile = GlobalManager.Instance.IsRunningOnMobile();
        UnityUiRoot unityUiRoot = UnityUiRoot.Instance;

        foreach (Transform element in spawnList)
        {
            if (element == null)
            {
                continue;
            }

            Transform correctPrefab = GetObjectToSpawn(element, isMobile);

            Transform newObject = Instantiate(correctPrefab);

            newObject.SetParent(this.spawnPlace);
            // Reset because SetParent keeps the world transform and can leave a scale other than
            // one.
            newObject.transform.localScale = Vector3.one;

            RectTransform newObjRect = newObject.GetComponent<RectTransform>();

            if (newObjRect != null)
            {
                newObjRect.anchoredPosition = Vector2.zero;
            }

            var bascicView = newObject.GetComponent<UiBaseWindow>();

            if (bascicView != null)
            {
                switch (bascicView.PlacementType)
                {
                    case UiBaseWindow.CanvasPlacement.DEFAULT:
                        break;

                    case UiBaseWindow.CanvasPlacement.FULLSCREEEN:
                        unityUiRoot.MoveWindowToFullscreenCanvas(
                            newObject.gameObject);
                        break;

                    case UiBaseWindow.CanvasPlacement.OVERLAY:
                        unityUiRoot.MoveToOverlayCanvas(newObject.gameObject);
                        break;
                    default:
                        break;
                }
            }

            listToAddSpawned.Add(newObject);
            // The object is kept here even after it moves to another canvas. SetSiblingIndex then
            // orders it within its new parent.
            allListSpawned.Add(newObject);
        }

        // List.Sort is not stable, so windows that compare equal (result 0) may swap places
        // between spawns.
        allListSpawned.Sort(this.CompareWindowsDepth);

        for (int i = 0; i < allListSpawned.Count; i++)
        {
            // Later siblings draw on top. Three windows sorted as ElementOnScreen, MainWindow,
            // ImportantMainWindow get indices 0, 1 and 2, so ImportantMainWindow draws last.
            allListSpawned[i].SetSiblingIndex(i);
        }

        if (GlobalManager.Instance != null &&
            GlobalManager.Instance.tutorials != null)
        {
            GlobalManager.Instance.tutorials.NotifyTutorialHint();
        }

        // Runs after the end of this frame, so the fixed window order below overrides the sorted
        // order.
        StartCoroutine(FixDepths());
    }

    /// <summary>
    /// Gets the correct object to spawn which should 
    /// include check if running on mobile.
    /// </summary>
    /// <returns>
    /// The original Prefab or mobile prefab version 
    /// depending of click method.
    /// </returns>
    /// <param name="orginalPrefab">Orginal prefab.</param>
    /// <param name="runInMobiel">Should use mobile.</param>
    private Transform GetObjectToSpawn(Transform orginalPrefab, bool runInMobiel)
    {
        // Check for ui element to spawn
        UiElementToSpawn uiElement = orginalPrefab.GetComponent<UiElementToSpawn>();

        // If UiElementToSpawn is present it decides alone, and the side bar check is never
        // reached.
        if (uiElement != null)
        {
            // This object have mobile altrenative with different click callback.
            if (uiElement.AlternativeMobilePrefab != null && runInMobiel)
            {
                return uiElement.AlternativeMobilePrefab.transform;
            }
            else
            {
                return orginalPrefab;
            }
        };


        // Check for UI navgiation button.
        UiSideNotificationBar bar = orginalPrefab.GetComponent<UiSideNotificationBar>();

        if (runInMobiel && bar != null && bar.MobileAlternativePrefab != null)
        {
            return bar.MobileAlternativePrefab.transform;
        }

        return orginalPrefab;
    }

#region Depth_Changes

    /// <summary>
    /// Fixes the depths of views after spawn.
    /// </summary>
    private IEnumerator FixDepths()
    {
        yield return new WaitForEndOfFrame();

        UnityUiRoot m_uiRoot = UnityUiRoot.Instance;
        UIContextViewMenu contextViewMenu = m_uiRoot.ContextViewMenu;
        UiMilitaryUnitBuyWindow buyWindow = m_uiRoot.UnitBuyWindow;
        UiTooltip tooltip = m_uiRoot.Tooltip;
        UiCircleMenuRoot circleMenu = m_uiRoot.StartCircleRoot;
        UiOptionsWindow optionsTrans = m_uiRoot.OptionsWindow;
        UiPopup okTrans = m_uiRoot.PopupWindow;

        // Context Menu should be under buy window!
        if (contextViewMenu != null && buyWindow != null)
        {
            // When both share a parent, the context menu ends directly beneath the buy window. For
            // example, context at 0 and buy at 5: context goes to 4 and buy shifts to 5.
            contextViewMenu.transform.SetSiblingIndex(
                buyWindow.transform.GetSiblingIndex() - 1);
        }

        // Options window under ok window
        if (optionsTrans != null && okTrans != null)
        {
            optionsTrans.transform.SetSiblingIndex(
                okTrans.transform.GetSiblingIndex() - 1);
        }

        // Tooltip should be top-most window always
        if (tooltip != null)
        {
            // The tooltip is moved to the overlay canvas first, so SetAsLastSibling applies within
            // that canvas.
            m_uiRoot.MoveToOverlayCanvas(tooltip.gameObject);
            tooltip.transform.SetAsLastSibling();
        }

        if (circleMenu != null)
        {
            // First sibling draws beneath the others under the same parent.
            circleMenu.transform.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// Comparator to order windows during spawning 
    /// (deep tree tranform doesn't work well with canvas).
    /// </summary>
    /// <param name="firstView">First view to compare.</param>
    /// <param name="nextView">Second view</param>
    /// <returns>
    /// Less than zero if the first view should be placed before the 
    /// second view.
    /// </returns>
    int CompareWindowsDepth(Transform firstView, Transform nextView)
    {
        var basicViewFirst = firstView.GetComponent<UiBaseWindow>();
        var basicViewNext = nextView.GetComponent<UiBaseWindow>();

        // Overall order: ElementOnScreen, then MainWindow, then other types, then
        // ImportantMainWindow. Two different types that match none of the checks compare as equal.
        if (basicViewFirst != null && basicViewNext != null)
        {
            if (basicViewFirst.WindowType == basicViewNext.WindowType)
            {
                // Same type: lower DisplayPriority sorts first, so the higher one draws on top.
                return basicViewFirst.DisplayPriority.CompareTo(
                    basicViewNext.DisplayPriority);
            }

            if (basicViewFirst.WindowType == UiBaseWindow.WindowsType.ElementOnScreen &&
                basicViewNext.WindowType != UiBaseWindow.WindowsType.ElementOnScreen)
            {
                return -1;
            }

            if (basicViewFirst.WindowType != UiBaseWindow.WindowsType.ElementOnScreen &&
                basicViewNext.WindowType == UiBaseWindow.WindowsType.ElementOnScreen)
            {
                return 1;
            }

            if (basicViewFirst.WindowType == UiBaseWindow.WindowsType.ImportantMainWindow &&
                basicViewNext.WindowType != UiBaseWindow.WindowsType.ImportantMainWindow)
            {
                return 1;
            }

            if (basicViewFirst.WindowType != UiBaseWindow.WindowsType.ImportantMainWindow &&
                basicViewNext.WindowType == UiBaseWindow.WindowsType.ImportantMainWindow)
            {
                return -1;
            }

            if (basicViewFirst.WindowType == UiBaseWindow.WindowsType.MainWindow &&
                basicViewNext.WindowType != UiBaseWindow.WindowsType.MainWindow)
            {
                return -1;
            }

            if (basicViewFirst.WindowType != UiBaseWindow.WindowsType.MainWindow &&
                basicViewNext.WindowType == UiBaseWindow.WindowsType.MainWindow)
            {
                return 1;
            }

            return 0;
        }
        else
        {
            // Both lacking UiBaseWindow compare equal. An element without one sorts before a
            // window.
            if (basicViewFirst == basicViewNext)
            {
                return 0;
            }

            return basicViewFirst == null ? -1 : 1;
        }
    }
#endregion

    /// <summary>
    /// Displays or hides all elements on lists.
    /// </summary>
    /// <param name="listToHide">The list containing the elements to hide.</param>
    /// <param name="show">Determines whether the elements 
    /// should be displayed or hidden.</param>
    private void SwitchElemntsOnList(List<Transform> listToHide, bool show)
    {
        foreach (Transform element in listToHide)
        {
            element.gameObject.SetActive(show);
        }
    }

    // Public functions

    /// <summary>
    /// Responder calls this function to spawn UI (first step).
    /// </summary>
    public void SpawnFirstStageGui()
    {
        // An empty result, from an empty or all-null list, makes every call spawn again, re-sort
        // and start FixDepths.
        if (firstSpawnedElemnts.Count == 0)
        {
            SpawnList(firstStageSpawnElemnts, firstSpawnedElemnts);
        }
        else
        {
            SwitchElemntsOnList(firstSpawnedElemnts, true);
        }
    }

    /// <summary>
    /// Responder calls this function on second start to spawn UI (second step).
    /// </summary>
    public void SpawnSecondStageGui()
    {
        // First-stage elements are hidden before the second stage appears, including when the
        // second stage is reused.
        SwitchElemntsOnList(firstSpawnedElemnts, false);

        if (secondSpawnedElemnts.Count == 0)
        {
            this.SpawnList(secondStageSpawnElemnts, secondSpawnedElemnts);
        }
        else
        {
            SwitchElemntsOnList(secondSpawnedElemnts, true);
        }
    }
}
