/*
 * Keeps every item in ValuesList but creates only enough row objects to cover the viewport, plus
 * five spare rows above and below. Each FixedUpdate finds the first visible item from the
 * content's vertical offset and, when that index changes, reassigns pooled rows to the items
 * around it. Setting PreviousFirstVisibleIndex to -1 forces that reassignment on the next tick.
 * AddElement and RemoveElement resize the content so the scroll range matches the item count,
 * while subclasses supply the fill in InitializeList and the ordering in the protected SortValues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiScrollingView<T> : MonoBehaviour
{
    [SerializeField]
    private GameObject rowObjectPrefab;

    [SerializeField]
    private Scrollbar currentScroll;

    [SerializeField]
    private Mask viewMask;

    [SerializeField]
    private RectTransform viewportObject;

    [SerializeField]
    private List<UiStatisticsColumnButton> buttonsList = new List<UiStatisticsColumnButton>();

    /// <summary>
    /// Number of extra rows loaded beyond each edge of the visible range.
    /// </summary>
    private int additionalPool = 5;

    protected System.Collections.Generic.List<T> valuesList = new System.Collections.Generic.List<T>();

    public List<T> ValuesList
    {
        get
        {
            return valuesList;
        }
    }

    
    protected bool IsInitialized { get; private set; }

    /// <summary>
    /// Read by the Compare helpers; when true they swap the operands of each comparison.
    /// </summary>
    protected bool SortAscending { get; set; }

    protected List<IUiScrollingElement<T>> AvailableObjects { get; set; }

    private Queue<IUiScrollingElement<T>> InvisibleElements { get; set; }
    private int MaxObjectCount { get; set; }

    protected float ObjectHeight { get; private set; }

    private RectTransform CurrentRect { get; set; }

    private int PreviousFirstVisibleIndex { get; set; }

    private int ObjectsPerPage { get; set; }

    private void FixedUpdate()
    {
        RecalculateObjectsPerPage();

        // Example: rows 40 high and content moved up by 130 give floor(3.25) = 3 as the first
        // visible item.
        int firstVisibleElement = Mathf.FloorToInt(CurrentRect.localPosition.y / ObjectHeight);
        firstVisibleElement = Mathf.Clamp(firstVisibleElement, 0, ValuesList.Count - 1);

        // With 10 rows per page, that example yields items 3 to 12, clamped to the last item.
        int lastVisibleElement = Mathf.Clamp(firstVisibleElement + ObjectsPerPage - 1, 0, ValuesList.Count - 1);

        // Nothing is reassigned while the top item stays the same, unless the list is empty.
        if (PreviousFirstVisibleIndex == firstVisibleElement && ValuesList.Count != 0)
        {
            return;
        }

        if (ValuesList.Count == 0)
        {
            RecalculateRectSize();
        }

        // The bounds are widened by the pool and used as a half-open range, so with at least 17
        // items the example loads 0 to 16 (3 − 5 clamps to 0, and 12 + 5 = 17 is exclusive). With
        // an empty list both bounds clamp to 0, so every pooled row is deactivated.
        int firstVisibleWithPool = Mathf.Clamp(firstVisibleElement - additionalPool, 0, ValuesList.Count);
        int lastVisibleWithPool = Mathf.Clamp(lastVisibleElement + additionalPool, 0, ValuesList.Count);

        LoadObjects(firstVisibleWithPool, lastVisibleWithPool);

        PreviousFirstVisibleIndex = firstVisibleElement;
    }

    public void RefreshViews()
    {
        // -1 never equals a real first index, so the next FixedUpdate reloads every row.
        PreviousFirstVisibleIndex = -1;
        ResetScroll();
    }
    public event Action<int> OnSortEnd;
    /// <summary>
    /// Entry point for the column buttons wired in Awake. It sorts, tells every button which column
    /// was used so the others clear their arrows, then forces a reload and resets the scrollbar.
    /// </summary>
    public void SortValues(int sortColumn, bool ascending)
    {
        SortValues(ValuesList, sortColumn, ascending);

        if(OnSortEnd != null)
        {
            OnSortEnd(sortColumn);
        }

        PreviousFirstVisibleIndex = -1;
        ResetScroll();
    }

    protected virtual void SortValues(List<T> valuesToSort, int sortColumn, bool ascending)
    {
        
    }

    protected void ResetScroll()
    {
        if (currentScroll != null)
        {
            currentScroll.value = 1;
        }
    }

    private void LoadObjects(int firstIndex, int lastIndex)
    {
        int currentObjectsLoaded = 0;
        // Pooled rows are handed out from slot 0 in order, so slot k shows item firstIndex + k.
        for (int i = firstIndex; i < lastIndex; i++)
        {
            if (currentObjectsLoaded >= AvailableObjects.Count)
            {
                // Grows the pool when the range needs more rows than exist. The forced call always
                // adds at least one row and refreshes the row height and page size from it.
                CreateObjects(true);
            }

            IUiScrollingElement<T> objectToMove = AvailableObjects[currentObjectsLoaded];
            SetElementState(objectToMove, true);

            SetObjectPosition(i, objectToMove);

            currentObjectsLoaded++;
        }

        // Rows past the last one used are hidden rather than destroyed, so they can be reused.
        for (int i = currentObjectsLoaded; i < AvailableObjects.Count; i++)
        {
            SetElementState(AvailableObjects[i], false);
        }
    }

    private void SetElementState(IUiScrollingElement<T> element, bool isActive)
    {
        GameObject getElement = element.GetRect().gameObject;
        // Calls SetActive only on a change, avoiding repeated enable and disable callbacks.
        if (getElement.activeSelf != isActive)
        {
            getElement.SetActive(isActive);
        }
    }

    private void SetObjectPosition(int index, IUiScrollingElement<T> objectToMove)
    {
        objectToMove.GetRect().localPosition = GetElementPositionAtIndex(index);

        // For an index past the end, the row is moved but keeps its old item.
        if (index < ValuesList.Count)
        {
            objectToMove.Index = index;
            objectToMove.LoadElement(ValuesList[index]);
        }
    }

    private Vector3 GetElementPositionAtIndex(int index)
    {
        // Rows stack downward: index 3 with height 40 sits at y = -120.
        return new Vector3(0.0f, -index * ObjectHeight);
    }

    private void SetAvailableObjects(int firstVisibleElement, int lastVisibleElement)
    {
        var rect = viewMask.rectTransform;
        float worldRectUpperBound = GetElementPositionAtIndex(lastVisibleElement).y;
        float worldRectLowerBound = GetElementPositionAtIndex(firstVisibleElement).y;

        InvisibleElements.Clear();

        for (int i = AvailableObjects.Count - 1; i >= 0; i--)
        {
            var element = AvailableObjects[i];
            RectTransform currentElementTransform = element.GetRect();
            float currentElementYPos = currentElementTransform.localPosition.y;

            if (currentElementYPos < worldRectUpperBound || currentElementYPos > worldRectLowerBound)
            {
                InvisibleElements.Enqueue(element);
            }
        }
    }

    protected int AddElement(T newElement)
    {
        // Returns the new count; ordering is left to callers.
        ValuesList.Add(newElement);
        RecalculateRectSize();

        return ValuesList.Count;
    }

    protected void RemoveElement(T element)
    {
        // Removes the first equal entry. An absent item leaves the list unchanged, but the height
        // is still recomputed.
        ValuesList.Remove(element);
        RecalculateRectSize();
    }

    protected void RecalculateRectSize()
    {
        // Skipped until Awake has cached the content RectTransform.
        if (CurrentRect != null)
        {
            int totalCount = ValuesList.Count;

            // Content height is one row per item, e.g. 25 items of 40 give 1000, which sets the
            // scroll range.
            CurrentRect.sizeDelta = new Vector2(CurrentRect.sizeDelta.x, ObjectHeight * totalCount);
        }
    }

    private void CreateObjects(bool forceMode = false)
    {
        // Forced mode recomputes the layout from the new row even when a height is already known.
        bool isCreatingObjects = forceMode;
        do
        {
            var go = Instantiate(rowObjectPrefab);
            go.transform.SetParent(CurrentRect.transform);
            go.transform.localScale = Vector3.one;
            var uiElement = go.GetComponent<IUiScrollingElement<T>>();

            if (uiElement == null)
            {
                // A prefab without a row component stops creation, and the instantiated object is
                // not added to the pool.
                break;
            }

            if (ObjectHeight <= 0 || isCreatingObjects)
            {
                // Row height comes from the new instance. Example: a viewport of 400 and rows of
                // 40 give 10 rows per page and a pool limit of 10 + 2 × 5 = 20.
                ObjectHeight = uiElement.GetRect().sizeDelta.y;

                float viewportSize = viewportObject.sizeDelta.y;
                // sizeDelta is relative to the anchors and is negative for a stretched viewport
                // smaller than its parent, so it is made positive.
                if (viewportSize < 0)
                {
                    viewportSize *= -1;
                }

                ObjectsPerPage = Mathf.CeilToInt(viewportSize / ObjectHeight);

                MaxObjectCount = ObjectsPerPage + 2 * additionalPool;
                isCreatingObjects = false;
            }

            // New rows start at index -1, one row above the top, out of view until they are
            // loaded.
            uiElement.GetRect().localPosition = GetElementPositionAtIndex(-1);
            AvailableObjects.Add(uiElement);
        }
        while (AvailableObjects.Count < MaxObjectCount);
    }

    protected virtual void InitializeList()
    {
        
    }

    protected virtual void OnEnable()
    {
        // After the first successful enable, or while GlobalManager isn't ready, only a forced
        // reload and a scroll reset happen. Without the manager the list stays uninitialised, so
        // the fill is retried on the next enable.
        if (IsInitialized || GlobalManager.Instance == null)
        {
            PreviousFirstVisibleIndex = -1;
            ResetScroll();
            return;
        }

        // Refreshes the page size from the viewport's current height before the subclass fill
        // runs.
        RecalculateObjectsPerPage();

        InitializeList();

        IsInitialized = true;

        ResetScroll();

        PreviousFirstVisibleIndex = -1;
    }

    private void RecalculateObjectsPerPage()
    {
        float viewportSize = Mathf.Abs(viewportObject.rect.height);

        // Uses the viewport's rect height, so the page size follows layout changes on every
        // FixedUpdate.
        ObjectsPerPage = Mathf.CeilToInt(viewportSize / ObjectHeight);
    }

    protected virtual void Awake()
    {
        // Replaced by CreateObjects once the first row's height is measured.
        MaxObjectCount = 100;
        CurrentRect = GetComponent<RectTransform>();
        // The content starts at zero height until items are added.
        CurrentRect.sizeDelta = new Vector2(CurrentRect.sizeDelta.x, 0);
        AvailableObjects = new System.Collections.Generic.List<IUiScrollingElement<T>>();
        InvisibleElements = new Queue<IUiScrollingElement<T>>();

        foreach (var button in buttonsList)
        {
            // Each column button triggers a sort, and every sort is reported back to all buttons.
            button.OnButtonClick += SortValues;
            OnSortEnd += button.OnSortEnd;
        }

        // Builds the initial pool in Awake, so ObjectHeight is set before OnEnable and FixedUpdate
        // divide by it.
        CreateObjects();
    }

    protected int CompareFloat(float firstFloat, float nextFloat)
    {
        // When SortAscending is true, larger values come first: comparing 3 with 5 returns
        // 5.CompareTo(3), which is positive, so 5 sorts ahead.
        return SortAscending ? nextFloat.CompareTo(firstFloat) : firstFloat.CompareTo(nextFloat);
    }

    protected int CompareInt(int firstInt, int nextInt)
    {
        return SortAscending ? nextInt.CompareTo(firstInt) : firstInt.CompareTo(nextInt);
    }

    protected int CompareString(string firstString, string secondString) {
        return SortAscending ? secondString.CompareTo(firstString) : firstString.CompareTo(secondString);
    }
}
