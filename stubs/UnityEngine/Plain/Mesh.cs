// Stand-in for the Unity engine: Mesh and MeshFilter. Plain: a mesh keeps its arrays and computes
// bounds and normals from them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        readonly List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

        public Mesh() { name = ""; }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
        /// <summary>
        /// These arrays are handed out and stored as the very instances given, while Unity copies
        /// mesh arrays on each read and write, so here a change made to a returned array changes
        /// the mesh.
        /// </summary>
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public Bounds bounds { get; set; }
        public int vertexCount { get { return m_Vertices.Length; } }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                while (m_SubMeshes.Count > Math.Max(1, value)) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
            }
        }

        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] s in m_SubMeshes) all.AddRange(s);
                return all.ToArray();
            }
            set
            {
                m_SubMeshes.Clear();
                m_SubMeshes.Add(value != null ? (int[])value.Clone() : new int[0]);
                RecalculateBounds();
            }
        }

        public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }

        /// <summary>
        /// Empty here; in Unity it marks the mesh for frequent updates so the engine can use
        /// dynamic buffers.
        /// </summary>
        public void MarkDynamic() { }

        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0];
            normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; uv2 = new Vector2[0];
            colors = new Color[0]; colors32 = new Color32[0]; boneWeights = new BoneWeight[0];
            m_SubMeshes.Clear();
            m_SubMeshes.Add(new int[0]);
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            foreach (int[] s in m_SubMeshes)
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    if (s[i] >= n.Length || s[i + 1] >= n.Length || s[i + 2] >= n.Length) continue;
                    Vector3 f = Vector3.Cross(m_Vertices[s[i + 1]] - m_Vertices[s[i]], m_Vertices[s[i + 2]] - m_Vertices[s[i]]);
                    n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        internal void CopyFrom(Mesh o)
        {
            m_Vertices = (Vector3[])o.m_Vertices.Clone();
            normals = (Vector3[])o.normals.Clone(); tangents = (Vector4[])o.tangents.Clone();
            uv = (Vector2[])o.uv.Clone(); uv2 = (Vector2[])o.uv2.Clone();
            colors = (Color[])o.colors.Clone(); colors32 = (Color32[])o.colors32.Clone();
            boneWeights = (BoneWeight[])o.boneWeights.Clone(); bindposes = (Matrix4x4[])o.bindposes.Clone();
            m_SubMeshes.Clear();
            foreach (int[] s in o.m_SubMeshes) m_SubMeshes.Add((int[])s.Clone());
            bounds = o.bounds;
        }
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Instanced;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }

        // Reading `mesh` gives this filter its own copy, as in Unity.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !m_Instanced)
                {
                    Mesh copy = new Mesh();
                    copy.CopyFrom(m_Mesh);
                    copy.name = m_Mesh.name + " Instance";
                    m_Mesh = copy;
                    m_Instanced = true;
                }
                else if (m_Mesh == null) { m_Mesh = new Mesh(); m_Instanced = true; }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }
    }
}
