// Stand-in for the engine's player loop: the scene registry, lifecycle messages, SendMessage,
// coroutines, Invoke, Destroy, Instantiate's cloning and level loading. The host program (example/)
// builds the levels in code, feeds the input and calls Frame() once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int lastFrame = -1;
        internal bool lastAtEndOfFrame, done, stopped;
    }

    public static class Host
    {
        /// <summary>
        /// Every frame advances time by this one fixed step. In Unity the step follows real elapsed
        /// time and varies from frame to frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        /// <summary>Level builders by index; Application.LoadLevel runs one at the end of the frame.</summary>
        public static readonly Dictionary<int, Action> Levels = new Dictionary<int, Action>();
        /// <summary>What GL and GUI were given in the last frame (nothing is drawn).</summary>
        public static readonly List<GLPrimitive> GLPrimitives = new List<GLPrimitive>();
        public static readonly List<KeyValuePair<Rect, string>> GuiLabels = new List<KeyValuePair<Rect, string>>();
        /// <summary>The colour the screen reads as, with no renderer.</summary>
        public static Color ScreenColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static int LoadedLevel = -1;

        /// <summary>The scene's root objects that are not destroyed, in creation order.</summary>
        public static IEnumerable<GameObject> Roots { get { return sceneObjects.Where(g => !g.destroyed && g.transform.parent == null).ToList(); } }

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Task> downloads = new List<Task>();
        internal static readonly List<Action> endOfFrame = new List<Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static int suspended, assetMode, pendingLevel = -1;
        static bool inEndOfFrame;

        class Invocation { public MonoBehaviour target; public string method; public float at, repeat; }

        /// <summary>Forgets every object, coroutine and pending call, as a fresh start of the program does.</summary>
        public static void Reset()
        {
            sceneObjects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroy.Clear(); invokes.Clear();
            endOfFrame.Clear(); GLPrimitives.Clear(); GuiLabels.Clear(); Resources.registry.Clear();
            pendingLevel = -1; LoadedLevel = -1; suspended = 0; assetMode = 0;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reload();
        }

        /// <summary>Builds a level with lifecycle messages held back, then wakes it as a loaded scene.</summary>
        public static void BuildLevel(Action build)
        {
            suspended++;
            try { build(); }
            finally { suspended--; }
            foreach (GameObject go in sceneObjects.ToArray())
                if (!go.destroyed && go.transform.parent == null && go.activeSelf) ActivateTree(go);
        }

        public static void LoadLevel(int index)
        {
            foreach (GameObject go in sceneObjects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            sceneObjects.RemoveAll(g => g.destroyed);
            LoadedLevel = index;
            Time.timeSinceLevelLoad = 0;
            Action build;
            if (!Levels.TryGetValue(index, out build)) { Debug.LogError("Level " + index + " couldn't be loaded"); return; }
            BuildLevel(build);
        }
        internal static void RequestLevel(int index) { pendingLevel = index; }

        /// <summary>Marks a hierarchy as an asset (a prefab): out of the scene, no messages.</summary>
        public static void MakeAsset(GameObject root)
        {
            foreach (GameObject g in root.SelfAndDescendants(true))
            {
                g.isAsset = true;
                sceneObjects.Remove(g);
                foreach (Component c in g.components) behaviours.Remove(c as MonoBehaviour);
            }
        }
        internal static T CreateAsset<T>(Func<T> make) { assetMode++; try { return make(); } finally { assetMode--; } }

        internal static void Register(GameObject go)
        {
            if (assetMode > 0) go.isAsset = true;
            else sceneObjects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.go.isAsset) return;
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (suspended == 0 && c.go.activeInHierarchy) ActivateBehaviour(mb);
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (suspended > 0 || go.isAsset) return;
            if (nowActive) ActivateTree(go); else DeactivateTree(go);
        }
        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            if (go.activeInHierarchy != wasActive) ActiveChanged(go, !wasActive);
        }
        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || suspended > 0 || b.go == null || b.go.isAsset || !b.go.activeInHierarchy) return;
            if (b.enabledRaw) ActivateBehaviour(mb);
            else if (mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
        }

        static void ActivateTree(GameObject root)
        {
            foreach (GameObject go in root.SelfAndDescendants(false).ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    ActivateBehaviour(mb);
        }
        static void ActivateBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabledRaw && !mb.enabledState && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.enabledState = true;
                Call(mb, "OnEnable");
            }
        }
        static void DeactivateTree(GameObject root)
        {
            foreach (GameObject go in root.SelfAndDescendants(true).ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
                    StopCoroutines(mb, null);
                }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + ":" + name + ":" + parameters;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            methodCache[key] = found;
            return found;
        }

        internal static object Call(Component target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m == null) return null;
            object result = Invoke(m, target, null);
            if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            return result;
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static object ConvertArgument(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(value, type);
            return value;
        }

        internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            if (go != null && go.activeInHierarchy)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed) continue;
                    MethodInfo m = FindMethod(c.GetType(), name, hasValue ? 1 : 0) ?? FindMethod(c.GetType(), name, hasValue ? 0 : 1);
                    if (m == null) continue;
                    received = true;
                    ParameterInfo[] ps = m.GetParameters();
                    object[] args = ps.Length == 0 ? null : new[] { ConvertArgument(value, ps[0].ParameterType) };
                    object result = Invoke(m, c, args);
                    if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)c, routine);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("Coroutine continue failure"); return null; }
            if (owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.lastAtEndOfFrame = inEndOfFrame;
            while (true)
            {
                if (co.stopped || co.owner.destroyed) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = current;
                if (current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFramePass)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame) return endOfFramePass && !(co.lastFrame == Time.frameCount && co.lastAtEndOfFrame);
            if (endOfFramePass || co.lastFrame == Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
            if (w is Coroutine c) return c.done;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is WWW www) return www.isDone;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        static void RunCoroutines(bool endOfFramePass)
        {
            inEndOfFrame = endOfFramePass;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.stopped || co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co, endOfFramePass)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
            inEndOfFrame = false;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner && (routine == null || co.stack.Contains(routine))) co.stopped = true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { target = mb, method = method, at = Time.time + time, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.at - 1e-5f || !inv.target.go.activeInHierarchy) continue;
                if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
                Call(inv.target, inv.method);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = go.SelfAndDescendants(true).ToList();
                List<MonoBehaviour> mbs = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                foreach (MonoBehaviour mb in mbs)
                    if (mb.enabledState && !mb.destroyed) { mb.enabledState = false; Call(mb, "OnDisable"); }
                foreach (MonoBehaviour mb in mbs)
                    if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                go.transform.parentRef?.children.Remove(go.transform);
                go.transform.parentRef = null;
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components) Forget(c);
                    g.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.go?.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
                invokes.RemoveAll(i => i.target == mb);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            suspended++;
            try
            {
                root = CloneTree(source, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc) CopyFields(sc, pair.Value, map, 0);
            }
            finally { suspended--; }
            root.name = source.name + "(Clone)";
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            if (suspended == 0 && root.activeInHierarchy) ActivateTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            dst.selfActive = src.selfActive;
            dst.layer = src.layer;
            dst.tag = src.tag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null)
            {
                dst.transform.parentRef = parent;
                parent.children.Add(dst.transform);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(copy);
                ComponentAdded(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children) CloneTree(child.go, dst.transform, map);
            return dst;
        }

        static readonly object Skip = new object();

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    object v = CopyValue(f.GetValue(src), map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) { object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            // Any value-type field is copied as it stands, whether or not its type is marked
            // Serializable. Unity's Instantiate copies a custom struct only when it is
            // serializable.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            // Past depth 7 the value is dropped. The field keeps what the new object's constructor
            // gave it, and an array or list gets null in that slot. Unity's serializer goes on to
            // depth 10.
            if (depth > 7) return Skip;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map, depth + 1); copy.SetValue(e == Skip ? null : e, i); }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) { object c = CopyValue(e, map, depth + 1); list.Add(c == Skip ? null : c); }
                return list;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(t)) return Skip;
            object inst = Activator.CreateInstance(t, true);
            CopyFields(v, inst, map, depth + 1);
            return inst;
        }

        // ---- the frame ----

        /// <summary>Runs one frame of 1/60 s: Start, Update, Invoke, coroutines, LateUpdate, rendering
        /// messages, end-of-frame coroutines, destroys and a pending level load.</summary>
        public static void Frame()
        {
            Task[] pending;
            lock (downloads) { pending = downloads.ToArray(); downloads.Clear(); }
            // Downloads started before this frame are awaited here, up to 30 seconds in all, so
            // each one finishes or gives up between frames. In Unity a download keeps running over
            // as many frames as it needs.
            if (pending.Length > 0) Task.WaitAll(pending.Select(p => p.ContinueWith(_ => { })).ToArray(), 30000);
            Time.Advance();
            Input.BeginFrame();
            GLPrimitives.Clear();
            GuiLabels.Clear();

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.enabledState && !mb.started && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            // Frame sends no FixedUpdate and no physics messages, unlike Unity's loop, which calls
            // FixedUpdate at its own fixed rate.
            ForEachLive("Update");
            RunInvokes();
            RunCoroutines(false);
            ForEachLive("LateUpdate");
            foreach (Camera cam in Object.FindObjectsOfType<Camera>())
                if (cam.enabled)
                    foreach (MonoBehaviour mb in cam.gameObject.GetComponents<MonoBehaviour>())
                        if (mb.enabledState) Call(mb, "OnPostRender");
            // OnGUI is called once a frame here. Unity calls it several times a frame, once for
            // layout and once for each GUI event, including repaint.
            ForEachLive("OnGUI");
            foreach (Action a in endOfFrame.ToArray()) a();
            endOfFrame.Clear();
            RunCoroutines(true);

            // Scheduled destroys whose time has come run only here, after the end-of-frame pass.
            // An object scheduled with no delay during Update therefore still gets LateUpdate and
            // OnGUI in that frame, whereas Unity destroys it after the current Update loop and
            // before rendering.
            foreach (var pair in pendingDestroy.ToArray())
                if (pair.Value <= Time.time + 1e-5f)
                {
                    pendingDestroy.Remove(pair);
                    DestroyNow(pair.Key);
                }
            sceneObjects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadLevel(level);
            }
            Input.EndFrame();
        }

        static void ForEachLive(string message)
        {
            // Behaviours get the message in the order they were added to the registry. In Unity
            // the order between scripts is set by the script execution order, not by creation.
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.enabledState && mb.started && !mb.destroyed && FindMethod(mb.GetType(), message, 0) != null)
                    Call(mb, message);
        }

        /// <summary>Runs frames for the given simulated seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parentRef; t != null; t = t.parentRef) path = t.go.name + "/" + path;
            return "/" + path;
        }
    }

    public struct GLPrimitive
    {
        public int mode;
        public Color color;
        public Vector3[] vertices;
    }
}
