/*
 * A grid row that creates columnsNumber copies of the gridCell template on its first setData call.
 * It then writes strings into the cells in order. Because the cells are created only once,
 * changing ColumnsNumber afterwards does not resize the row.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleRow : MonoBehaviour
{
    #region Fields
    private List<GridCell> cells;
    public GridCell gridCell;
    private UIGrid grid;
    public int columnsNumber = 7;
    #endregion

    #region Properties
    public int ColumnsNumber
    {
        get { return columnsNumber; }
        set { columnsNumber = value; }
    }
    #endregion

    #region Methods
    void Awake()
    {
        // The grid must be on the same GameObject; createColumns adds each cell to it.
        grid = GetComponent<UIGrid>();
    }

    public void setData(List<string> data)
    {
        if (cells == null)
        {
            createColumns();
        }
        
        // The loop stops at the shorter list, so 9 strings for 7 columns fill only the first 7,
        // and unmatched columns keep their old text.
        for (int i = 0; i < cells.Count && i < data.Count; i++)
        {
            GridCell cell = cells[i];
            cell.StoredData = data[i];
            cell.UpdateText();
        }
    }

    public string getData(int column)
    {
        // Throws if setData has never run or if column is outside the range of created cells.
        return cells[column].storedData;
    }

    void createColumns()
    {
        Vector3 v3 = new Vector3(1, 1, 1);

        cells = new List<GridCell>();
        for (int i = 0; i < columnsNumber; i++)
        {
            GameObject go = GameObject.Instantiate(gridCell.gameObject);
            Transform tr = go.transform;
            tr.transform.parent = this.transform;
            tr.localScale = v3;
            cells.Add(tr.GetComponent<GridCell>());
            grid.AddChild(tr);
        }
    }
    #endregion
}
