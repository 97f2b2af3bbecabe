/*
 * Keeps a bordered background sprite fitted around a TextMeshPro text, watching the text string
 * rather than a size. It resizes on each of the first three Update calls, then whenever the string
 * differs from the last one seen, and every frame while debugResize is set. Each resize also
 * repositions the linked flag after the background is sized. Start swaps the text font for the
 * province font from GlobalManager when both exist.
 */
using UnityEngine;
using TMPro;

public class ResizeMeshToText : MonoBehaviour
{
    [SerializeField] private TextMeshPro       text;
    [SerializeField] private Vector3               otherScaler;
    [SerializeField] private SpriteWithBorder      background;
    [SerializeField] private Vector3               margins;
    [SerializeField] private Vector3               offset;
    [SerializeField] private PlaceMeshToRelativePosition flagPosition;
    [SerializeField] private bool                 overideHeight;
    [SerializeField] private float                elementHeight;
    [SerializeField] private float                zPosOffset;
    [SerializeField] private bool                 debugResize;
    
    private const int TIMES_TO_UPDATE = 3;

    /// <summary>
    /// Starts empty, so an empty text never trips the string check; only the first three calls
    /// resize it.
    /// </summary>
    private string oldStringValue = "";

    private int     updateTimes;



    private bool StartedUpdatesPharase
    {
        get
        {
            return updateTimes < TIMES_TO_UPDATE;
        }
    }

    private void Start()
    {
        if (text != null && GlobalManager.Instance.ProvinceFontAsset != null)
            text.font = GlobalManager.Instance.ProvinceFontAsset;
        updateTimes      = 0;
    }


    public void Update()
    {
        if (text != null)
        {
            // After the first three calls, a string change is the only trigger; font size or
            // bounds changes alone are not caught.
            if (StartedUpdatesPharase || text.text != oldStringValue)
            {
                Resize();
                oldStringValue = text.text;
                updateTimes += 1;
            }
        }
        else
        {
            if (StartedUpdatesPharase)
            {
                Resize();
                updateTimes += 1;
            }
        }
        // Runs in addition to any resize above, so a frame can resize twice.
        if(debugResize)
            Resize();


    }

    public void Resize()
    {
        if (text != null)
        {
            Vector3 pos = text.transform.position + text.transform.forward*zPosOffset;
            if(pos != background.transform.position)
            background.transform.position = pos;
            if (background.transform.rotation != text.transform.rotation)
                background.transform.rotation = text.transform.rotation;
            // For example, a text width of 3 plus a margin X of 0.5 gives a background 3.5 wide.
            Vector3 scale = text.bounds.size;
            if(overideHeight)
                scale.y = elementHeight;
            background.SetScale(offset, scale + margins);
        }
        else
        {
            background.SetScale(offset, otherScaler + margins);
        }

        // Runs in both branches, so the flag is placed after every resize.
        if (flagPosition != null)
        {
            flagPosition.Resize();
        }
    }
}
