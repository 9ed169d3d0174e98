// Stand-in for the Unity engine (the player loop: lifecycle messages, frames, coroutines, scenes, Instantiate): written for this project, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> comps = new List<Component>();
        static int serial;
        internal static int buildDepth, prefabDepth;
        static List<Component> pendingAwake = new List<Component>();
        static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static int phase;

        internal class SceneLoad { internal string name; internal bool additive; internal AsyncOperation op; }
        internal static List<SceneLoad> loads = new List<SceneLoad>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static string loadedLevel = "";
        static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        internal static void ResetAll()
        {
            foreach (GameObject g in objects) { g.destroyed = true; }
            foreach (Component c in comps) { c.destroyed = true; }
            foreach (GameObject g in prefabs.Values) foreach (GameObject t in Tree(g)) t.destroyed = true;
            objects = new List<GameObject>(); comps = new List<Component>(); serial = 0;
            buildDepth = 0; prefabDepth = 0; pendingAwake = new List<Component>();
            destroyQueue.Clear(); coroutines.Clear(); loads.Clear();
            scenes.Clear(); prefabBuilders.Clear(); prefabs.Clear(); loadedLevel = ""; overlaps.Clear();
        }

        // ---------------------------------------------------------------- registration and lifecycle
        internal static void RegisterObject(GameObject g)
        {
            if (prefabDepth > 0) g.isPrefab = true; else objects.Add(g);
        }
        internal static Component Attach(GameObject g, Component c)
        {
            c.go = g; c.serial = ++serial; g.components.Add(c);
            if (!g.isPrefab) comps.Add(c);
            return c;
        }
        internal static void AfterAdd(Component c)
        {
            if (c.go.isPrefab) return;
            if (buildDepth > 0) { c.pendingAwake = true; pendingAwake.Add(c); }
            else Sync(c);
        }
        internal static void BeginBuild() { buildDepth++; }
        internal static void EndBuild()
        {
            if (--buildDepth > 0) return;
            List<Component> list = pendingAwake; pendingAwake = new List<Component>();
            foreach (Component c in list)
            {
                c.pendingAwake = false;
                if (c is Behaviour && !c.destroyed && !c.awoken && c.go.activeInHierarchy)
                { c.awoken = true; Invoke(c, "Awake", null, false, true); }
            }
            foreach (Component c in list) Sync(c);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
        internal static void Sync(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || c.destroyed || c.pendingAwake || c.go.isPrefab) return;
            bool active = c.go.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true; Invoke(c, "Awake", null, false, true);
                if (c.destroyed) return;
                active = c.go.activeInHierarchy;
            }
            bool shouldEnable = c.awoken && active && b.enabledFlag;
            if (shouldEnable != c.enableCalled)
            {
                c.enableCalled = shouldEnable;
                Invoke(c, shouldEnable ? "OnEnable" : "OnDisable", null, false, true);
            }
            if (!c.go.activeInHierarchy) StopCoroutines(c as MonoBehaviour, co => true);
        }
        internal static void SyncTree(GameObject g)
        {
            foreach (GameObject t in Tree(g)) foreach (Component c in t.components.ToArray()) Sync(c);
        }
        internal static List<GameObject> Tree(GameObject g)
        {
            List<GameObject> l = new List<GameObject>(); AddTree(g.tr, l); return l;
        }
        static void AddTree(Transform t, List<GameObject> l)
        {
            l.Add(t.go); foreach (Transform c in t.children.ToArray()) AddTree(c, l);
        }

        // ---------------------------------------------------------------- reflection messages
        static Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] r;
            if (methodCache.TryGetValue((type, name), out r)) return r;
            List<MethodInfo> l = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
            r = l.ToArray(); methodCache[(type, name)] = r; return r;
        }
        static Dictionary<(Type, string), MethodInfo> noArgCache = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Pick(Type type, string name, object arg, bool hasArg)
        {
            if (!hasArg)
            {
                MethodInfo cached;
                if (!noArgCache.TryGetValue((type, name), out cached)) noArgCache[(type, name)] = cached = PickSlow(type, name, null, false);
                return cached;
            }
            return PickSlow(type, name, arg, hasArg);
        }
        static MethodInfo PickSlow(Type type, string name, object arg, bool hasArg)
        {
            MethodInfo[] ms = Methods(type, name);
            if (hasArg)
            {
                foreach (MethodInfo m in ms)
                {
                    if (m.GetParameters().Length != 1) continue;
                    Type p = m.GetParameters()[0].ParameterType;
                    if (arg == null ? (!p.IsValueType || Nullable.GetUnderlyingType(p) != null) : p.IsInstanceOfType(arg)) return m;
                }
            }
            foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) return m;
            if (!hasArg) foreach (MethodInfo m in ms) if (m.GetParameters().Length == 1 && !m.GetParameters()[0].ParameterType.IsValueType) return m;
            return null;
        }
        internal static bool HasMethod(Component c, string name, object arg, bool hasArg) { return Pick(c.GetType(), name, arg, hasArg) != null; }

        // Calls a script method by name (any access level); exceptions are logged and kept in StandIn.errors.
        internal static object Invoke(Component c, string name, object arg, bool hasArg, bool startIfCoroutine)
        {
            MethodInfo m = Pick(c.GetType(), name, arg, hasArg);
            if (m == null) return null;
            object r = null;
            try { r = m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { arg } : null); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e, c, name); return null; }
            catch (Exception e) { Report(e, c, name); return null; }
            if (startIfCoroutine && r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, name);
            return r;
        }
        internal static void Report(Exception e, Object ctx, string where)
        {
            string first = "";
            if (e.StackTrace != null) { string[] lines = e.StackTrace.Split('\n'); first = lines[0].Trim(); }
            string text = e.GetType().Name + ": " + e.Message + (where != null ? " (in " + (ReferenceEquals(ctx, null) ? "" : ctx.GetType().Name + ".") + where + ")" : "") + (first.Length > 0 ? " " + first : "");
            StandIn.errors.Add(text);
            Debug.LogError(text);
        }
        internal static bool SendMessageTo(GameObject g, string name, object arg)
        {
            if (g == null || g.destroyed || g.isPrefab || !g.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                if (!HasMethod(c, name, arg, true)) continue;
                any = true; Invoke(c, name, arg, true, true);
            }
            return any;
        }

        // ---------------------------------------------------------------- destroy
        internal static void QueueDestroy(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
        }
        internal static void DestroyNow(Object o, bool messages)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            GameObject g = o as GameObject;
            if (o is Transform) { Debug.LogError("Can't destroy Transform component. Destroy the GameObject instead."); return; }
            if (g != null)
            {
                List<GameObject> tree = Tree(g);
                List<Component> cs = new List<Component>();
                foreach (GameObject t in tree) cs.AddRange(t.components);
                if (messages)
                {
                    foreach (Component c in cs) if (c.enableCalled && !c.destroyed) { c.enableCalled = false; Invoke(c, "OnDisable", null, false, false); }
                    foreach (Component c in cs) if (c.awoken && !c.destroyed) Invoke(c, "OnDestroy", null, false, false);
                }
                foreach (Component c in cs) KillComponent(c);
                foreach (GameObject t in tree) { t.destroyed = true; objects.Remove(t); }
                if (g.tr.parentT != null) { g.tr.parentT.children.Remove(g.tr); }
                return;
            }
            Component comp = o as Component;
            if (comp != null)
            {
                if (messages)
                {
                    if (comp.enableCalled) { comp.enableCalled = false; Invoke(comp, "OnDisable", null, false, false); }
                    if (comp.awoken) Invoke(comp, "OnDestroy", null, false, false);
                }
                KillComponent(comp);
                comp.go.components.Remove(comp);
                return;
            }
            o.destroyed = true;
        }
        static void KillComponent(Component c)
        {
            c.destroyed = true; c.enableCalled = false; comps.Remove(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) StopCoroutines(mb, co => true);
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, methodName = name, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            if (ReferenceEquals(owner, null)) return;
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == (object)owner && which(co)) { co.done = true; coroutines.Remove(co); }
        }
        static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount; co.lastPhase = phase;
            while (true)
            {
                if (co.done) return;
                if (co.stack.Count == 0) { Finish(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e, co.owner, co.methodName ?? "coroutine"); co.done = true; coroutines.Remove(co); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.wait = y;
                if (y is WaitForSeconds) co.until = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }
        // A coroutine that ends resumes, at once, those that wait on it (yield return StartCoroutine(...)).
        static void Finish(Coroutine co)
        {
            co.done = true; coroutines.Remove(co);
            foreach (Coroutine p in coroutines.ToArray())
                if (!p.done && p.wait == (object)co && p.lastFrame < Time.frameCount + 1 && !p.owner.destroyed && p.owner.go.activeInHierarchy && p.lastPhase != phase) Step(p);
        }
        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.wait;
            if (y is WaitForEndOfFrame) return endOfFrame && co.lastPhase != phase;
            if (endOfFrame) return false;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (co.lastFrame >= Time.frameCount) return false;
            if (y is WaitForSeconds) return Time.time >= co.until - 1e-5f;
            if (y is IStandInWait) return ((IStandInWait)y).ready;
            return true;
        }
        static void RunCoroutines(bool endOfFrame)
        {
            phase++;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
        }

        // ---------------------------------------------------------------- frame
        static void CallAll(string name, bool requireStarted)
        {
            foreach (Component c in comps.ToArray())
            {
                if (c.destroyed || !c.enableCalled || (requireStarted && !c.started)) continue;
                Invoke(c, name, null, false, false);
            }
        }
        /// <summary>
        /// No FixedUpdate, physics step, OnGUI or rendering callback is ever called in this frame.
        /// Trigger messages come after LateUpdate here, whereas Unity calls FixedUpdate and raises
        /// trigger messages in its physics step before Update.
        /// </summary>
        internal static void Frame()
        {
            Time.Advance();
            foreach (Component c in comps.ToArray())
            {
                if (c.destroyed || c.started || !c.enableCalled || !(c is Behaviour)) continue;
                c.started = true;
                Invoke(c, "Start", null, false, true);
            }
            CallAll("Update", true);
            RunCoroutines(false);
            CallAll("LateUpdate", true);
            CheckTriggers();
            RunCoroutines(true);
            ProcessDestroys();
            ProcessLoads();
            // As in Unity, what a loaded scene's Awake destroyed is gone before its first Start.
            ProcessDestroys();
        }
        internal static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] q = destroyQueue.ToArray(); destroyQueue.Clear();
                foreach (Object o in q) DestroyNow(o, true);
            }
        }

        // ---------------------------------------------------------------- triggers
        static void CheckTriggers()
        {
            List<Collider> cols = new List<Collider>();
            // Every enabled collider on an active object takes part, with no trigger flag,
            // Rigidbody or layer test. Unity raises trigger messages only when one collider of a
            // pair is a trigger and a Rigidbody is involved, and it tests each collider's real
            // shape rather than a sphere.
            foreach (Component c in comps) { Collider k = c as Collider; if (k != null && !k.destroyed && k.enabled && k.go.activeInHierarchy) cols.Add(k); }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
            {
                Vector3 pi = cols[i].WorldCenter(); float ri = cols[i].WorldRadius();
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (cols[i].go == cols[j].go) continue;
                    float r = ri + cols[j].WorldRadius();
                    if ((cols[j].WorldCenter() - pi).sqrMagnitude <= r * r) now.Add((cols[i], cols[j]));
                }
            }
            HashSet<(Collider, Collider)> before = overlaps; overlaps = now;
            foreach ((Collider, Collider) p in now)
            {
                string msg = before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
                SendMessageTo(p.Item1.go, msg, p.Item2); SendMessageTo(p.Item2.go, msg, p.Item1);
            }
            foreach ((Collider, Collider) p in before)
            {
                if (now.Contains(p)) continue;
                SendMessageTo(p.Item1.go, "OnTriggerExit", p.Item2); SendMessageTo(p.Item2.go, "OnTriggerExit", p.Item1);
            }
        }

        // ---------------------------------------------------------------- scenes and prefabs
        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            AsyncOperation op = new AsyncOperation();
            if (name == null || !scenes.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                op.done = true; return op;
            }
            loads.Add(new SceneLoad { name = name, additive = additive, op = op });
            return op;
        }
        static void ProcessLoads()
        {
            foreach (SceneLoad l in loads.ToArray())
            {
                if (!l.op.activation) continue;
                loads.Remove(l);
                LoadNow(l.name, l.additive);
                l.op.done = true;
            }
        }
        internal static void LoadNow(string name, bool additive)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' couldn't be loaded."); return; }
            if (!additive)
            {
                foreach (GameObject g in objects.ToArray())
                    if (!g.destroyed && g.tr.parentT == null && !g.dontDestroy) DestroyNow(g, true);
                overlaps.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
                loadedLevel = name;
            }
            BeginBuild();
            try { build(); }
            catch (Exception e) { Report(e, null, "scene " + name); }
            finally { EndBuild(); }
        }
        internal static GameObject LoadPrefab(string path)
        {
            GameObject g;
            if (prefabs.TryGetValue(path, out g) && !g.destroyed) return g;
            Func<GameObject> b;
            if (!prefabBuilders.TryGetValue(path, out b)) return null;
            prefabDepth++;
            try { g = b(); }
            catch (Exception e) { Report(e, null, "prefab " + path); g = null; }
            finally { prefabDepth--; }
            if (g == null) return null;
            foreach (GameObject t in Tree(g)) if (!t.isPrefab) { t.isPrefab = true; objects.Remove(t); foreach (Component c in t.components) comps.Remove(c); }
            prefabs[path] = g;
            return g;
        }

        // ---------------------------------------------------------------- finding
        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject g in objects.ToArray()) if (!g.destroyed) yield return g;
        }
        internal static IEnumerable<Object> FindAll(Type t)
        {
            if (typeof(GameObject).IsAssignableFrom(t))
            { foreach (GameObject g in LiveObjects()) if (g.activeInHierarchy) yield return g; yield break; }
            foreach (Component c in comps.ToArray())
                if (!c.destroyed && c.go.activeInHierarchy && t.IsInstanceOfType(c)) yield return c;
        }
        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject g in LiveObjects()) if (g.objName == name && g.activeInHierarchy) return g;
                return null;
            }
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash), rest = slash < 0 ? "" : path.Substring(slash + 1);
            foreach (GameObject g in LiveObjects())
            {
                if (g.tr.parentT != null || g.objName != first) continue;
                Transform t = rest.Length == 0 ? g.tr : g.tr.Find(rest);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        // ---------------------------------------------------------------- Instantiate
        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if (srcGo == null)
            {
                // An original that is not a GameObject or a component is copied shallowly with
                // MemberwiseClone, so its arrays, lists and other reference fields stay shared
                // with the original. Unity copies such objects through serialization, which gives
                // the copy its own serialized arrays and lists.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.objName = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            BeginBuild();
            try
            {
                root = CopyTree(srcGo.tr, null, map);
                root.objName = srcGo.objName + "(Clone)";
                foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                    if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, 0, true);
                root.tr.localPos = pos.HasValue ? pos.Value : srcGo.tr.position;
                root.tr.localRot = rot.HasValue ? rot.Value : srcGo.tr.rotation;
            }
            finally { EndBuild(); }
            return original is GameObject ? root : (Object)map[original];
        }
        static GameObject CopyTree(Transform s, Transform parent, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(s.go.objName);
            g.activeSelfFlag = s.go.activeSelfFlag; g.layer = s.go.layer; g.tag = s.go.tag;
            map[s.go] = g; map[s] = g.tr;
            if (parent != null) { g.tr.parentT = parent; parent.children.Add(g.tr); }
            g.tr.localPos = s.localPos; g.tr.localRot = s.localRot; g.tr.localSc = s.localSc;
            foreach (Component c in s.go.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(g, n);
                map[c] = n;
                if (c is Behaviour) ((Behaviour)n).enabledFlag = ((Behaviour)c).enabledFlag;
                AfterAdd(n);
            }
            foreach (Transform ch in s.children.ToArray()) if (!ch.destroyed) CopyTree(ch, g.tr, map);
            return g;
        }
        static bool Skippable(Type ft)
        {
            return typeof(Delegate).IsAssignableFrom(ft) || typeof(IDictionary).IsAssignableFrom(ft)
                || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(HashSet<>));
        }
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth, bool isComponent)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                // For the engine's own component types, every writable instance field is copied,
                // run-time state included. A copy of a playing AudioSource is therefore already
                // playing, and a copied NavMeshAgent keeps its destination, whereas Unity copies
                // only the serialized settings.
                bool builtin = isComponent && t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
#pragma warning disable SYSLIB0050
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || Skippable(f.FieldType)) continue;
#pragma warning restore SYSLIB0050
                    if (!builtin && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }
        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            object m;
            if (v is Object) return map.TryGetValue(v, out m) ? m : v;
            // An NGUI event entry names its target component; in a copy it calls the copied target.
            EventDelegate ev = v as EventDelegate;
            if (ev != null && ev.callback != null && ev.callback.Target != null && map.TryGetValue(ev.callback.Target, out m))
                return new EventDelegate((EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), m, ev.callback.Method)) { oneShot = ev.oneShot };
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (t.IsArray)
            {
                Array a = (Array)v; Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth));
                return n;
            }
            // Past seven nested levels, a serializable object is not copied: it falls through to
            // be returned as is, so the copy shares it with the original. Unity never shares plain
            // serializable class instances between an original and its copy.
            if (t.IsDefined(typeof(SerializableAttribute), false) && !Skippable(t) && !(v is IEnumerable) && depth < 7)
            {
                object n;
                try { n = Activator.CreateInstance(t, true); }
                catch (Exception) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, n, map, depth + 1, false);
                return n;
            }
            // Any other reference, such as a Queue or an object of a class without the
            // Serializable attribute, is handed over as is, so original and copy share it. Unity
            // does not serialize such fields, so its copy keeps whatever the component's own field
            // initialiser made.
            return v;
        }
    }
}
