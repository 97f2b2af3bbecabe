/*
 * Moves this object to a world-space point on the left or right edge of a mesh's bounds. X is
 * shifted left by the X margin times the root's X scale, and height and depth are the mesh's plus
 * the Y and Z margins. Resize is called from outside, or every frame while debugResize is set.
 */
using UnityEngine;

public class PlaceMeshToRelativePosition : MonoBehaviour
{
    [SerializeField] private Transform  root;
    [SerializeField] private MeshRenderer mesh;

    [SerializeField] private Vector3 margins;
    [SerializeField] private bool     debugResize;
    [SerializeField] private bool     rightSide;

    private Vector3 locVector;


    public void Update()
    {
        if (debugResize)
            Resize();
    }

    public void Resize()
    {
        if (rightSide)
            locVector.x = mesh.bounds.max.x - margins.x*root.localScale.x;
        else
            locVector.x = mesh.bounds.min.x - margins.x*root.localScale.x;
        locVector.y = mesh.transform.position.y + margins.y;
        locVector.z = mesh.transform.position.z + margins.z;
        // Assigns only when the result differs, so an unchanged result leaves the transform
        // untouched.
        if(transform.position != locVector)
            transform.position = locVector;
    }
}
