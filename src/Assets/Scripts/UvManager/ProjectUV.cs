using UnityEngine;

/// <summary>
/// Projects the mesh UVs from above (the map plane XZ), spreading the texture over the mesh bounds.
/// </summary>
public class ProjectUV : MonoBehaviour
{
    public void Project()
    {
        MeshFilter filter = this.GetComponent<MeshFilter>();
        if (filter == null || filter.mesh == null)
        {
            return;
        }

        Mesh mesh = filter.mesh;
        Vector3[] vertices = mesh.vertices;
        Bounds bounds = mesh.bounds;
        Vector3 min = bounds.min;
        Vector3 size = bounds.size;

        Vector2[] uv = new Vector2[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            float u = size.x > 0 ? (vertices[i].x - min.x) / size.x : 0f;
            float v = size.z > 0 ? (vertices[i].z - min.z) / size.z : 0f;
            uv[i] = new Vector2(u, v);
        }

        mesh.uv = uv;
    }
}
