// Stand-in for Unity's renderer components: Renderer (materials, property block, world bounds), MeshRenderer,
// LineRenderer (positions kept), ParticleSystemRenderer, TextMesh; and UnityEngine.Rendering.ShadowCastingMode.
// Nothing is drawn: they hold what the scripts set and read back.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] bool m_ReceiveShadows = true;
        [SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
        [NonSerialized] bool ownsMaterials;
        [NonSerialized] ShaderProperties propertyBlock;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
        public ShadowCastingMode shadowCastingMode { get { return m_CastShadows; } set { m_CastShadows = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); } }

        /// <summary>The renderer's own materials: the shared ones are copied on first read, as Unity does.</summary>
        public Material material
        {
            get { OwnMaterials(); return sharedMaterial; }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { OwnMaterials(); return sharedMaterials; }
            set { sharedMaterials = value; }
        }
        void OwnMaterials()
        {
            if (ownsMaterials) return;
            ownsMaterials = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { propertyBlock = properties == null ? null : new ShaderProperties(properties.properties); }
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            if (propertyBlock == null) return;
            foreach (var p in propertyBlock.floats) dest.SetFloat(p.Key, p.Value);
            foreach (var p in propertyBlock.vectors) dest.SetVector(p.Key, p.Value);
            foreach (var p in propertyBlock.colors) dest.SetColor(p.Key, p.Value);
            foreach (var p in propertyBlock.textures) dest.SetTexture(p.Key, p.Value);
        }

        /// <summary>World-space box around what the renderer shows: the local bounds moved by the transform.</summary>
        public Bounds bounds { get { return transform.TransformBounds(LocalBounds()); } }
        internal virtual Bounds LocalBounds() { return new Bounds(); }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds()
        {
            var filter = GetComponent<MeshFilter>();
            return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds();
        }
    }

    /// <summary>
    /// Unity's particle renderer has its own members, and its bounds enclose the live particles;
    /// this stub adds nothing, so bounds is the base Renderer's empty local box moved by the
    /// transform.
    /// </summary>
    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> m_Positions = new List<Vector3>();
        [SerializeField] bool m_UseWorldSpace = true;

        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
        public int positionCount
        {
            get { return m_Positions.Count; }
            set
            {
                value = Math.Max(0, value);
                while (m_Positions.Count > value) m_Positions.RemoveAt(m_Positions.Count - 1);
                while (m_Positions.Count < value) m_Positions.Add(Vector3.zero);
            }
        }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }

    public sealed class TextMesh : Component
    {
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Font m_Font;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
    }
}
