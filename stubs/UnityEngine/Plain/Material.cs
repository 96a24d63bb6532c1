// Stand-in for the Unity engine: Material and Shader. Plain: a material keeps its properties in
// dictionaries by property id; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static int s_GlobalLod = int.MaxValue;
        static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();
        public int renderQueue { get; set; } = 2000;

        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                int id;
                if (!s_Ids.TryGetValue(name ?? "", out id)) { id = s_Ids.Count + 1; s_Ids.Add(name ?? "", id); }
                return id;
            }
        }

        // Every shader name is found; the same name gives the same shader.
        public static Shader Find(string name)
        {
            // Unity returns null for a name that no loaded shader has; here only a null or empty
            // name gives null.
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_Shaders)
            {
                Shader s;
                if (!s_Shaders.TryGetValue(name, out s) || s == null) { s = new Shader { name = name }; s_Shaders[name] = s; }
                return s;
            }
        }

        /// <summary>
        /// Empty here; in Unity this call loads all shaders ahead of use so that later first draws
        /// do not stall.
        /// </summary>
        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        Props m_Props;

        // Instantiate copies fields shallowly, so a copy takes its own properties on first use.
        class Props
        {
            public Material owner;
            public Dictionary<int, object> values = new Dictionary<int, object>();
            public Dictionary<int, Vector4> st = new Dictionary<int, Vector4>();
            public HashSet<string> keywords = new HashSet<string>();
        }

        Props P
        {
            get
            {
                if (m_Props == null) m_Props = new Props { owner = this };
                else if (!ReferenceEquals(m_Props.owner, this))
                    m_Props = new Props { owner = this, values = new Dictionary<int, object>(m_Props.values), st = new Dictionary<int, Vector4>(m_Props.st), keywords = new HashSet<string>(m_Props.keywords) };
                return m_Props;
            }
        }

        Dictionary<int, object> m_Values { get { return P.values; } }
        Dictionary<int, Vector4> m_ST { get { return P.st; } }
        HashSet<string> m_Keywords { get { return P.keywords; } }
        int m_RenderQueue = -1;
        static readonly int s_Color = Shader.PropertyToID("_Color"), s_MainTex = Shader.PropertyToID("_MainTex");

        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; m_RenderQueue = source.m_RenderQueue; }
        /// <summary>
        /// The contents string is ignored and shader stays null, while Unity builds the material's
        /// shader from the shader source text it is given.
        /// </summary>
        public Material(string contents) { name = ""; }

        public Shader shader { get; set; }
        public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : (shader != null ? shader.renderQueue : 2000); } set { m_RenderQueue = value; } }

        public Color color { get { return GetColor(s_Color); } set { SetColor(s_Color, value); } }
        public Texture mainTexture { get { return GetTexture(s_MainTex); } set { SetTexture(s_MainTex, value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset(s_MainTex); } set { SetTextureOffset(s_MainTex, value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale(s_MainTex); } set { SetTextureScale(s_MainTex, value); } }

        internal Material Instance()
        {
            Material m = new Material(this);
            m.name = name + " (Instance)";
            return m;
        }

        T Get<T>(int id, T fallback) { object v; return m_Values.TryGetValue(id, out v) && v is T ? (T)v : fallback; }
        Vector4 ST(int id) { Vector4 v; return m_ST.TryGetValue(id, out v) ? v : new Vector4(1f, 1f, 0f, 0f); }

        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        /// <summary>
        /// True only for properties that were set on this material or copied into it, while Unity
        /// checks whether the shader declares the property; a fresh material here has none.
        /// </summary>
        public bool HasProperty(int id) { return m_Values.ContainsKey(id); }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int id, float value) { m_Values[id] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int id) { return Get(id, 0f); }
        public void SetColor(int id, Color value) { m_Values[id] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int id) { return GetVector(id); }
        public Vector4 GetVector(int id) { object v; return m_Values.TryGetValue(id, out v) ? (v is Color ? (Vector4)(Color)v : v is Vector4 ? (Vector4)v : Vector4.zero) : Vector4.zero; }
        public void SetMatrix(int id, Matrix4x4 value) { m_Values[id] = value; }
        public void SetTexture(int id, Texture value) { m_Values[id] = value; }
        public Texture GetTexture(int id) { object v; return m_Values.TryGetValue(id, out v) ? v as Texture : null; }
        public void SetTextureOffset(int id, Vector2 value) { Vector4 v = ST(id); m_ST[id] = new Vector4(v.x, v.y, value.x, value.y); }
        public Vector2 GetTextureOffset(int id) { Vector4 v = ST(id); return new Vector2(v.z, v.w); }
        public void SetTextureScale(int id, Vector2 value) { Vector4 v = ST(id); m_ST[id] = new Vector4(value.x, value.y, v.z, v.w); }
        public Vector2 GetTextureScale(int id) { return ST(id); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) return;
            foreach (KeyValuePair<int, object> kv in mat.m_Values) m_Values[kv.Key] = kv.Value;
            foreach (KeyValuePair<int, Vector4> kv in mat.m_ST) m_ST[kv.Key] = kv.Value;
            m_Keywords.UnionWith(mat.m_Keywords);
        }
    }
}
