using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class is responsibe for creating the mesh for a border between provinces.
/// It works by simply gathering all the vertecies forming borders, then it combines them and creates the mesh with border
/// So provinces borders have to finished drawing to create the mesh
/// </summary>
public class WorldProvinceBorder : MonoBehaviour
{
    private static WorldProvinceBorder instance;
    public static WorldProvinceBorder Instance
    {
        get
        {
            return instance;
        }
    }


    static int maxVertexPerMesh = 65535;
    private bool meshWasCreated = false;

    [SerializeField]
    private Material borderMaterial;


    private int vertexNr = 0;
    private List<CombineInstance> meshes = new List<CombineInstance>();

    void Awake()
    {
        instance = this;
        meshWasCreated = false;
        enabled = true;
    }

    void Update()
    {
        // Only the first Update builds; the component then disables itself, so later AddMesh calls
        // build only when the limit flushes.
        if(meshWasCreated == false)
        {
            CheckForMeshCreate();
        }
    }

    /// <summary>
    /// Called when province perimeter have been created, to give that numbers to create mesh
    /// if not all provinces are added (beacouse maximium number of vert's)
    /// then CreateMesh is called on that, and further mesh's will go into another GameObject
    /// </summary>
    public void AddMesh(Mesh mesh, Transform transform)
    {
        // Flushes the batch first if this mesh would reach 65535 vertices, the most a 16-bit index
        // buffer addresses; e.g. 65000 pending plus 600 new makes the 65000 one object and starts
        // a new batch with 600.
        if (vertexNr + mesh.vertexCount >= maxVertexPerMesh)
        {
            CreateMesh();
        }

        vertexNr += mesh.vertexCount;

        CombineInstance instance = new CombineInstance();
        instance.mesh = mesh;
        instance.transform = transform.localToWorldMatrix;

        meshes.Add(instance);
    }

    private void CheckForMeshCreate()
    {
        if (meshes.Count > 0)
        {
            CreateMesh();
        }

        meshWasCreated = true;
        enabled = false;
    }

    /// <summary>
    /// Combines the meshes into one, with materail field.
    /// </summary>
    private void CreateMesh()
    {
        GameObject go = new GameObject();
        go.transform.parent = transform;
        
        MeshFilter filter = go.AddComponent<MeshFilter>();
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.material = borderMaterial;

        Mesh mesh = new Mesh();
        // Merged into one submesh with world matrices baked in, so one material covers it.
        mesh.CombineMeshes(meshes.ToArray(), true, true);

        filter.mesh = mesh;

        vertexNr = 0;
        meshes.Clear();
    }


}
