// Stand-in for the Unity player loop: the scene table, frames (Start, Update, coroutines, invokes, tweens, LateUpdate, 2D triggers, destroys), scene loading and the object lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public sealed class SceneDef
        {
            public string name;
            public Type[] components;

            public SceneDef(string name, params Type[] components)
            {
                this.name = name;
                this.components = components ?? Type.EmptyTypes;
            }
        }

        /// <summary>
        /// Every frame advances the clocks by exactly this step, however much wall time passed,
        /// whereas Unity measures each frame's real duration, so its deltaTime varies.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        public static List<SceneDef> Scenes = new List<SceneDef>();
        public static string DataPath;
        public static bool DebugBuild;
        public static bool QuitRequested;
        public static bool LogToConsole = true;
        public static HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        // The mouse, moved by the host's tap and drag where no gesture takes them; the release lasts one frame.
        public static bool MouseHeld, MouseUp;
        public static Vector3 MousePosition;
        public static event Action TweenStep;
        // Outside services' answers, given on a later frame (with the tweens); a new world drops them.
        static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();
        public static event Action Resetting;

        static int seed;
        public static int Seed
        {
            get => seed;
            set { seed = value; Random.InitState(value); }
        }

        public static int Frame { get; private set; }

        // ---- clock ----
        internal static double time, unscaledTime;
        internal static float deltaTime, unscaledDeltaTime, timeScale = 1f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<Component> updateList = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<double, Object>> delayedDestroy = new List<KeyValuePair<double, Object>>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Renderer> renderers = new List<Renderer>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>(PairComparer.Instance);
        static long invokeSeq;
        static int? pendingScene;
        static AsyncOperation pendingSceneOp;
        internal static Scene activeScene;

        public static IReadOnlyList<GameObject> Roots => roots.Where(r => !r.destroyed).ToArray();

        // List lookups by reference (a destroyed Object equals every other destroyed one, as in Unity).
        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
                if (ReferenceEquals(list[i], item)) return i;
            return -1;
        }

        internal static bool RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = IndexOfRef(list, item);
            if (i < 0) return false;
            list.RemoveAt(i);
            return true;
        }

        // ---- reset ----

        public static void Reset()
        {
            foreach (var r in roots.ToArray()) MarkDestroyed(r);
            roots.Clear();
            pendingStart.Clear();
            updateList.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            delayedDestroy.Clear();
            colliders.Clear();
            bodies.Clear();
            renderers.Clear();
            contacts.Clear();
            pendingScene = null;
            pendingSceneOp = null;
            activeScene = default;
            Frame = 0;
            time = unscaledTime = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            KeysDown.Clear();
            MouseHeld = MouseUp = false;
            QuitRequested = false;
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
            Random.InitState(seed);
            SceneManager.ClearEvents();
            Application.ClearEvents();
            later.Clear();
            Resetting?.Invoke();
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var c in go.m_Transform.m_Children.ToArray()) MarkDestroyed(c.m_GameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        // ---- frames ----

        public static void RunSeconds(float seconds)
        {
            int n = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < n; i++) RunFrame();
        }

        /// <summary>Answers on a later frame, as a service answers through its callbacks.</summary>
        public static void Later(Action answer) => later.Add(new KeyValuePair<int, Action>(Frame, answer));

        static void RunLater()
        {
            // Only calls made before this frame are answered now.
            var now = later.Where(p => p.Key < Frame).ToArray();
            later.RemoveRange(0, now.Length);
            foreach (var answer in now)
            {
                try { answer.Value(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        public static void RunFrame()
        {
            Frame++;
            unscaledDeltaTime = FrameTime;
            deltaTime = FrameTime * timeScale;
            // unscaledTime, which WaitForSecondsRealtime waits on, is the frame count times the
            // fixed step rather than real time. A realtime wait of 0.5 s yielded on frame F
            // therefore resumes on frame F+30, since (F+30)/60 reaches F/60 + 0.5, however slowly
            // frames really run.
            unscaledTime = Frame * (double)FrameTime;
            time += deltaTime;

            if (pendingScene.HasValue)
            {
                int index = pendingScene.Value;
                var op = pendingSceneOp;
                pendingScene = null;
                pendingSceneOp = null;
                DoLoadScene(index, op);
            }

            RunStarts();
            MoveBodies();
            foreach (var c in updateList.ToArray())
                if (c.enabledState && c.started && !c.destroyed) Messages.Call(c, "Update");
            StepCoroutines(false);
            RunInvokes();
            RunLater();
            try { TweenStep?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            foreach (var c in updateList.ToArray())
                if (c.enabledState && c.started && !c.destroyed) Messages.Call(c, "LateUpdate");
            // Trigger enter and exit messages arrive here, after LateUpdate and once per frame,
            // whereas Unity sends them from its physics step, before Update.
            CheckTriggers();
            CheckVisibility();
            StepCoroutines(true);
            // Destroys run after the end-of-frame coroutines, so a WaitForEndOfFrame routine still
            // sees objects destroyed this frame. In Unity those objects are gone before rendering,
            // which comes ahead of WaitForEndOfFrame.
            RunDestroys();
            updateList.RemoveAll(c =>
            {
                bool drop = !c.enabledState || c.destroyed;
                if (drop) c.inUpdateList = false;
                return drop;
            });
            coroutines.RemoveAll(c => c.done);
            KeysDown.Clear();
            MouseUp = false;
        }

        // The project's script execution order (its settings file is not here; the host fills it): a type's
        // Start runs before those of higher numbers due in the same frame; unlisted types are 0.
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

        static void RunStarts()
        {
            for (int guard = 0; pendingStart.Count > 0 && guard < 100; guard++)
            {
                // OrderBy is stable, so types with equal order keep the order in which they were
                // enabled. Unlike Unity, the execution order applies here only to Start, not to
                // Update, LateUpdate or the other messages.
                var list = pendingStart.Distinct().OrderBy(c => ExecutionOrder.TryGetValue(c.GetType(), out int o) ? o : 0).ToArray();
                pendingStart.Clear();
                // As they start, after Awake and before any Start, behaviours get OnApplicationPause(false).
                foreach (var c in list)
                    if (!c.destroyed && c.enabledState && !c.started) Messages.Call(c, "OnApplicationPause", new object[] { false });
                foreach (var c in list)
                {
                    if (c.destroyed || !c.enabledState || c.started) continue;
                    c.started = true;
                    var r = Messages.Call(c, "Start");
                    if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
                }
            }
        }

        // ---- lifecycle ----

        // Brings the components below go in step with activeInHierarchy: Awake/OnEnable on activation, OnDisable on deactivation.
        internal static void RefreshActivation(GameObject go)
        {
            if (go.destroyed) return;
            bool now = go.inScene && go.activeInHierarchy;
            if (now != go.activated)
            {
                go.activated = now;
                foreach (var c in go.components.ToArray())
                {
                    if (go.activated != now || go.destroyed) break;
                    if (c.destroyed) continue;
                    if (now) ActivateComponent(c);
                    else DeactivateComponent(c);
                }
            }
            foreach (var ch in go.m_Transform.m_Children.ToArray())
                if (ch.m_Parent == go.m_Transform) RefreshActivation(ch.m_GameObject);
        }

        internal static void ActivateComponent(Component c)
        {
            var go = c.m_GameObject;
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Call(c, "Awake");
                if (c.destroyed || !go.activated) return;
            }
            Enable(c);
        }

        static void Enable(Component c)
        {
            if (!c.EnabledFlag || c.enabledState) return;
            c.enabledState = true;
            Messages.Call(c, "OnEnable");
            if (c.destroyed || !c.enabledState) return;
            if (!c.started) pendingStart.Add(c);
            if (!c.inUpdateList && (Messages.Has(c.GetType(), "Update") || Messages.Has(c.GetType(), "LateUpdate")))
            {
                c.inUpdateList = true;
                updateList.Add(c);
            }
        }

        static void Disable(Component c)
        {
            if (!c.enabledState) return;
            c.enabledState = false;
            Messages.Call(c, "OnDisable");
        }

        internal static void DeactivateComponent(Component c)
        {
            Disable(c);
            if (c is MonoBehaviour mb) StopAll(mb);
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            var go = b.m_GameObject;
            if (b.destroyed || go == null || !go.activated || !b.awoken) return;
            if (b.EnabledFlag) Enable(b);
            else Disable(b);
        }

        static void StopAll(MonoBehaviour mb)
        {
            foreach (var co in mb.coroutines.ToArray()) StopCoroutine(co);
            CancelInvokes(mb, null);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t <= 0f)
            {
                if (IndexOfRef(pendingDestroy, obj) < 0) pendingDestroy.Add(obj);
            }
            else delayedDestroy.Add(new KeyValuePair<double, Object>(time + t, obj));
        }

        static void RunDestroys()
        {
            for (int i = 0; i < delayedDestroy.Count; i++)
                if (delayedDestroy[i].Key <= time + 1e-6)
                {
                    pendingDestroy.Add(delayedDestroy[i].Value);
                    delayedDestroy.RemoveAt(i--);
                }
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform t) DestroyGameObject(t.m_GameObject);
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed) DeactivateComponent(c);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && c.awoken) Messages.Call(c, "OnDestroy");
            if (go.destroyed) return;
            go.m_Transform.Detach();
            foreach (var g in all)
            {
                g.activated = false;
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var ch in go.m_Transform.m_Children) Collect(ch.m_GameObject, all);
        }

        static void DestroyComponent(Component c)
        {
            DeactivateComponent(c);
            if (c.awoken) Messages.Call(c, "OnDestroy");
            c.destroyed = true;
            if (c.m_GameObject != null) RemoveRef(c.m_GameObject.components, c);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started because the routine is null");
                return null;
            }
            if (owner.destroyed || owner.m_GameObject == null || !owner.m_GameObject.activated)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            owner.coroutines.Add(co);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        static void Finish(Coroutine co) => StopCoroutine(co);

        // Runs the coroutine up to its next yield and records what it waits for.
        static void Step(Coroutine co)
        {
            for (int guard = 0; guard < 10000; guard++)
            {
                if (co.done) return;
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                co.yieldFrame = Frame;
                if (y is WaitForSeconds w) co.resumeAt = time + w.m_Seconds;
                else if (y is WaitForSecondsRealtime wr) co.resumeAt = unscaledTime + wr.waitTime;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var y = co.wait;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.yieldFrame >= Frame) return false;
            switch (y)
            {
                case WaitForSeconds _: return time + 1e-6 >= co.resumeAt;
                case WaitForSecondsRealtime _: return unscaledTime + 1e-6 >= co.resumeAt;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                bool ready;
                try { ready = Ready(co, endOfFrame); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    continue;
                }
                if (ready) Step(co);
            }
        }

        // ---- invokes ----

        sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float rate;
            public long seq;
            public bool cancelled;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float rate)
        {
            invokes.Add(new InvokeEntry { target = mb, method = method, due = time + Math.Max(0f, delay), rate = rate, seq = ++invokeSeq });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string method)
        {
            foreach (var e in invokes)
                if (e.target == (object)mb && (method == null || e.method == method)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }

        static void RunInvokes()
        {
            var due = invokes.Where(e => !e.cancelled && e.due <= time + 1e-6).OrderBy(e => e.due).ThenBy(e => e.seq).ToList();
            foreach (var e in due)
            {
                if (e.cancelled) continue;
                if (e.target.destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (e.rate > 0f) e.due += e.rate;
                else e.cancelled = true;
                if (Messages.Find(e.target.GetType(), e.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
                else Messages.Call(e.target, e.method);
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ---- 2D triggers ----

        static void CheckTriggers()
        {
            colliders.RemoveAll(c => c.destroyed);
            // Only BoxCollider2D shapes take part, and neither isTrigger nor a Rigidbody2D is
            // checked, unlike Unity. Each pair is tested below as an overlap of axis-aligned
            // bounds with strict inequalities, so boxes that only touch at an edge do not count.
            var live = colliders.Where(c => c is BoxCollider2D && c.enabled && c.m_GameObject != null && c.m_GameObject.activated).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>(PairComparer.Instance);
            if (live.Length > 1)
            {
                var listens = live.Select(c => HasTriggerReceiver(c.m_GameObject)).ToArray();
                var bounds = live.Select(c => c.bounds).ToArray();
                for (int i = 0; i < live.Length; i++)
                    for (int j = i + 1; j < live.Length; j++)
                    {
                        if (!listens[i] && !listens[j]) continue;
                        if (live[i].m_GameObject == live[j].m_GameObject) continue;
                        Bounds a = bounds[i], b = bounds[j];
                        if (a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y)
                            now.Add(Pair(live[i], live[j]));
                    }
            }
            var old = contacts;
            contacts = now;
            foreach (var p in old)
                if (!now.Contains(p))
                {
                    if (!p.Item1.destroyed && !p.Item2.destroyed)
                    {
                        Messages.Send(p.Item1.m_GameObject, "OnTriggerExit2D", p.Item2);
                        Messages.Send(p.Item2.m_GameObject, "OnTriggerExit2D", p.Item1);
                    }
                }
            foreach (var p in now)
                if (!old.Contains(p))
                {
                    Messages.Send(p.Item1.m_GameObject, "OnTriggerEnter2D", p.Item2);
                    Messages.Send(p.Item2.m_GameObject, "OnTriggerEnter2D", p.Item1);
                }
        }

        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public static readonly PairComparer Instance = new PairComparer();
            public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b) => ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider2D, Collider2D) p) => HashCode.Combine(p.Item1.GetInstanceID(), p.Item2.GetInstanceID());
        }

        static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        static bool HasTriggerReceiver(GameObject go) =>
            go.components.Any(c => Messages.Has(c.GetType(), "OnTriggerEnter2D") || Messages.Has(c.GetType(), "OnTriggerExit2D"));

        // ---- 2D bodies and visibility ----

        // Each body of an active object moves by its velocity, which gravity changes by its scale.
        static void MoveBodies()
        {
            bodies.RemoveAll(b => b.destroyed);
            foreach (var b in bodies.ToArray())
            {
                if (b.m_GameObject == null || !b.m_GameObject.activated) continue;
                // Bodies integrate once per frame with the scaled deltaTime, velocity first and
                // then position, unlike Unity's fixed 0.02 s physics steps. No collisions are
                // resolved, so bodies pass through each other.
                b.velocity += Rigidbody2D.Gravity * b.gravityScale * deltaTime;
                b.transform.position += (Vector3)(b.velocity * deltaTime);
            }
        }

        // A renderer whose bounds leave the main camera's view sends OnBecameInvisible to its object.
        static void CheckVisibility()
        {
            renderers.RemoveAll(r => r.destroyed);
            var watched = renderers.Where(r => r.m_GameObject != null
                && r.m_GameObject.components.Any(c => Messages.Has(c.GetType(), "OnBecameInvisible"))).ToArray();
            var cam = watched.Length > 0 ? Camera.main : null;
            foreach (var r in watched)
            {
                bool was = r.visible;
                // A disabled renderer, or one on an inactive object, is out of view; an inactive object gets no message.
                r.visible = cam != null && r.enabled && r.m_GameObject.activated && InView(cam, r.bounds);
                // Only OnBecameInvisible is sent; OnBecameVisible, which Unity also sends, never
                // is. Since visible starts false, a renderer must be in view at one check before
                // it can leave the view.
                if (was && !r.visible && r.m_GameObject.activated) Messages.Send(r.m_GameObject, "OnBecameInvisible", null);
            }
        }

        /// <summary>
        /// The camera is treated as orthographic: the view is 2 × orthographicSize high and aspect
        /// times that wide, centred on the camera's x and y, with z ignored. Unity instead tests
        /// against each camera's frustum.
        /// </summary>
        static bool InView(Camera cam, Bounds b)
        {
            Vector3 c = cam.transform.position;
            float h = cam.orthographicSize, w = h * cam.aspect;
            return b.max.x >= c.x - w && b.min.x <= c.x + w && b.max.y >= c.y - h && b.min.y <= c.y + h;
        }

        // ---- scenes ----

        public static AsyncOperation LoadScene(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= Scenes.Count)
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it is not in the scene table.");
                return null;
            }
            pendingSceneOp?.Finish();
            pendingScene = buildIndex;
            pendingSceneOp = new AsyncOperation();
            return pendingSceneOp;
        }

        public static AsyncOperation LoadScene(string sceneName)
        {
            int i = Scenes.FindIndex(s => s.name == sceneName);
            if (i < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it is not in the scene table.");
                return null;
            }
            return LoadScene(i);
        }

        static void DoLoadScene(int index, AsyncOperation op)
        {
            var old = activeScene;
            foreach (var r in roots.ToArray())
                if (!r.dontDestroyOnLoad) DestroyNow(r);
            var def = Scenes[index];
            activeScene = new Scene(def.name, index);

            // Unity builds a scene from its saved file. Here a scene is a main camera plus one
            // placeholder object for each listed component type, named after that type, with the
            // first one tagged GameController.
            var built = new List<GameObject>();
            var cam = new GameObject("Main Camera", false, false) { tag = "MainCamera", isPlaceholder = true };
            cam.m_Transform.m_LocalPosition = new Vector3(0, 0, -10);
            // The game's scenes show 600 pixels high at 100 pixels a unit.
            cam.AddComponent<Camera>().orthographicSize = 3f;
            built.Add(cam);
            bool first = true;
            foreach (var type in def.components)
            {
                var go = new GameObject(type.Name, false, false) { isPlaceholder = true };
                if (first) go.tag = "GameController";
                first = false;
                go.AddComponent(type);
                built.Add(go);
            }
            foreach (var go in built)
            {
                EnterScene(go);
                roots.Add(go);
            }
            foreach (var go in built) RefreshActivation(go);
            op?.Finish();
            SceneManager.RaiseLoaded(activeScene, old);
        }

        static void EnterScene(GameObject go)
        {
            go.inScene = true;
            go.activated = false;
            foreach (var ch in go.m_Transform.m_Children) EnterScene(ch.m_GameObject);
        }

        // ---- finding ----

        // The active GameObject at a '/' path whose first part names a root object. A part NAME[N] is the N-th (from 1)
        // active object of that name among its siblings; a plain NAME, the first one below which the rest is found.
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            // The first part must name a root object, so a bare name finds only roots, whereas
            // Unity's GameObject.Find searches the whole hierarchy for a name without '/'. A
            // leading '/' is dropped as an empty part, and the NAME[N] form is not in Unity's
            // Find.
            return FindPath(roots.ToArray(), parts, 0);
        }

        static GameObject FindPath(IEnumerable<GameObject> siblings, string[] parts, int i)
        {
            string name = parts[i];
            int open = name.LastIndexOf('['), nth = 0;
            if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out nth) && nth > 0) name = name.Substring(0, open);
            else nth = 0;
            var named = siblings.Where(go => !go.destroyed && go.activeInHierarchy && go.name == name);
            foreach (var go in (nth > 0 ? named.Skip(nth - 1).Take(1) : named).ToArray())
            {
                if (i + 1 == parts.Length) return go;
                var found = FindPath(go.m_Transform.m_Children.Select(ch => ch.m_GameObject).ToArray(), parts, i + 1);
                if (found != null) return found;
            }
            return null;
        }

        // Scene objects (and components) of a type, in hierarchy order.
        internal static IEnumerable<Object> SceneObjects(Type type, bool includeInactive)
        {
            foreach (var r in roots.ToArray())
                foreach (var go in GameObject.Descendants(r, includeInactive))
                {
                    if (type.IsInstanceOfType(go)) yield return go;
                    else foreach (var c in go.components.ToArray())
                            if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
        }

        // ---- application events ----

        public static void ApplicationPause(bool paused) => SendToAll("OnApplicationPause", paused);
        public static void ApplicationFocus(bool focus) => SendToAll("OnApplicationFocus", focus);

        internal static void SendToAll(string message, object arg)
        {
            foreach (var c in SceneObjects(typeof(MonoBehaviour), false).Cast<Component>().ToList())
                if (!c.destroyed && Messages.Has(c.GetType(), message))
                    Messages.Call(c, message, arg == null ? null : new[] { arg });
        }
    }

    // Finds and calls engine messages by name, private ones too (the most derived declaration wins, as in Unity).
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        // arity 0: no parameters; 1: one parameter, else none; -1: none, else one.
        internal static MethodInfo Find(Type type, string name, int arity)
        {
            var key = (type, name, arity);
            lock (cache)
            {
                if (cache.TryGetValue(key, out var m)) return m;
                m = Lookup(type, name, arity);
                cache[key] = m;
                return m;
            }
        }

        static MethodInfo Lookup(Type type, string name, int arity)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var ms = t.GetMethods(flags).Where(x => x.Name == name && !x.IsGenericMethodDefinition).ToArray();
                if (ms.Length == 0) continue;
                MethodInfo zero = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
                MethodInfo one = ms.FirstOrDefault(x => x.GetParameters().Length == 1);
                if (arity == 0) { if (zero != null) return zero; continue; }
                if (arity == 1) return one ?? zero;
                return zero ?? one;
            }
            return null;
        }

        internal static bool Has(Type type, string name) => Find(type, name, -1) != null;

        internal static object Call(Component c, string name, object[] args = null)
        {
            var m = Find(c.GetType(), name, args == null ? 0 : 1);
            if (m == null) return null;
            return Invoke(c, m, args);
        }

        static object Invoke(Component c, MethodInfo m, object[] args)
        {
            var ps = m.GetParameters();
            object[] callArgs = null;
            if (ps.Length == 1)
            {
                var a = args != null && args.Length > 0 ? args[0] : null;
                if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
                callArgs = new[] { a };
            }
            try
            {
                return m.Invoke(c, callArgs);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Failed to call function " + m.Name + " of class " + c.GetType().Name + ": " + e.Message);
            }
            return null;
        }

        // SendMessage: calls the method on every component of go that has it; true if any had it.
        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                var m = Find(c.GetType(), name, arg == null ? -1 : 1);
                if (m == null) continue;
                any = true;
                Invoke(c, m, arg == null ? null : new[] { arg });
            }
            return any;
        }
    }
}
