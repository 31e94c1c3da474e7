// Stand-in for UnityEngine.Object (not the real engine): names, fake null, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int s_NextId;
        [NonSerialized] readonly int m_InstanceID = ++s_NextId;
        [NonSerialized] internal bool m_Destroyed, m_PendingDestroy;
        /// <summary>A MonoBehaviour made with `new` has no engine object behind it: it equals null.</summary>
        [NonSerialized] internal bool m_NoNative;
        [NonSerialized] string m_Name = "";

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { return this is Component c && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.m_Name : m_Name; }
            set { if (this is Component c && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        internal bool IsDestroyed { get { return m_Destroyed; } }

        public int GetInstanceID() { return m_InstanceID; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed || o.m_NoNative; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }
        public override int GetHashCode() { return m_InstanceID; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // ---------------------------------------------------------------- destroy
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (!ReferenceEquals(go.transform.parent, null))
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_Scene = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        // ---------------------------------------------------------------- find
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in Engine.LiveGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add(c);
            }
            return list.ToArray();
        }

        // ---------------------------------------------------------------- instantiate
        public static Object Instantiate(Object original) { return Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // An asset (ScriptableObject, Material, Sprite...): a copy of its fields.
                var map0 = new Dictionary<Object, Object>();
                var copy = (Object)CreateBlank(original.GetType());
                map0[original] = copy;
                CopyFields(original, copy, map0);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcGo, map, pairs);
            root.m_Name = srcGo.m_Name + "(Clone)";
            foreach (var p in pairs) CopyComponent(p.Key, p.Value, map);
            Transform t = root.transform;
            if (pos.HasValue)
            {
                t.SetParentRaw(parent, false);
                t.position = pos.Value; t.rotation = rot.Value;
            }
            else
            {
                if (parent != null && worldStays)
                {
                    // keep the original's world placement
                    t.SetParentRaw(null, false);
                    t.SetParentRaw(parent, true);
                }
                else t.SetParentRaw(parent, false);
            }
            Engine.Activate(root);
            return original is GameObject ? (Object)root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.m_Name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes, true);
            go.m_ActiveSelf = src.m_ActiveSelf; go.m_Tag = src.m_Tag; go.m_Layer = src.m_Layer;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, go.transform));
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = go.AddComponentRaw(c.GetType());
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var child in src.transform.m_Children)
            {
                var cgo = CloneTree(child.gameObject, map, pairs);
                cgo.transform.SetParentRaw(go.transform, false);
            }
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform st)
            {
                var dt = (Transform)dst;
                dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
                if (st is RectTransform sr) ((RectTransform)dt).CopyFrom(sr);
                return;
            }
            if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            CopyFields(src, dst, map);
        }

        internal static object CreateBlank(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor == null) return RuntimeHelpers.GetUninitializedObject(t);
            var was = Engine.s_Creating;
            Engine.s_Creating = t;
            try { return ctor.Invoke(null); }
            finally { Engine.s_Creating = was; }
        }

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity would serialize: every field of a stand-in type but NonSerialized ones; for
        /// the game's types the public and [SerializeField] ones.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var f)) return f;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                     && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    bool stub = t.Assembly == typeof(Object).Assembly;
                    foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (fi.IsNotSerialized || typeof(Delegate).IsAssignableFrom(fi.FieldType)) continue;
                        // A readonly field marked [SerializeField] passes this test and is copied
                        // by Instantiate, unlike Unity, which never serializes readonly fields.
                        if (!stub && !((fi.IsPublic && !fi.IsInitOnly) || fi.IsDefined(typeof(SerializeField), true))) continue;
                        if (!stub && !Serializable(fi.FieldType)) continue;
                        list.Add(fi);
                    }
                }
                return s_Fields[type] = list.ToArray();
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested containers pass here because the element check recurses (an int[][] or a
            // List<List<int>> counts as serializable), while Unity's serializer does not handle a
            // container of containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Assembly == typeof(Object).Assembly || t.IsSerializable;
            return t.IsSerializable && !t.IsGenericType && !t.IsInterface && !t.IsAbstract;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var fi in SerializedFields(src.GetType()))
                fi.SetValue(dst, CopyValue(fi.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            // Past ten levels of nesting the stub hands back the original reference, so the clone
            // shares that object; Unity's serializer stops at its depth limit and copies none of
            // the deeper data.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 10) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (t.IsSerializable)
            {
                var n = CreateBlank(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
