// Stand-in for UnityEngine.Object: names, Unity's null rules for destroyed objects, Destroy at the
// end of the frame, and Instantiate that copies a whole hierarchy. Written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each object gets its identity from a static counter, and the m_destroyed flag makes a
    /// destroyed object equal to null and false while a reference to it still exists. Destroy and
    /// DestroyImmediate hand the work to PlayerLoop. Instantiate clones the GameObject tree with
    /// messages held back and records each original-to-copy pair in one map. It then copies
    /// component fields through that map, so internal references point into the copy, before
    /// PlayerLoop.Activated runs.
    /// </summary>
    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        internal bool m_destroyed;
        string m_name = "";

        public virtual string name { get => m_name; set => m_name = value ?? ""; }
        public int GetInstanceID() => m_id;
        public HideFlags hideFlags { get; set; }

        static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool la = IsAlive(a), lb = IsAlive(b);
            if (!la || !lb) return la == lb;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => IsAlive(o);
        public override bool Equals(object o) => o is Object u ? this == u : (o == null && !IsAlive(this));
        public override int GetHashCode() => m_id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object o) => Destroy(o, 0f);
        public static void Destroy(Object o, float t)
        {
            if (!IsAlive(o)) return;
            if (t > 0) PlayerLoop.DestroyLater(o, t); else PlayerLoop.DestroyAtEndOfFrame(o);
        }
        public static void DestroyImmediate(Object o) { if (IsAlive(o)) PlayerLoop.DestroyNow(o); }
        /// <summary>
        /// This body is empty, whereas Unity marks the object so that it survives the next scene
        /// load.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in SceneObjects.AllActive())
                foreach (var c in go.m_components)
                    if (c is T t && (!(c is Behaviour b) || b.enabled)) list.Add(t);
            if (typeof(T) == typeof(GameObject)) foreach (var go in SceneObjects.AllActive()) list.Add(go as T);
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, null, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, null, null, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position, rotation, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, position, rotation, true);
        public static Object Instantiate(Object original) => Clone(original, null, null, null, true);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, null, null, false);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, position, rotation, true);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, position, rotation, true);

        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original is GameObject g ? g : original is Component c ? c.gameObject : null;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = PlayerLoop.WithoutMessages(() => CloneHierarchy(srcGo, map));
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            root.name = srcGo.name + "(Clone)";
            var t = root.transform;
            var src = srcGo.transform;
            if (parent != null) t.SetParent(parent, false);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent != null && worldPositionStays) { t.position = src.position; t.rotation = src.rotation; }
            PlayerLoop.Activated(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { m_placeholder = src.m_placeholder };
            go.tag = src.tag; go.layer = src.layer;
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            var st = src.transform; var t = go.transform;
            map[st] = t;
            if (st is RectTransform srt) { var rt = go.ReplaceTransformWithRect(); map[st] = rt; t = rt; CopyFields(srt, rt, map); }
            t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
            foreach (var comp in src.m_components)
            {
                if (comp is Transform) continue;
                var nc = (Component)Activator.CreateInstance(comp.GetType(), true);
                go.Attach(nc);
                map[comp] = nc;
            }
            foreach (var child in st.m_children)
            {
                var cgo = CloneHierarchy(child.gameObject, map);
                SceneObjects.s_roots.Remove(cgo);
                GameObject.s_hierarchyVersion++;
                cgo.transform.m_parent = t;
                t.m_children.Add(cgo.transform);
            }
            return go;
        }

        static readonly HashSet<Type> s_baseTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var type = src.GetType(); type != null && !s_baseTypes.Contains(type); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) || f.DeclaringType.Assembly == typeof(Object).Assembly)
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        // Values of a copied component: references into the copied hierarchy point into the copy;
        // serializable plain objects, lists and arrays are copied (as Unity's serialization does).
        internal static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
            var type = v.GetType();
            if (type.IsValueType || v is string || v is Delegate || v is Type) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(type.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                var n = Placeholders.New(type);
                map[v] = n;
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            return v;
        }
    }

    public enum HideFlags { None = 0, HideAndDontSave = 61 }
}
