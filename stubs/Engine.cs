// Stand-in for the engine (not Unity): the frame loop, messages, coroutines, scenes, cloning and destroying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly SortedDictionary<int, (string path, Action build)> scenes = new SortedDictionary<int, (string, Action)>();
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static readonly List<Behaviour> toStart = new List<Behaviour>();
        internal static readonly List<(LogType type, string message)> log = new List<(LogType, string)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static GameObject hovered, pressed;
        internal static bool building, makingPrefab, unloading, quit;
        internal static int loadedLevel = -1, pendingLoad = -1, frame;
        internal static double time, levelTime;
        static double fixedAccum;

        internal static void Register(GameObject go)
        {
            go.inScene = !makingPrefab;
            if (go.inScene) sceneObjects.Add(go);
        }

        internal static bool Live(GameObject go) => go.inScene && !building;

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var g in Tree(child.gameObject)) yield return g;
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The most derived method of that name, private ones included.</summary>
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Exception(e.InnerException); }
        }

        internal static void Exception(Exception e) => Write(LogType.Exception, e.ToString());

        internal static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            log.Add((type, text));
            if (Host.Echo) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabledFlag && !b.onEnabled && !c.destroyed && c.go.activeInHierarchy)
            {
                b.onEnabled = true;
                Send(c, "OnEnable");
                if (!b.started) toStart.Add(b);
            }
        }

        internal static void Deactivate(Component c)
        {
            if (c is Behaviour b && b.onEnabled)
            {
                b.onEnabled = false;
                Send(c, "OnDisable");
            }
        }

        /// <summary>Runs a change of activeSelf or parent, then the messages of the objects whose activeInHierarchy it changed.</summary>
        internal static void ChangeActivation(GameObject root, Action change)
        {
            var tree = Tree(root).ToList();
            var before = tree.Select(g => g.activeInHierarchy).ToList();
            change();
            if (!Live(root)) return;
            for (int i = 0; i < tree.Count; i++)
            {
                var g = tree[i];
                if (g.destroyed || g.activeInHierarchy == before[i]) continue;
                foreach (var c in g.components.ToArray())
                    if (g.activeInHierarchy) Activate(c); else Deactivate(c);
                if (!g.activeInHierarchy) StopCoroutines(c => c.owner.go == g);
            }
        }

        static void SendToAll(GameObject go, string name, object arg)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour && !c.destroyed && !go.destroyed) Send(c, name, arg);
        }

        static void SendToEnabled(GameObject go, string name)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && b.enabledFlag && b.awoken && !c.destroyed && go.activeInHierarchy) Send(c, name);
        }

        static void Broadcast(string name)
        {
            foreach (var go in sceneObjects.ToArray())
                foreach (var c in go.components.ToArray())
                    if (c is Behaviour b && b.started && b.enabledFlag && !b.destroyed && go.activeInHierarchy && Method(c.GetType(), name) != null)
                        Send(c, name);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 16 && toStart.Count > 0; pass++)
            {
                var list = toStart.ToArray();
                toStart.Clear();
                foreach (var b in list)
                {
                    if (b.started || b.destroyed || !b.enabledFlag || !b.go.activeInHierarchy || Queued(b.transform)) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        /// <summary>A component whose object is about to be destroyed does not start.</summary>
        static bool Queued(Transform t) => t != null && (t.go.queued || Queued(t.parentT));

        // ---- the frame ----

        internal static void Frame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            levelTime += Time.deltaTime;
            RunStarts();
            for (fixedAccum += Time.deltaTime; fixedAccum >= Time.fixedDeltaTime - 1e-6; fixedAccum -= Time.fixedDeltaTime)
            {
                float dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Triggers();
                Resume(c => c.wait is WaitForFixedUpdate);
                Time.deltaTime = dt;
                RunStarts();
            }
            Mouse();
            RunStarts();
            Broadcast("Update");
            // Any other yielded value, including an IEnumerator, only resumes the routine on the
            // next frame, while Unity would run a yielded IEnumerator as a nested routine and wait
            // for it to finish.
            Resume(c => c.wait is WaitForSeconds w ? c.frame < frame && time + 1e-6 >= c.until
                : c.wait is Coroutine other ? other.done
                : !(c.wait is WaitForEndOfFrame || c.wait is WaitForFixedUpdate) && c.frame < frame);
            RunInvokes();
            Resume(c => c.wait is WaitForEndOfFrame);
            RunDestroys();
            if (pendingLoad >= 0)
            {
                int level = pendingLoad;
                pendingLoad = -1;
                Load(level);
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Sends OnMouseEnter, OnMouseExit, OnMouseDown, OnMouseOver and OnMouseUp, but unlike
        /// Unity it never sends OnMouseDrag while the button is held or OnMouseUpAsButton on
        /// release.
        /// </summary>
        static void Mouse()
        {
            var cam = Camera.main;
            GameObject over = null;
            if (cam != null) over = Physics2D.Front(cam.ScreenToWorldPoint(Input.mousePosition))?.gameObject;
            if (!ReferenceEquals(over, hovered))
            {
                if (hovered) SendToEnabled(hovered, "OnMouseExit");
                hovered = over;
                if (over) SendToEnabled(over, "OnMouseEnter");
            }
            if (hovered && Input.GetMouseButtonDown(0))
            {
                pressed = hovered;
                SendToEnabled(hovered, "OnMouseDown");
            }
            if (hovered) SendToEnabled(hovered, "OnMouseOver");
            if (Input.GetMouseButtonUp(0) && pressed)
            {
                var up = pressed;
                pressed = null;
                SendToEnabled(up, "OnMouseUp");
            }
        }

        /// <summary>
        /// Only OnTriggerEnter2D is sent, once for each pair that starts to overlap, while Unity
        /// also sends OnTriggerStay2D while a pair overlaps and OnTriggerExit2D when it parts.
        /// </summary>
        static void Triggers()
        {
            var all = Physics2D.Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var enters = new List<(Collider2D, Collider2D)>();
            foreach (var a in all.Where(c => c.GetComponent<Rigidbody2D>() != null).ToList())
                foreach (var b in all)
                {
                    if (a.go == b.go || !(a.isTrigger || b.isTrigger) || !Physics2D.Overlap(a, b)) continue;
                    var pair = a.id < b.id ? (a, b) : (b, a);
                    if (now.Add(pair) && !touching.Contains(pair)) enters.Add(pair);
                }
            touching = now;
            foreach (var (a, b) in enters)
            {
                if (a.destroyed || b.destroyed) continue;
                SendToAll(a.go, "OnTriggerEnter2D", b);
                SendToAll(b.go, "OnTriggerEnter2D", a);
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Exception(e); more = false; }
            if (!more)
            {
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            c.frame = frame;
            if (c.wait is WaitForSeconds w) c.until = time + w.seconds;
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) c.done = true;
                else if (ready(c)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines)
                if (which(c)) c.done = true;
        }

        static void RunInvokes()
        {
            var due = invokes.Where(i => time + 1e-6 >= i.due).OrderBy(i => i.due).ToList();
            invokes.RemoveAll(i => due.Contains(i));
            foreach (var (target, name, _) in due)
            {
                if (target.destroyed) continue;
                var m = Method(target.GetType(), name);
                if (m == null) Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                else Send(target, name);
            }
        }

        // ---- destroying and scenes ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            if (delay <= 0 && obj is GameObject go) go.queued = true;
            destroys.Add((obj, delay <= 0 ? -1 : time + delay));
        }

        static void RunDestroys()
        {
            var due = destroys.Where(d => d.due < 0 || time + 1e-6 >= d.due).ToList();
            destroys.RemoveAll(d => due.Contains(d));
            foreach (var (obj, _) in due) DestroyNow(obj);
            sceneObjects.RemoveAll(g => g.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                bool live = Live(go);
                var tree = Tree(go).ToList();
                var comps = tree.SelectMany(g => g.components).ToList();
                if (live) foreach (var c in comps) Deactivate(c);
                foreach (var g in tree) g.dying = true;
                if (live) foreach (var c in comps) if (c.awoken) Send(c, "OnDestroy");
                foreach (var c in comps) Forget(c);
                foreach (var g in tree) g.destroyed = true;
                go.transform.parentT?.children.Remove(go.transform);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component comp)
            {
                if (Live(comp.go))
                {
                    Deactivate(comp);
                    if (comp.awoken) Send(comp, "OnDestroy");
                }
                comp.go.components.Remove(comp);
                Forget(comp);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            StopCoroutines(x => x.owner == c);
            invokes.RemoveAll(i => i.target == (object)c);
        }

        /// <summary>Destroys every scene object, with its messages, and forgets what waits on them.</summary>
        static void Unload()
        {
            unloading = true;
            foreach (var go in sceneObjects.ToArray())
                if (go.transform.parentT == null) DestroyNow(go);
            unloading = false;
            sceneObjects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            toStart.Clear();
            touching.Clear();
            hovered = pressed = null;
        }

        internal static void Load(int index)
        {
            Unload();
            loadedLevel = index;
            levelTime = 0;
            building = true;
            try { scenes[index].build(); }
            catch (Exception e) { Exception(e); }
            finally { building = false; }
            foreach (var go in sceneObjects.ToArray())
                foreach (var c in go.components.ToArray())
                    Activate(c);
        }

        internal static void Reset()
        {
            Unload();
            scenes.Clear();
            log.Clear();
            building = makingPrefab = unloading = quit = false;
            loadedLevel = pendingLoad = -1;
            frame = 0;
            time = levelTime = fixedAccum = 0;
        }

        internal static IEnumerable<Component> Find(Type type, bool includeInactive) =>
            sceneObjects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy))
                .SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original is Component oc ? oc.go : original as GameObject;
            // Unity can also clone other Objects, such as a ScriptableObject, but here anything
            // that is neither a GameObject nor a component throws.
            if (source == null) throw new ArgumentException("Only GameObjects and components can be instantiated here.");
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                {
                    var to = (Component)pair.Value;
                    Serializer.Copy(from, to, map);
                    if (from is Behaviour fb) ((Behaviour)to).enabledFlag = fb.enabledFlag;
                }
            if (Live(copy) && copy.activeSelfFlag)
                foreach (var g in Tree(copy))
                    foreach (var c in g.components.ToArray())
                        Activate(c);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfFlag = source.activeSelfFlag };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.lp = source.transform.lp;
            copy.transform.lr = source.transform.lr;
            copy.transform.ls = source.transform.ls;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                map[c] = n;
            }
            foreach (var child in source.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentT = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        internal static Camera MainCamera() =>
            Find(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    /// <summary>Fields copied as the engine serializes them: public or [SerializeField], of a serializable type.</summary>
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => !x.IsInitOnly && !x.IsNotSerialized && (x.IsPublic || x.IsDefined(typeof(SerializeField))) && Serializable(x.FieldType)));
            return fields[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
            return Element(t);
        }

        static bool Element(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.Namespace == "UnityEngine" && t.IsValueType) || Composite(t);

        static bool Composite(Type t) => !t.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(t) && (t.Attributes & TypeAttributes.Serializable) != 0
            && !(t.Namespace ?? "").StartsWith("System") && (!t.IsGenericType || typeof(Events.UnityEventBase).IsAssignableFrom(t));

        /// <summary>Null strings, arrays, lists and [Serializable] objects get empty values, as the engine gives them.</summary>
        internal static void InitDefaults(object o, int depth = 0)
        {
            if (depth > 8) return;
            foreach (var f in Fields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                var t = f.FieldType;
                object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                    : !t.IsValueType && !typeof(Object).IsAssignableFrom(t) ? Activator.CreateInstance(t, true) : null;
                if (value == null) continue;
                if (Composite(t)) InitDefaults(value, depth + 1);
                f.SetValue(o, value);
            }
        }

        internal static void Copy(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Value(f.GetValue(from), map));
        }

        static object Value(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Value(a.GetValue(i), map), i);
                    return arr;
                case IList l:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in l) list.Add(Value(item, map));
                    return list;
            }
            // A serializable struct is returned as it is, so its references into the copied tree
            // still point at the original objects, while Unity's Instantiate would point them at
            // the clones.
            if (v.GetType().IsValueType) return v;
            var copy = Activator.CreateInstance(v.GetType(), true);
            Copy(v, copy, map);
            return copy;
        }
    }
}
