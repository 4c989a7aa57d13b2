// Stand-in for the Unity engine: the one world of objects that the host's part steps frame by
// frame. It sends the messages found by name, runs coroutines, Invoke and delayed Destroy, loads
// the scenes the host's part registered, and logs what a message or a coroutine throws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's part: register scenes, keep prefabs out of the world, step frames.</summary>
    public static class Engine
    {
        internal const string DontDestroyOnLoad = "DontDestroyOnLoad";
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string activeScene = "";
        internal static double time;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(string scene, LoadSceneMode mode, AsyncOperation op)> loads = new List<(string, LoadSceneMode, AsyncOperation)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        // While a scene's content is being made, Awake waits until all of it is there.
        static string building;
        static GameObject hovered, pressed;

        internal static string NewObjectScene => building ?? activeScene;

        public static void RegisterScene(string name, Action content) => scenes[name] = content;

        /// <summary>Keeps the object and its children out of the running world, as a prefab asset.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (GameObject g in go.Tree())
            {
                g.asset = true;
                objects.Remove(g);
            }
            return go;
        }

        /// <summary>An empty world at time 0, as when the application starts.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
                foreach (Object o in g.components.Prepend<Object>(g))
                    o.destroyed = true;
            objects.Clear();
            scenes.Clear();
            loads.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Resources.assets.Clear();
            Debug.log.Clear();
            Physics2D.contacts.Clear();
            activeScene = "";
            building = null;
            hovered = pressed = null;
            time = 0;
            Time.frameCount = 0;
            Input.Reset();
        }

        public static void Run(float seconds, float deltaTime = 1 / 30f)
        {
            for (double end = time + seconds - 1e-6; time < end;)
                Frame(deltaTime);
        }

        public static void Frame(float deltaTime = 1 / 30f)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            time += deltaTime;
            ProcessLoads();
            RunStarts();
            // Unity runs FixedUpdate on its own fixed step, which can be zero or several times in
            // a frame. Here it runs exactly once in each frame, with that frame's deltaTime, just
            // before physics.
            Broadcast("FixedUpdate");
            Physics2D.Simulate(deltaTime);
            MouseEvents();
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.frame < Time.frameCount && Ready(c))
                    Advance(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var i in invokes.Where(i => i.at <= time + 1e-6).ToList())
            {
                invokes.Remove(i);
                if (i.owner != null)
                    Send(i.owner, i.method);
            }
            Broadcast("LateUpdate");
            var due = destroys.Where(d => d.at <= time + 1e-6).ToList();
            destroys.RemoveAll(due.Contains);
            DestroyNow(due.Select(d => d.obj));
            Input.EndFrame();
        }

        internal static IEnumerable<T> Live<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        #region Messages

        static MethodInfo Find(Type type, string message)
        {
            if (methods.TryGetValue((type, message), out MethodInfo m))
                return m;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; m == null && t != typeof(Object); t = t.BaseType)
                m = t.GetMethods(flags).FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
            return methods[(type, message)] = m;
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), message);
            if (m == null)
                return;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine)
                    StartCoroutine((MonoBehaviour)c, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void SendAll(GameObject g, string message, object arg = null)
        {
            foreach (Component c in g.components.ToList())
                Send(c, message, arg);
        }

        static void Broadcast(string message)
        {
            foreach (Behaviour b in Live<Behaviour>())
                if (b.enabled && b.started && !b.destroyed && b.gameObject.activeInHierarchy)
                    Send(b, message);
        }

        static void Awake(Component c)
        {
            if (c.awoken)
                return;
            c.awoken = true;
            Send(c, "Awake");
        }

        static void Wake(GameObject go)
        {
            foreach (GameObject g in go.Tree().ToList())
                if (!g.asset && g.activeInHierarchy)
                    foreach (Component c in g.components.ToList())
                        Awake(c);
        }

        internal static void Added(Component c)
        {
            if (building == null && !c.gameObject.asset && c.gameObject.activeInHierarchy)
                Awake(c);
        }

        /// <summary>
        /// No OnEnable or OnDisable is sent here. Unity sends them to the enabled behaviours when a
        /// game object's active state changes.
        /// </summary>
        internal static void ActiveChanged(GameObject go)
        {
            if (!go.active)
                StopCoroutines(c => !c.owner.gameObject.activeInHierarchy);
            else if (building == null)
                Wake(go);
        }

        static void RunStarts()
        {
            List<Behaviour> pending;
            while ((pending = Live<Behaviour>().Where(b => b.awoken && !b.started && b.enabled).ToList()).Count > 0)
                foreach (Behaviour b in pending)
                {
                    if (b.started || b.destroyed || !b.gameObject.activeInHierarchy)
                        continue;
                    b.started = true;
                    Send(b, "Start");
                }
        }

        /// <summary>
        /// Only the 2D collider under the main camera is hit-tested here, and OnMouseDrag and
        /// OnMouseUpAsButton are never sent. Unity also hits 3D colliders and sends both of those
        /// messages.
        /// </summary>
        static void MouseEvents()
        {
            Camera cam = Camera.main;
            Collider2D under = cam == null ? null : Physics2D.ColliderAt(cam.ScreenToWorldPoint(Input.mousePosition));
            GameObject over = under?.gameObject;
            if (over != hovered)
            {
                if (hovered != null)
                    SendAll(hovered, "OnMouseExit");
                if (over != null)
                    SendAll(over, "OnMouseEnter");
                hovered = over;
            }
            if (over != null)
                SendAll(over, "OnMouseOver");
            if (Input.GetMouseButtonDown(0) && over != null)
            {
                pressed = over;
                SendAll(over, "OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                SendAll(pressed, "OnMouseUp");
                pressed = null;
            }
        }

        #endregion

        #region Coroutines, Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                c.done = true;
                return;
            }
            c.waiting = c.routine.Current;
            if (c.waiting is WaitForSeconds w)
                c.until = time + w.seconds;
            else if (c.waiting is WaitForSecondsRealtime r)
                c.until = time + r.time;
        }

        static bool Ready(Coroutine c)
        {
            try
            {
                switch (c.waiting)
                {
                    case WaitForSeconds _:
                    case WaitForSecondsRealtime _:
                        // WaitForSecondsRealtime waits on the same simulated clock as
                        // WaitForSeconds here. In Unity it follows unscaled real time.
                        return time >= c.until - 1e-6;
                    case CustomYieldInstruction y:
                        return !y.keepWaiting;
                    case Coroutine other:
                        return other.done;
                    case AsyncOperation op:
                        return op.isDone;
                    default:
                        return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                c.done = true;
                return false;
            }
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines)
                if (which(c))
                    c.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float t) => invokes.Add((owner, method, time + t));

        #endregion

        #region Instantiate, Destroy

        internal static T Clone<T>(T original, Transform parent, bool hasParent) where T : Object
        {
            if (original is Component component)
            {
                GameObject copy = Clone(component.gameObject, parent, hasParent);
                return (T)(object)copy.components[component.gameObject.components.IndexOf(component)];
            }
            if (!(original is GameObject source))
            {
                Object copy = original.Copy();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from)
                    CopyFields(from, (Component)pair.Value, map);
            root.name = source.name + "(Clone)";
            if (hasParent)
                root.transform.SetParent(parent, false);
            else
            {
                root.transform.localPosition = source.transform.position;
                root.transform.localRotation = source.transform.rotation;
            }
            if (building == null)
                Wake(root);
            return (T)(object)root;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>
        /// Copies what Unity would serialize: the public fields of scripts, every field of the
        /// engine's own components. References into the copied hierarchy point at the copies.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(flags))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || t.Assembly == typeof(Engine).Assembly))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array a:
                    Array array = (Array)a.Clone();
                    if (a.Rank == 1)
                        for (int i = 0; i < a.Length; i++)
                            array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList l when value.GetType().IsGenericType:
                    IList list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object e in l)
                        list.Add(CopyValue(e, map));
                    return list;
                // Unity does not serialize dictionaries, so its clone would not carry these
                // entries. Here they are copied across, with keys and values still pointing at the
                // original's objects.
                case IDictionary d:
                    IDictionary dictionary = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in d)
                        dictionary[e.Key] = e.Value;
                    return dictionary;
                case Events.UnityEvent e:
                    return e.Copy();
                // An instance of a plain [Serializable] class is shared by the original and the
                // copy here, while Unity gives the clone its own copy of it.
                default:
                    return value;
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null))
                destroys.Add((obj, time + t));
        }

        /// <summary>Every OnDestroy runs before the objects go, so each still finds the others.</summary>
        static void DestroyNow(IEnumerable<Object> targets)
        {
            var gone = new List<GameObject>();
            var components = new List<Component>();
            // Destroying a Transform is skipped here with no message, while Unity refuses it and
            // logs an error.
            foreach (Object o in targets.Where(o => !o.destroyed))
            {
                if (o is GameObject g)
                    gone.AddRange(g.Tree());
                else if (o is Component c && !(c is Transform))
                    components.Add(c);
                else if (!(o is Component))
                    o.destroyed = true;
            }
            components.AddRange(gone.SelectMany(g => g.components));
            foreach (Component c in components.Distinct().ToList())
                if (c.awoken && !c.destroyed)
                    Send(c, "OnDestroy");
            foreach (Component c in components)
            {
                c.destroyed = true;
                if (!gone.Contains(c.gameObject))
                    c.gameObject.components.Remove(c);
            }
            foreach (GameObject g in gone)
            {
                g.destroyed = true;
                objects.Remove(g);
                g.transform.parentTransform?.children.Remove(g.transform);
            }
            StopCoroutines(c => c.owner.destroyed);
        }

        #endregion

        #region Scenes

        internal static bool QueueLoad(string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return false;
            }
            loads.Add((name, mode, op));
            return true;
        }

        static void ProcessLoads()
        {
            foreach (var l in loads.ToList())
            {
                if (l.op != null)
                {
                    // Progress jumps straight to 0.9, and the load finishes at the start of the
                    // next frame that allows activation. Unity spreads loading over time.
                    l.op.progress = Math.Max(l.op.progress, 0.9f);
                    if (!l.op.allowSceneActivation)
                        continue;
                }
                loads.Remove(l);
                Load(l.scene, l.mode);
                if (l.op != null)
                {
                    l.op.progress = 1;
                    l.op.isDone = true;
                }
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                DestroyNow(objects.Where(g => g.transform.parent == null && g.scene != DontDestroyOnLoad).ToList());
                activeScene = name;
            }
            var before = new HashSet<GameObject>(objects);
            building = name;
            try
            {
                scenes[name]();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            finally
            {
                building = null;
            }
            foreach (GameObject g in objects.Where(g => !before.Contains(g)).ToList())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToList())
                        Awake(c);
        }

        internal static void Unload(string name)
        {
            DestroyNow(objects.Where(g => g.transform.parent == null && g.scene == name).ToList());
        }

        #endregion
    }
}
