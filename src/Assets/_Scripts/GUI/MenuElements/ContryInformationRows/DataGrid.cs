/*
 * Builds a sortable table: each added data container gets a freshly instantiated row component
 * under an NGUI grid, and the container fills that row with its data. SortData installs a
 * per-column comparison on the grid and flips the clicked header between ascending and descending,
 * hiding the arrows on the previously used header. UpdateData refreshes the rows through their
 * containers. The component disables itself in Start, so it does no per-frame work.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class DataGrid : MonoBehaviour
{
    public  SingleRow           singleRow;
    private GridCell            lastUsedHeaderCell;
    private List<SingleRowContainer> rows = new List<SingleRowContainer>();
    private UIGrid grid;


    public List<SingleRowContainer> Rows
    {
        get { return rows; }
    }

    public UIGrid Grid
    {
        get { return grid; }
    }

    void Start()
    {
        // addRow also looks the grid up, since rows may be added before Start runs.
        grid = GetComponent<UIGrid>();
        enabled = false;
    }

    public void addRow(SingleRowContainer singleRowContainer, SingleRowContainer.ViewType viewType)
    {
        if (grid == null)
            grid = GetComponent<UIGrid>();
        // The prefab copy is parented by AddChild, and its scale is reset to one afterwards.
        Transform newRow = GameObject.Instantiate(singleRow.gameObject).transform;
        SingleRow row    = newRow.GetComponent<SingleRow>();
        singleRowContainer.Row  = row;
        singleRowContainer.Type = viewType;
        singleRowContainer.UpdateData();
        grid.AddChild(newRow);
        newRow.localScale = new Vector3(1f, 1f, 1f);
        rows.Add(singleRowContainer);
        grid.repositionNow = true;
    }

    public void SortData(int columnNumber, GridCell headerCell)
    {
        int sortByColumn = columnNumber;
        // clicked is read before being toggled. A header with clicked false sorts ascending and
        // becomes clicked; the next click on it sorts descending.
        int sortAsc      = 1;
        if (headerCell.clicked)
            sortAsc = -1;
        if (lastUsedHeaderCell != null)
            lastUsedHeaderCell.HideIcons();
        lastUsedHeaderCell = headerCell;
        headerCell.clicked = !headerCell.clicked;
        headerCell.UpdateIcon();
        grid.onCustomSort = (x, y) =>
        {

            string xSayTHisDataMeta = x.GetComponent<SingleRow>().getData(sortByColumn);
            string ySayTHisDataMeta = y.GetComponent<SingleRow>().getData(sortByColumn);
            float numTest;
            // Numeric order is used when the first value parses as a float, with the second then
            // parsed as one too; otherwise string order applies. Multiplying by -1 reverses the
            // order.
            if (float.TryParse(xSayTHisDataMeta, out numTest))
            {
                float xNum = numTest;
                float yNum = float.Parse(ySayTHisDataMeta);
                return (xNum.CompareTo(yNum)*sortAsc);
            }
            return (xSayTHisDataMeta.CompareTo(ySayTHisDataMeta)*sortAsc);
        };
        // The grid re-sorts and lays out the rows on its next reposition.
        grid.repositionNow = true;
    }



    public void UpdateData()
    {
        foreach (var row in rows)
        {
            row.UpdateData();
        }
    }
}
