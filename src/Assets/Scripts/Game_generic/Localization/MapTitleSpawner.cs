/*
 * Covers the world area with a grid of tile prefabs at start. Each tile's renderers get the
 * normalized corners of the area that tile covers, so one map texture can be split across all the
 * tiles. Start reads the world size into mapWidth and mapHeight once, and SetupUv relies on those
 * values for every tile.
 */
using UnityEngine;

public class MapTitleSpawner : MonoBehaviour
{
    [SerializeField] private WorldBorders borders;
    [SerializeField] private GameObject mapTitlePrefab;

    [SerializeField] private float titleSize;

    private float mapWidth;
    private float mapHeight;

    private void Start()
    {
        this.mapWidth = this.borders.WorldWidth;
        this.mapHeight = this.borders.WorldHeight;

        // Rounding up lets the grid pass the far borders. For example, a width of 100 with a
        // titleSize of 30 gives 4 columns that span 120 units. titleSize must be positive.
        int columns = Mathf.CeilToInt(this.mapWidth / this.titleSize);
        int rows = Mathf.CeilToInt(this.mapHeight / this.titleSize);

        Vector3 initialPos = new Vector3(this.borders.EastWorldBorder.position.x, 0.0f,
                                            this.borders.SouthWorldBorder.position.z);
        // Shifts the first tile's centre half a tile inward from the east and south corner.
        // Columns then step toward negative x and rows toward positive z.
        initialPos += new Vector3(this.titleSize * -0.5f, 0.0f, this.titleSize * 0.5f);

        Quaternion rot = Quaternion.Euler(new Vector3(270, 0, 0));
        for (int column = 0; column < columns; column++)
        {
            for (int row = 0; row < rows; row++)
            {
                Vector3 currentPos = initialPos + new Vector3(column * -this.titleSize, 0.0f, row * this.titleSize);
                GameObject new_tile = Instantiate(this.mapTitlePrefab, currentPos, rot);
                this.SetupUv(new_tile, currentPos);
            }
        }
    }

    private void SetupUv(GameObject title, Vector3 pos)
    {
        Vector4 offset = Vector4.zero;
        float halfSize = this.titleSize * 0.5f;
        // edge1 is the corner with the larger x and z, and edge2 is the opposite corner. Their x
        // values are divided by mapWidth as they are, while their z values are first measured from
        // the south border.
        Vector3 edge1 = pos + (Vector3.right * halfSize) + (Vector3.forward * halfSize);
        Vector3 edge2 = pos - (Vector3.right * halfSize) - (Vector3.forward * halfSize);

        offset.x = edge1.x / this.mapWidth;
        offset.y = (edge1.z - this.borders.SouthWorldBorder.position.z) / this.mapHeight;
        offset.z = edge2.x / this.mapWidth;
        offset.w = (edge2.z - this.borders.SouthWorldBorder.position.z) / this.mapHeight;

        MeshRenderer[] renderers = title.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            // Reading material gives each renderer its own material instance, so every tile keeps
            // its own offsets.
            renderers[i].material.SetVector("_MapTexOffsets", offset);
        }
    }
}
