/*
 * Header button for one sortable column. It keeps an arrow state and reports each sort request
 * through OnButtonClick as the column index plus an ascending flag. The scrolling view subscribes
 * to that event and reports every finished sort back through OnSortEnd, which makes the buttons of
 * other columns clear their arrows. On enable, a button either performs its one default sort or
 * repeats its previous sort.
 */
using System;
using UnityEngine;

public class UiStatisticsColumnButton : MonoBehaviour
{
    public enum State
    {
        NONE,
        ASCENDING,
        DESCENDING
    }

    [SerializeField]
    private GameObject ascendingArrow;

    [SerializeField]
    private GameObject descendingArrow;

    [SerializeField]
    private int columnToSort;

    [SerializeField]
    private bool sortOnEnable;

    public State CurrentState { get; private set; }

    public bool SortOnEnable
    {
        get
        {
            return sortOnEnable;
        }
    }

    private bool DefaultSortDone { get; set; }

    private bool UseDefaultState { get; set; }

    public event Action<int, bool> OnButtonClick;

    public void ButtonClick()
    {
        switch (CurrentState)
        {
            case State.ASCENDING:
                CurrentState = State.DESCENDING;
                break;
            case State.DESCENDING:
                CurrentState = State.ASCENDING;
                break;
            case State.NONE:
                // The first click on column 0 starts descending; other columns start ascending.
                if (columnToSort > 0)
                {
                    CurrentState = State.ASCENDING;
                }
                else
                {
                    CurrentState = State.DESCENDING;
                }
                break;
        }

        HandleClick();
    }

    public void ResetState()
    {
        // Without a remembered state the arrows are cleared. With one, the current sort is issued
        // again once and the flag is dropped.
        if (!UseDefaultState)
        {
            CurrentState = State.NONE;
            ascendingArrow.SetActive(false);
            descendingArrow.SetActive(false);
        }
        else if (CurrentState != State.NONE)
        {
            UseDefaultState = false;
            HandleClick();
        }
    }

    public void OnSortEnd(int columnId)
    {
        bool doReset = columnId != columnToSort;
        if(doReset)
        {
            ResetState();
        }
    }

    private void HandleClick()
    {
        bool doSortAscending = CurrentState == State.ASCENDING;
        ascendingArrow.SetActive(doSortAscending);
        descendingArrow.SetActive(!doSortAscending);

        if (OnButtonClick != null)
        {
            OnButtonClick(columnToSort, doSortAscending);
        }
    }

    private void OnEnable()
    {
        if (SortOnEnable && !DefaultSortDone)
        {
            DefaultSortDone = true;
            ButtonClick();
        }
        else
        {
            // Example: a column left in ASCENDING when the window closed sorts ascending again
            // when re-enabled.
            UseDefaultState = CurrentState != State.NONE;
            ResetState();
        }
    }
}
