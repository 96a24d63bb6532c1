// Stand-in for the Unity engine: Instantiate's deep copy (a GameObject hierarchy with its components; serialized fields copied, references inside the copy re-pointed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<(Type, bool), FieldInfo[]> s_Fields = new Dictionary<(Type, bool), FieldInfo[]>();

        public static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldSpace)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)Engine.CreateBlank(original.GetType());
                // This copies every field, serialized or not, unlike Unity's Instantiate, which
                // copies only the serialized fields of such an object.
                CopyFields(original, copy, new Dictionary<object, object>(), true);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            GameObject root;
            Engine.s_AssetScope++;
            try { root = Build(srcGo, map, made); }
            finally { Engine.s_AssetScope--; }
            foreach (KeyValuePair<object, object> p in map.ToArray())
                if (p.Key is Component c && !(c is Transform)) CopyFields(c, p.Value, map, c.GetType().Assembly == s_Engine);
            root.m_Name = srcGo.name + "(Clone)";
            Transform rt = root.transform;
            if (parent != null) rt.SetParent(parent, worldSpace);
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
            Engine.Adopt(made);
            return (Object)map[original];
        }

        static GameObject Build(GameObject src, Dictionary<object, object> map, List<GameObject> made)
        {
            var go = new GameObject(src.name);
            made.Add(go);
            map[src] = go;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            Transform st = src.transform, dt = go.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = (Component)Engine.CreateBlank(c.GetType());
                n.m_GameObject = go;
                go.m_Components.Add(n);
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                map[c] = n;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cg = Build(child.gameObject, map, made);
                cg.transform.m_Parent = dt;
                dt.m_Children.Add(cg.transform);
            }
            return go;
        }

        static FieldInfo[] FieldsOf(Type type, bool all)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue((type, all), out FieldInfo[] f)) return f;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo fi in t.GetFields(Flags))
                        if (all || IsSerialized(fi)) list.Add(fi);
                return s_Fields[(type, all)] = list.ToArray();
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.Assembly == s_Engine) return t.IsValueType || t == typeof(AnimationCurve) || t == typeof(Gradient);
            return !t.IsGenericType && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all, int depth = 0)
        {
            foreach (FieldInfo f in FieldsOf(src.GetType(), all))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, all, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool shallow, int depth)
        {
            // A null field stays null here, even when its type is a serializable class, unlike
            // Unity's serializer, which gives such a field a new instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (v is Gradient g)
            {
                var ramp = new Gradient();
                ramp.SetKeys(g.colorKeys, g.alphaKeys);
                return ramp;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (depth > 8) return null;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, shallow, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(CopyValue(e, map, shallow, depth + 1));
                return list;
            }
            if (shallow || t.Assembly == s_Engine) return v;
            if (t.IsValueType && !t.IsSerializable) return v;
            // The copy takes the value's runtime type, unlike Unity's serializer, which writes a
            // field's declared type unless the field uses SerializeReference, so data held only by
            // a subclass is lost there.
            object n = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : Engine.CreateBlank(t);
            CopyFields(v, n, map, false, depth + 1);
            return n;
        }
    }
}
