// Stand-in for the Unity engine: Renderer and its kinds. Plain: they keep their materials and
// settings and draw nothing. Reading `materials`/`material` gives per-renderer copies, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        // The copies this renderer made; any other material (a shared asset, a template) is copied on the next read.
        readonly HashSet<Material> m_Instances = new HashSet<Material>();

        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public bool useLightProbes { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Transform probeAnchor { get; set; }
        protected virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }

        public Bounds bounds
        {
            get
            {
                Bounds lb = LocalBounds;
                Transform t = transform;
                Bounds b = new Bounds(t.TransformPoint(lb.center), Vector3.zero);
                Vector3 e = lb.extents;
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(t.TransformPoint(lb.center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
                return b;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                    if (m_Materials[i] != null && !m_Instances.Contains(m_Materials[i])) m_Instances.Add(m_Materials[i] = m_Materials[i].Instance());
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
        protected override Bounds LocalBounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : base.LocalBounds;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public Mesh sharedMesh { get; set; }
        public Bounds localBounds { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public SkinQuality quality { get; set; }
        protected override Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : localBounds; } }

        // Copies the shared mesh as it stands (no bones move here).
        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null) return;
            if (sharedMesh == null) { mesh.Clear(); return; }
            mesh.CopyFrom(sharedMesh);
        }
    }

    public enum SkinQuality { Auto, Bone1, Bone2, Bone4 = 4 }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> m_Positions = new List<Vector3>();
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int positionCount { get { return m_Positions.Count; } set { SetVertexCount(value); } }

        public void SetVertexCount(int count)
        {
            while (m_Positions.Count > count) m_Positions.RemoveAt(m_Positions.Count - 1);
            while (m_Positions.Count < count) m_Positions.Add(Vector3.zero);
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= m_Positions.Count) SetVertexCount(index + 1);
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }
}
