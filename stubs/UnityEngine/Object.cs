// Stand-in for the Unity engine (Object, Component, Behaviour, GameObject): written for this project, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Object, Component, Behaviour and GameObject. A destroyed object tests false
    /// and compares equal to null. Component lookups search each GameObject's own list and skip
    /// destroyed entries. Child searches walk the Transform tree.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        internal string objName = "";
        public virtual string name { get { return objName; } set { objName = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aDead = ReferenceEquals(a, null) || a.destroyed, bDead = ReferenceEquals(b, null) || b.destroyed;
            if (aDead || bDead) return aDead && bDead && (ReferenceEquals(a, null) || ReferenceEquals(b, null) || ReferenceEquals(a, b));
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }
        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> l = new List<T>(); foreach (Object o in Engine.FindAll(typeof(T))) l.Add((T)o); return l.ToArray();
        }
        public static Object FindObjectOfType(Type t) { foreach (Object o in Engine.FindAll(t)) return o; return null; }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enableCalled, pendingAwake;
        internal int serial;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go != null ? go.transform : null; } }
        public override string name { get { return go != null ? go.name : objName; } set { if (go != null) go.name = value; else objName = value; } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get { return enabledFlag; }
            set { if (enabledFlag == value) return; enabledFlag = value; Engine.Sync(this); }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfFlag = true, dontDestroy, isPrefab;
        public int layer;
        private string tagValue = "Untagged";
        /// <summary>
        /// Any string is kept and null becomes Untagged, unlike Unity, which throws when the tag is
        /// not defined.
        /// </summary>
        public string tag { get { return tagValue; } set { tagValue = value ?? "Untagged"; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) { objName = name; Engine.RegisterObject(this); tr = (Transform)Engine.Attach(this, new Transform()); }

        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = tr; t != null; t = t.parentT) if (!t.go.activeSelfFlag) return false;
                return true;
            }
        }
        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Engine.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            if (t == typeof(Transform)) return tr;
            Component c = (Component)Activator.CreateInstance(t, true);
            Engine.Attach(this, c);
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new Type[] { rc.m_Type0, rc.m_Type1 })
                    if (need != null && GetComponent(need) == null && !need.IsAbstract) AddComponent(need);
            Engine.AfterAdd(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (!c.destroyed && c is T) return (T)(object)c;
            return default(T);
        }
        public Component GetComponent(Type t)
        {
            foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponentInChildren<T>()
        {
            foreach (T t in GetComponentsInChildren<T>(false)) return t;
            return default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> l = new List<T>();
            Collect(tr, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> l)
        {
            if (!includeInactive && !t.go.activeInHierarchy) return;
            foreach (Component c in t.go.components) if (!c.destroyed && c is T) l.Add((T)(object)c);
            foreach (Transform ch in t.children.ToArray()) Collect(ch, includeInactive, l);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = Engine.SendMessageTo(this, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
        }

        public static GameObject Find(string name) { return Engine.FindGameObject(name); }
    }
}
