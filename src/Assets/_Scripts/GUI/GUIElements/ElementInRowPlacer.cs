/*
 * Every frame, this lines up the active renderers in the list along local X at a fixed height and
 * depth. Each one is placed after the previous one's scaled bounds width plus a gap. The row
 * starts at a negative offset taken from the previous frame's total length, so it shifts left in
 * proportion to its size.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * Places elements from left to right with given spaces in between
 */
public class ElementInRowPlacer : MonoBehaviour
{
    [SerializeField] private List<MeshRenderer> elements;

    [SerializeField] private float zPos;
    private float totalSize;
    [SerializeField] private float sizeMod     = 1f;
    [SerializeField] private float spaceBetween = 1f;
    [SerializeField] private float yPos        = 1f;
    [SerializeField] private float offsetMod    = 0.25f;

    void Update()
    {
        // This uses last frame's total, so width changes settle one frame late. For example, with
        // widths 2 and 3, gap 1 and offsetMod 0.25, the total is 7 and the next start is -1.75.
        float currOffset = -(totalSize * offsetMod);
        totalSize         = 0;
        int nrOfActiveObject = 0;
        for (int i = 0; i < elements.Count; i++)
        {
            if (elements[i].gameObject.activeSelf)
            {
                float width      = elements[i].bounds.size.x * sizeMod;
                float realWidth  = width + spaceBetween;
                totalSize += realWidth;
                elements[i].transform.localPosition = (Vector3.right * currOffset) + (Vector3.up * yPos) + (Vector3.forward * zPos);
                currOffset      += realWidth;
                nrOfActiveObject++;
            }
        }
        // A lone active element gets no left shift on the next frame.
        if (nrOfActiveObject == 1)
            totalSize = 0;
    }
}
