// Stand-in for Unity's Mesh asset, CombineInstance and the MeshFilter component: geometry kept,
// bounds, normals and combining computed for real; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        [SerializeField] Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] Vector3[] m_Normals = new Vector3[0];
        [SerializeField] Vector2[] m_Uv = new Vector2[0];
        [SerializeField] Color[] m_Colors = new Color[0];
        [SerializeField] int[] m_Triangles = new int[0];
        [SerializeField] Bounds m_Bounds;

        public Mesh() { }

        static T[] Copy<T>(T[] source) { return source == null ? new T[0] : (T[])source.Clone(); }

        public int vertexCount { get { return m_Vertices.Length; } }
        /// <summary>Setting the vertices recomputes the bounds, as Unity does.</summary>
        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_Uv); } set { m_Uv = Copy(value); } }
        public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
        /// <summary>
        /// Assigning triangles here leaves the bounds as they were; Unity recalculates the bounds
        /// when triangles are assigned.
        /// </summary>
        public int[] triangles { get { return Copy(m_Triangles); } set { m_Triangles = Copy(value); } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public void Clear() { Clear(true); }
        /// <summary>
        /// keepVertexLayout is ignored, and every array and the bounds are reset either way; in
        /// Unity the flag decides whether the vertex attribute layout is kept.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Uv = new Vector2[0];
            m_Colors = new Color[0];
            m_Triangles = new int[0];
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            m_Bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>Per-vertex normals as the normalized sum of the face normals of the triangles using the vertex.</summary>
        public void RecalculateNormals()
        {
            var sums = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                if (a >= sums.Length || b >= sums.Length || c >= sums.Length) continue;
                var n = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]).normalized;
                sums[a] += n; sums[b] += n; sums[c] += n;
            }
            for (int i = 0; i < sums.Length; i++) sums[i] = sums[i].normalized;
            m_Normals = sums;
        }

        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
        /// <summary>Appends every source mesh (moved by its matrix when useMatrices) into this one; sub-meshes are always merged here.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var vertices = new List<Vector3>();
            var normals = new List<Vector3>();
            var uv = new List<Vector2>();
            var colors = new List<Color>();
            var triangles = new List<int>();
            bool allNormals = true, allUv = true, allColors = true;
            foreach (var ci in combine)
            {
                var mesh = ci.mesh;
                if (mesh == null) continue;
                int offset = vertices.Count;
                var m = useMatrices ? ci.transform : Matrix4x4.identity;
                foreach (var v in mesh.m_Vertices) vertices.Add(m.MultiplyPoint3x4(v));
                allNormals &= mesh.m_Normals.Length == mesh.m_Vertices.Length;
                allUv &= mesh.m_Uv.Length == mesh.m_Vertices.Length;
                allColors &= mesh.m_Colors.Length == mesh.m_Vertices.Length;
                foreach (var n in mesh.m_Normals) normals.Add(m.MultiplyVector(n).normalized);
                uv.AddRange(mesh.m_Uv);
                colors.AddRange(mesh.m_Colors);
                foreach (var t in mesh.m_Triangles) triangles.Add(t + offset);
            }
            m_Vertices = vertices.ToArray();
            m_Normals = allNormals ? normals.ToArray() : new Vector3[0];
            m_Uv = allUv ? uv.ToArray() : new Vector2[0];
            m_Colors = allColors ? colors.ToArray() : new Color[0];
            m_Triangles = triangles.ToArray();
            RecalculateBounds();
        }

        internal Mesh Duplicate()
        {
            var copy = new Mesh();
            copy.m_Vertices = Copy(m_Vertices);
            copy.m_Normals = Copy(m_Normals);
            copy.m_Uv = Copy(m_Uv);
            copy.m_Colors = Copy(m_Colors);
            copy.m_Triangles = Copy(m_Triangles);
            copy.m_Bounds = m_Bounds;
            copy.name = name + " Instance";
            return copy;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        [NonSerialized] bool ownsMesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; ownsMesh = false; } }
        /// <summary>The filter's own mesh: the shared mesh is duplicated on first read, as Unity does.</summary>
        public Mesh mesh
        {
            get
            {
                if (!ownsMesh && m_Mesh != null) m_Mesh = m_Mesh.Duplicate();
                ownsMesh = true;
                return m_Mesh;
            }
            set { m_Mesh = value; ownsMesh = true; }
        }
    }
}
