/*
 * Keeps a bordered background sprite matched to a mesh: placed a set distance along the mesh's
 * forward axis, rotated like it, and sized to its bounds plus margins, with an optional fixed
 * height. Update resizes on each of the first three calls and afterwards only when the mesh's
 * bounds width changes. With no mesh assigned, the background gets otherScaler plus margins during
 * those first three calls only.
 */
using UnityEngine;

public class ResizeMeshToMesh : MonoBehaviour
{
    [SerializeField] private MeshRenderer currMesh;
    [SerializeField] private Vector3 otherScaler;
    [SerializeField] private SpriteWithBorder background;
    [SerializeField] private Vector3     margins;
    [SerializeField] private Vector3     offset;
    [SerializeField] private bool       overideHeight;
    [SerializeField] private float      elementHeight;
    [SerializeField] private float      zPosOffset;

    /// <summary>
    /// Number of Update calls that resize regardless of any change.
    /// </summary>
    private const int TIMES_TO_UPDATE = 3;

    private int     updateTimes;
    private float oldSize = -1;

    private bool StartedUpdatesPharase
    {
        get
        {
            return updateTimes < TIMES_TO_UPDATE;
        }
    }

    private void Start()
    {
        updateTimes = 0;
    }



    public void Update()
    {
        if (currMesh != null)
        {
            // Only the bounds width is watched, so after the first three calls a height-only
            // change does not trigger a resize.
            if (StartedUpdatesPharase || currMesh.bounds.size.x != oldSize)
            {
                Resize();
                oldSize = currMesh.bounds.size.x;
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
    }

    public void Resize()
    {
        if (currMesh != null)
        {
            var currTransform = currMesh.transform;
            // zPosOffset moves the background along the mesh's own forward axis; for example, 0.1
            // places it 0.1 units along that axis from the mesh.
            Vector3 pos       = currTransform.position + currTransform.forward * zPosOffset;
            if (pos != background.transform.position)
                background.transform.position = pos;
            if (background.transform.rotation != currTransform.rotation)
                background.transform.rotation = currTransform.rotation;
            var scale = currMesh.bounds.size;
            if (overideHeight)
                scale.y = elementHeight;
            // Bounds are in world units, so the mesh's scale is already included in the size.
            background.SetScale(offset, scale + margins);
        }
        else
        {
            background.SetScale(offset, otherScaler + margins);
        }
    }
}
