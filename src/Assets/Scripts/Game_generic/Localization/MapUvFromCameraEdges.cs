/*
 * Each frame, projects the camera's lower-left and upper-right viewport corners onto the plane y =
 * 0. It turns the hit points into fractions of the world size, measured from the east and south
 * borders, and writes them to the map material together with a height that is lerped from the
 * camera's scroll value. Start caches the borders, the camera and the world size.
 */
using UnityEngine;

public class MapUvFromCameraEdges : MonoBehaviour
{
    [SerializeField] private Material mapMaterial;
    [SerializeField] private string materialShaderUv;
    [SerializeField] private string materialShaderHight;
    [SerializeField] private float minHeight;
    [SerializeField] private float maxHeight = 20f;
    [SerializeField] private Vector3 texOffset;
    [SerializeField] private float texScale;

    private WorldBorders borders;
    private CameraController gameCamera;
    private Plane plane;
    private Vector3[] Uv;

    private float zeroPointX;
    private float zeroPointZ;
    private float width;
    private float height;

    /// <summary>
    /// The order matters: Update packs index 0 into the x and y of the shader vector and index 1
    /// into z and w.
    /// </summary>
    private static Vector3[] edges = { new Vector3(0, 0, 0), new Vector3(1, 1, 0) };
    public Vector3[] offset;
    private Vector4 unitOffset = Vector4.zero;

    private void Start()
    {
        this.borders = WorldBorders.Instance;
        this.gameCamera = GlobalManager.Instance.camSelector;
        this.plane = new Plane(Vector3.up, 0f);
        this.Uv = new Vector3[MapUvFromCameraEdges.edges.Length];
        this.offset = new Vector3[MapUvFromCameraEdges.edges.Length];

        // Read world border positions and size
        if (this.borders != null)
        {
            this.zeroPointX = this.borders.EastWorldBorder.position.x;
            this.zeroPointZ = this.borders.SouthWorldBorder.position.z;

            this.width = this.borders.WorldWidth; // x
            this.height = this.borders.WorldHeight; // z
        }
    }

    private void Update()
    {
        if (this.gameCamera != null && this.mapMaterial != null)
        {
            for (int i = 0; i < MapUvFromCameraEdges.edges.Length; i++)
            {
                this.ProcessEdge(i);
                // For example, with zeroPointX at 0 and width at 100, a hit at x 25 gives 0.25.
                // The z value grows as the hit moves toward negative z.
                this.offset[i].x = (this.Uv[i].x - this.zeroPointX) / this.width;
                this.offset[i].z = (this.zeroPointZ - this.Uv[i].z) / this.height;
            }
            this.unitOffset.x = this.offset[0].x + this.texOffset.x;
            this.unitOffset.y = this.offset[0].z + this.texOffset.y;
            this.unitOffset.z = this.offset[1].x + this.texOffset.x;
            this.unitOffset.w = this.offset[1].z + this.texOffset.y;
            // texOffset is added before this multiply, so it is scaled too.
            this.unitOffset *= this.texScale;

            // Setting this material changes every renderer that uses it.
            this.mapMaterial.SetVector(this.materialShaderUv, this.unitOffset);

            // the height of title is using camera ScrollGui
            float ratio = this.gameCamera.ScrollGuiOnModFixNormal;
            // the higher ScrollGui the lower title
            this.mapMaterial.SetFloat(this.materialShaderHight, Mathf.Lerp(this.maxHeight, this.minHeight, ratio));
        }
    }

    private void ProcessEdge(int idx)
    {
        Ray ray = this.gameCamera.Cam.ViewportPointToRay(MapUvFromCameraEdges.edges[idx]);
        float distance = 0f;

        // The hit flag is ignored. When the ray misses, Unity sets distance to zero or to a
        // negative value.
        this.plane.Raycast(ray, out distance);

        this.Uv[idx] = ray.GetPoint(distance);
    }
}
