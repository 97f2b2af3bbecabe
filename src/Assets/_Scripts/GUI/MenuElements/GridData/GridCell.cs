/*
 * Holds one grid cell's text and, for headers, the sort state. DataGrid.SortData toggles clicked,
 * which picks the arrow that shows. Setting StoredData updates the label and makes NGUI refresh
 * its text at once.
 */
using UnityEngine;

public class GridCell : MonoBehaviour
{
    public UILabel label;
    public bool    clicked;
    public UI2DSprite ascTexture;
    public UI2DSprite descTexture;
    public string storedData;
    public string StoredData
    {
        get
        {
            return storedData;
        }
        set
        {
            storedData = value;
            label.text = storedData;
            label.UpdateNGUIText();
        }
    }

    /// <summary>
    /// Reassigns the label without the forced refresh that the setter does.
    /// </summary>
    public void UpdateText()
    {
        label.text = storedData;
    }

    public void HideIcons()
    {
        ascTexture.enabled = false;
        descTexture.enabled = false;
    }

    /// <summary>
    /// clicked true shows the ascending icon, and false the descending one.
    /// </summary>
    public void UpdateIcon()
    {
        if (clicked)
        {
            ascTexture.enabled = true;
            descTexture.enabled = false;
        }
        else
        {
            ascTexture.enabled = false;
            descTexture.enabled = true;
        }
    }
}
