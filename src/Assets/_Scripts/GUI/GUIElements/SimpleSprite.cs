/*
 * Renders a sprite as a single quad: a one-unit square centred on the origin, with UVs cut from
 * the sprite's area in its texture and the texture set through a material property block. Fillout
 * pulls the quad's right edge leftward to show a horizontal fraction. SetSprite builds the mesh
 * and the property block. Positions are only updated once the mesh exists, and SetColor needs the
 * block created by a SetSprite call that passed its null checks.
 */
using UnityEngine;

public class SimpleSprite : MonoBehaviour
{
    private const float   HALF_SIZE = 0.5f;
    private const int VERTEX_NR = 4;
    [SerializeField] private Sprite     sprite;
    [SerializeField] private MeshFilter filter;
    [SerializeField] private MeshRenderer render;

    /// <summary>
    /// Two triangles over the corners top-left, top-right, bottom-right and bottom-left.
    /// </summary>
    private static int[] indexes    = { 0, 1, 2, 0, 2, 3 };

    private MaterialPropertyBlock properties;
    private Mesh                     mesh;

    private Vector2 uv1, uv2;

    private Vector3[] positions = new Vector3[VERTEX_NR];
    private Vector2[] texCoords = new Vector2[VERTEX_NR];

    private float fillout = 1;

    public Sprite CurrentSprite
    {
        get { return sprite; }
    }

    public float Fillout
    {
        get { return fillout; }
        set
        {
            // Clamped to 0..1. A value set before the mesh exists is kept and applied when
            // SetSprite builds the mesh.
            fillout = Mathf.Clamp01(value);
            UpdatePostions();
        }
    }

    private void OnEnable()
    {
        SetSprite(sprite, true);
    }

    public void SetSprite(Sprite currSprite, bool force = false)
    {
        // Re-assigning the current sprite is skipped unless forced; OnEnable forces a rebuild.
        if (currSprite == sprite && !force
           )
            return;
        sprite = currSprite;
        // A null sprite is still stored, leaving the previous mesh and texture in place.
        if (sprite == null || sprite.texture == null)
            return;


        // Reciprocal sizes turn the pixel rect into 0..1 UVs. For example, a rect from x 64 to 128
        // in a 256-wide texture gives u 0.25 to 0.5.
        float tw = 1f/sprite.texture.width;
        float th = 1f/sprite.texture.height;


        uv1.x = sprite.textureRect.xMin*tw;
        uv1.y = sprite.textureRect.yMin*th;
        uv2.x = sprite.textureRect.xMax*tw;
        uv2.y = sprite.textureRect.yMax*th;


        if (properties == null) properties = new MaterialPropertyBlock();
        if (mesh == null)       mesh       = new Mesh();

        // Clear drops old vertex and index data before the new arrays are set.
        mesh.Clear();

        UpdatePostions();

        // UVs ignore Fillout, so a partial fill squeezes the whole sprite area into the narrower
        // quad rather than cropping it.
        texCoords[0] = new Vector2(uv1.x, uv2.y);
        texCoords[1] = new Vector2(uv2.x, uv2.y);
        texCoords[2] = new Vector2(uv2.x, uv1.y);
        texCoords[3] = new Vector2(uv1.x, uv1.y);
        mesh.uv      = texCoords;

        mesh.triangles = indexes;
        filter.mesh    = mesh;

        properties.SetTexture("_MainTex", sprite.texture);
        render.SetPropertyBlock(properties);
    }

    public void SetColor(Color color)
    {
        // Needs properties from an earlier SetSprite that got past its null checks.
        properties.SetColor("_TintColor", color);
        render.SetPropertyBlock(properties);
    }

    private void UpdatePostions()
    {
        if(mesh == null)
            return;
        // The right edge moves from -0.5 to 0.5 with the fill; for example, Fillout 0.5 gives newX
        // 0, a quad half as wide.
        float newX = -HALF_SIZE + 1*Fillout;
        positions[0]        = new Vector3(-HALF_SIZE, HALF_SIZE, 0f);
        positions[1]        = new Vector3(newX, HALF_SIZE, 0f);
        positions[2]        = new Vector3(newX, -HALF_SIZE, 0f);
        positions[3]        = new Vector3(-HALF_SIZE, -HALF_SIZE, 0f);
        mesh.vertices       = positions;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();  
    }


}
