// Stand-in for UnityEngine.GameObject (not the real engine): components, activation, tags and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal string m_Name { get { return base.name; } set { base.name = value; } }
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal string m_Tag = "Untagged";
        internal int m_Layer;
        internal int m_Scene;
        /// <summary>A prefab asset: never active, never found, never unloaded.</summary>
        internal bool m_IsPrefab;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes, false) { }
        public GameObject(string name, params Type[] components) : this(name, components, false) { }

        internal GameObject(string name, Type[] components, bool raw)
        {
            base.name = name;
            m_Scene = SceneManagement.SceneManager.BuildingHandle;
            bool rect = components.Contains(typeof(RectTransform));
            m_Transform = (Transform)AddComponentRaw(rect ? typeof(RectTransform) : typeof(Transform));
            Engine.Register(this);
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        /// <summary>Host: a prefab asset that the scene's code instantiates.</summary>
        internal static GameObject CreatePrefab(string name, params Type[] components)
        {
            bool rect = components.Contains(typeof(RectTransform));
            var go = new GameObject(name, rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes, true) { m_IsPrefab = true };
            foreach (var t in components) if (t != typeof(RectTransform)) go.AddComponent(t);
            return go;
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.gameObject.m_ActiveSelf || t.gameObject.m_IsPrefab || t.gameObject.m_Destroyed) return false;
                return true;
            }
        }
        /// <summary>
        /// The setter accepts any string, and CompareTag just compares strings; Unity throws a
        /// UnityException when a tag is set to a name that is not defined in the project.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        /// <summary>
        /// Any int is stored here, unlike Unity, which reports an error for a layer outside 0 to
        /// 31.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }
        public bool isStatic { get; set; }
        public SceneManagement.Scene scene { get { return new SceneManagement.Scene(m_Scene); } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            var before = Engine.ActiveStates(this);
            m_ActiveSelf = value;
            Engine.ApplyActiveChanges(before);
        }

        // ---------------------------------------------------------------- components
        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)CreateBlank(type);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.Register(c);
            return c;
        }

        /// <summary>
        /// This stub does not check DisallowMultipleComponent, so a second component of such a type
        /// is simply added; Unity refuses to add it.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = AddComponentRaw(type);
            if (c is Behaviour b && activeInHierarchy) Engine.AwakeBehaviour(b);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return m_Components.FirstOrDefault(c => c.GetType().Name == type && !c.m_Destroyed); }
        public Component[] GetComponents(Type type) { return m_Components.Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).ToArray(); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents(type));
            foreach (var ch in go.transform.m_Children) Collect(ch.gameObject, type, includeInactive, list);
        }
        public Component GetComponentInParent(Type type)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        // ---------------------------------------------------------------- find
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.LiveGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    string path = name.TrimStart('/');
                    var first = path.Split('/')[0];
                    if (go.transform.m_Parent == null && go.m_Name == first)
                    {
                        var t = path == first ? go.transform : go.transform.Find(path.Substring(first.Length + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                }
                else if (go.m_Name == name) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// A tag that is not defined gives an empty array here (and null from the single-result
        /// methods), unlike Unity, which throws a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.LiveGameObjects().Where(g => g.activeInHierarchy && g.m_Tag == tag).ToArray();
        }

        // ---------------------------------------------------------------- messages
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) received |= Engine.Invoke(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>
        /// The options argument is ignored and every level is sent with DontRequireReceiver, so no
        /// error is ever logged; Unity with RequireReceiver logs an error when nothing in the
        /// hierarchy receives the message.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (var ch in m_Transform.m_Children.ToArray()) ch.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }
    }
}
