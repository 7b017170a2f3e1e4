// Stand-in for GameObject, Component, Behaviour and MonoBehaviour: hierarchy, active state, Find by
// name among active objects, AddComponent/GetComponent(s). Written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The root objects of the running scene.</summary>
    public static class SceneObjects
    {
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        public static IReadOnlyList<GameObject> Roots => s_roots;

        public static IEnumerable<GameObject> All(bool includeInactive = true)
        {
            foreach (var r in s_roots.ToArray())
                foreach (var g in Walk(r, includeInactive)) yield return g;
        }
        internal static IEnumerable<GameObject> AllActive() => All(false);
        static IEnumerable<GameObject> Walk(GameObject g, bool includeInactive)
        {
            if (!g || (!includeInactive && !g.activeSelf)) yield break;
            yield return g;
            foreach (var c in g.transform.m_children.ToArray())
                foreach (var x in Walk(c.gameObject, includeInactive)) yield return x;
        }
        /// <summary>
        /// Opens a scene: the given (inactive) roots become active together, so that every object is
        /// there to be found before the first Awake runs; then Awake and OnEnable run root by root.
        /// </summary>
        public static void Load(IEnumerable<GameObject> roots)
        {
            var list = roots.ToList();
            foreach (var r in list) r.m_activeSelf = true;
            GameObject.s_hierarchyVersion++;
            foreach (var r in list) PlayerLoop.Activated(r);
        }

        /// <summary>Destroys every object: a new, empty scene.</summary>
        public static void Clear()
        {
            foreach (var r in s_roots.ToArray()) PlayerLoop.DestroyNow(r);
            s_roots.Clear();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_placeholder;
        Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool root)
        {
            this.name = name;
            m_transform = new Transform();
            Attach(m_transform);
            SceneObjects.s_roots.Add(this);
        }

        internal RectTransform ReplaceTransformWithRect()
        {
            var rt = new RectTransform();
            rt.m_parent = m_transform.m_parent; rt.m_children.AddRange(m_transform.m_children);
            foreach (var c in rt.m_children) c.m_parent = rt;
            rt.m_localPosition = m_transform.m_localPosition; rt.m_localRotation = m_transform.m_localRotation; rt.m_localScale = m_transform.m_localScale;
            if (rt.m_parent != null) rt.m_parent.m_children[rt.m_parent.m_children.IndexOf(m_transform)] = rt;
            m_components[m_components.IndexOf(m_transform)] = rt;
            rt.m_gameObject = this;
            m_transform = rt;
            return rt;
        }

        internal void Attach(Component c) { c.m_gameObject = this; m_components.Add(c); }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag, while Unity throws when a tag isn't defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_activeSelf;
        // Cached until any object's active state, parent or life changes (s_hierarchyVersion).
        internal static int s_hierarchyVersion;
        int m_activeVersion = -1;
        bool m_activeCached;
        public bool activeInHierarchy
        {
            get
            {
                if (m_activeVersion != s_hierarchyVersion)
                {
                    m_activeCached = !m_destroyed && m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);
                    m_activeVersion = s_hierarchyVersion;
                }
                return m_activeCached;
            }
        }
        public bool isStatic { get; set; }
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            s_hierarchyVersion++;
            if (!wasActive && activeInHierarchy) PlayerLoop.Activated(this);
            else if (wasActive && !activeInHierarchy) PlayerLoop.Deactivated(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return ReplaceTransformWithRect();
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Placeholders.Fill(c);
            if (activeInHierarchy) PlayerLoop.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            var c = m_components.FirstOrDefault(x => !x.m_destroyed && type.IsInstanceOfType(x));
            // A placeholder object creates a missing engine component when asked for it, so code
            // that reads it never sees null. Unity returns null when the object lacks the
            // component.
            if (c == null && m_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type.Assembly == typeof(Object).Assembly && !m_destroyed)
                c = AddComponent(type);
            return c;
        }
        public Component GetComponent(string type) => m_components.FirstOrDefault(c => !c.m_destroyed && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && !(component is Object o && !o); }
        public T[] GetComponents<T>() => m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            list.AddRange(g.GetComponents<T>());
            foreach (var c in g.transform.m_children.ToArray()) Collect(c.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.m_parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.m_parent) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string method) => SendMessage(method, null);
        public void SendMessage(string method, object value)
        {
            foreach (var c in m_components.ToArray()) if (c is MonoBehaviour mb) PlayerLoop.Invoke(mb, method, value);
        }

        /// <summary>Finds an active object by name, or by a path "a/b/c" from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split('/');
                foreach (var r in SceneObjects.s_roots.ToArray())
                    if (r && r.activeSelf && r.name == parts[0])
                    {
                        var t = parts.Length == 1 ? r.transform : r.transform.Find(string.Join("/", parts.Skip(1)));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return SceneObjects.AllActive().FirstOrDefault(g => g.name == name);
        }
        public static GameObject FindWithTag(string tag) => SceneObjects.AllActive().FirstOrDefault(g => g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => SceneObjects.AllActive().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.transform;
        public override string name { get => m_gameObject != null ? m_gameObject.name : base.name; set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public bool CompareTag(string t) => m_gameObject.CompareTag(t);
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public Component GetComponent(string type) => m_gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => m_gameObject.GetComponentsInParent<T>();
        public void SendMessage(string method) => m_gameObject.SendMessage(method);
        public void SendMessage(string method, object value) => m_gameObject.SendMessage(method, value);
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy)
                {
                    if (value) PlayerLoop.Enabled(mb); else PlayerLoop.Call(mb, "OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled => m_enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_enabledCalled;
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            // Only a method with no parameters is found. Unity can also start a method that takes
            // one argument, passed through its StartCoroutine overload with a value.
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopCoroutine(Coroutine c) { if (c != null) c.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in m_coroutines.ToArray()) if (c.m_root == routine) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in m_coroutines.ToArray()) if (c.m_methodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in m_coroutines.ToArray()) c.Stop(); }
        public void Invoke(string methodName, float time) => PlayerLoop.InvokeLater(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.InvokeLater(this, methodName, time, repeatRate);
        public void CancelInvoke() => PlayerLoop.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => PlayerLoop.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => PlayerLoop.IsInvoking(this, methodName);
        public static void print(object message) => Debug.Log(message);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Holds one required type, while Unity's RequireComponent can also take two or three.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type t) { m_Type0 = t; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public int order { get; }
        public DefaultExecutionOrder(int order) { this.order = order; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// Header, Tooltip, Range, Space and TextArea drop their arguments here, while Unity's
    /// attributes keep them in public fields for the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int a, int b) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { }
}
