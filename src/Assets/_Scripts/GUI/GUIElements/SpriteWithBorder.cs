/*
 * Draws a sprite as a nine-slice quad: a 4 by 4 grid of 16 vertices forming nine cells, so the
 * border bands keep a fixed size while the centre stretches. SetScale is the entry point. On first
 * use it builds the mesh, UVs and texture binding from the sprite's texture rect and border, then
 * places the vertices in a rectangle of the given size around the offset. On-screen band sizes
 * come from borderOffset, separately from the sprite's pixel border used for the UVs.
 */
using UnityEngine;

public class SpriteWithBorder : MonoBehaviour
{
    private const float HALF_SIZE = 0.5f;
    /// <summary>
    /// Vertex index is row times four plus column, with rows running top to bottom and columns left
    /// to right.
    /// </summary>
    private const int VERTEX_NR = 16;
    private static Vector3 V3Up = new Vector3(0,1,0);
    private static Vector3 V3Right = new Vector3(1,0,0);

    [SerializeField] private Sprite     sprite;
    [SerializeField] private MeshFilter filter;
    [SerializeField] private MeshRenderer render;
    [SerializeField] private Vector4      borderOffset;

    /// <summary>
    /// Each cell uses two triangles over its top-left, top-right, bottom-right and bottom-left
    /// corners; for example, the first cell uses 0, 1, 5 and 0, 5, 4.
    /// </summary>
    private static int[] indexes    = {0, 1, 5, 0, 5, 4,
                                       1, 2, 6, 1, 6, 5,
                                       2, 3, 7, 2, 7, 6,
                                       4, 5, 9, 4, 9, 8,
                                       5, 6, 10, 5, 10, 9,
                                       6, 7, 11, 6, 11, 10,
                                       8, 9, 13, 8, 13, 12,
                                       9, 10, 14, 9, 14, 13,
                                       10, 11, 15, 10, 15, 14   };
    private MaterialPropertyBlock properties;
    private Mesh                     mesh;

    private Vector2 uv1, uv2, uv3, uv4;
    /// <summary>
    /// Multipliers that turn a half size into the top-left and bottom-right corners.
    /// </summary>
    private Vector3 edgeA = new Vector3(-1, 1,0);
    private Vector3 edgeB = new Vector3(1, -1, 0);
    private Vector3 upperLeft, upperRight, lowerRight, lowerLeft;

    private Vector3[] positions = new Vector3[VERTEX_NR];
    private Vector2[] texCoords = new Vector2[VERTEX_NR];




    private void SetupMesh()
    {
        // Requires a sprite with a texture; reciprocal sizes turn pixel coordinates into 0..1 UVs.
        float tw = 1f/sprite.texture.width;
        float th = 1f/sprite.texture.height;
        uv1.x = sprite.textureRect.xMin*tw;
        uv1.y = sprite.textureRect.yMin*th;
        // uv2 is the rect's min corner inset by border.x and border.w, and uv3 is its max corner
        // inset by border.z and border.y.
        uv2.x = (sprite.textureRect.xMin + sprite.border.x) *tw; //corner to the left
        uv2.y = (sprite.textureRect.yMin + sprite.border.w) *th;
        uv3.x = (sprite.textureRect.xMax - sprite.border.z) *tw; //corner to the right
        uv3.y = (sprite.textureRect.yMax - sprite.border.y) *th;
        uv4.x = sprite.textureRect.xMax*tw;
        uv4.y = sprite.textureRect.yMax*th;

        if (properties == null) properties = new MaterialPropertyBlock();
        if(mesh == null)       mesh       = new Mesh();

        mesh.Clear();

        // A temporary 2 by 2 rectangle, so vertices exist before the triangles that index them are
        // assigned. SetScale overwrites these positions straight after.
        SetPostions(-Vector3.one, Vector3.one);

        // Row 0, placed at the top by SetScale, samples the rect's lower UV edge uv1.y, while row
        // 3 samples the upper edge uv4.y.
        texCoords[0] = new Vector2(uv1.x, uv1.y);
        texCoords[1] = new Vector2(uv2.x, uv1.y);
        texCoords[2] = new Vector2(uv3.x, uv1.y);
        texCoords[3] = new Vector2(uv4.x, uv1.y);
        texCoords[4] = new Vector2(uv1.x, uv2.y);
        texCoords[5] = new Vector2(uv2.x, uv2.y);
        texCoords[6] = new Vector2(uv3.x, uv2.y);
        texCoords[7] = new Vector2(uv4.x, uv2.y);
        texCoords[8] = new Vector2(uv1.x, uv3.y);
        texCoords[9] = new Vector2(uv2.x, uv3.y);
        texCoords[10] = new Vector2(uv3.x, uv3.y);
        texCoords[11] = new Vector2(uv4.x, uv3.y);
        texCoords[12] = new Vector2(uv1.x, uv4.y);
        texCoords[13] = new Vector2(uv2.x, uv4.y);
        texCoords[14] = new Vector2(uv3.x, uv4.y);
        texCoords[15] = new Vector2(uv4.x, uv4.y);
        mesh.uv       = texCoords;

        mesh.triangles = indexes;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        filter.mesh    = mesh;

        properties.SetTexture("_MainTex", sprite.texture);
        render.SetPropertyBlock(properties);
    }

    /// <summary>
    /// min supplies the left X and top Y, and max the right X and bottom Y, as SetScale passes
    /// them. Only X and Y are written, so every vertex stays at z 0 and the Z parts of offset and
    /// scale have no effect.
    /// </summary>
    private void SetPostions(Vector3 min, Vector3 max)
    {
        upperLeft.x = min.x;
        upperLeft.y = min.y;
        upperRight.x = max.x;
        upperRight.y    = min.y;
        lowerRight.x = max.x;
        lowerRight.y = max.y;
        lowerLeft.x  = min.x;
        lowerLeft.y     = max.y;

        // x and y are the left and right band widths, z and w the top and bottom band heights. If
        // x plus y exceeds the width, or z plus w the height, inner vertices cross. For example,
        // with a 4 by 2 rectangle and (0.5, 0.5, 0.3, 0.3), the columns are at -2, -1.5, 1.5, 2
        // and the rows at 1, 0.7, -0.7, -1.
        var border = borderOffset;
        positions[0]        = upperLeft;
        positions[1]        = upperLeft + V3Right*border.x;
        positions[2]        = upperRight - V3Right*border.y;
        positions[3]        = upperRight;
        positions[4]        = upperLeft - V3Up* border.z;
        positions[5]        = upperLeft - V3Up* border.z + V3Right*border.x;
        positions[6]        = upperRight- V3Up* border.z- V3Right*border.y;
        positions[7]        = upperRight- V3Up* border.z;
        positions[8]        = lowerLeft + V3Up* border.w;
        positions[9]        = lowerLeft + V3Up* border.w+ V3Right*border.x;
        positions[10]       = lowerRight + V3Up* border.w- V3Right*border.y;
        positions[11] = lowerRight + V3Up*border.w;
        positions[12] = lowerLeft;
        positions[13] = lowerLeft + V3Right*border.x;
        positions[14] = lowerRight - V3Right*border.y;
        positions[15] = lowerRight;

        mesh.vertices  = positions;
        // Recomputed so the bounds match the new extent.
        mesh.RecalculateBounds();
    }

    public void SetScale(Vector3 offset, Vector3 scale)
    {
        // For example, scale (4, 2, 0) gives halfScale (2, 1, 0), so the corners are offset plus
        // (-2, 1) and (2, -1).
        Vector3 halfScale = scale*HALF_SIZE;
        if(mesh == null)
            SetupMesh();
        SetPostions(offset + Vector3.Scale(edgeA, halfScale), offset + Vector3.Scale(edgeB, halfScale));
    }
}
