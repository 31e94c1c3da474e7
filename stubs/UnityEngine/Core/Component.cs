// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (not the real engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object parameter = null) { m_GameObject.BroadcastMessage(methodName, parameter); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        [NonSerialized] internal bool m_Awoken, m_Started, m_EnabledCalled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && m_Awoken && !m_Destroyed && m_GameObject.activeInHierarchy)
                    Engine.SetEnabledState(mb, value);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public MonoBehaviour()
        {
            // A MonoBehaviour made with `new` outside engine creation is only marked as having no
            // engine object here, and nothing is logged; Unity also logs a warning against
            // creating a MonoBehaviour with the `new` keyword.
            if (Engine.s_Creating != GetType()) m_NoNative = true;
        }

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return new Coroutine(this, routine) { m_Done = true };
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            Engine.StartCoroutine(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value);
            // When no method of that name exists, m is null and this line throws a
            // NullReferenceException; Unity instead logs an error that the coroutine couldn't be
            // started.
            var co = StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
            co.m_MethodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.Stop();
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in m_Coroutines.ToArray()) if (c.m_Root == routine) c.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in m_Coroutines.ToArray()) if (c.m_MethodName == methodName) c.Stop();
        }
        public void StopAllCoroutines()
        {
            // Invoke and InvokeRepeating run as coroutines in this stub, so this also cancels
            // them; Unity's StopAllCoroutines leaves pending Invoke calls alone.
            foreach (var c in m_Coroutines.ToArray()) c.Stop();
        }

        public void Invoke(string methodName, float time) { StartCoroutine(InvokeLater(methodName, time, -1f)); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { StartCoroutine(InvokeLater(methodName, time, repeatRate)); }
        public void CancelInvoke() { StopCoroutine("__invoke"); }
        IEnumerator InvokeLater(string methodName, float time, float repeat)
        {
            m_Coroutines[m_Coroutines.Count - 1].m_MethodName = "__invoke";
            yield return new WaitForSeconds(time);
            do
            {
                Engine.Invoke(this, methodName, null);
                if (repeat < 0) yield break;
                yield return new WaitForSeconds(repeat);
            } while (true);
        }

        public static void print(object message) { Debug.Log(message); }
    }
}
