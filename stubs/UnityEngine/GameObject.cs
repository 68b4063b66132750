// Stand-in for UnityEngine.GameObject: a real component list, activation (Awake/OnEnable/OnDisable), tags, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        // Part of the running world (false for prefabs loaded from Resources and copies under construction).
        [NonSerialized] internal bool inScene;
        // Its components have been told they are active (Awake/OnEnable ran); kept in step with activeInHierarchy.
        [NonSerialized] internal bool activated;
        [NonSerialized] internal bool dontDestroyOnLoad;
        // Stands for a prefab or an Inspector reference whose file is not here (see Placeholders).
        public bool isPlaceholder;
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true, false) { }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool inScene, bool rect)
        {
            this.name = name;
            this.inScene = inScene;
            m_Transform = (Transform)Component.Create(rect ? typeof(RectTransform) : typeof(Transform), this);
            components.Add(m_Transform);
            if (inScene)
            {
                Engine.roots.Add(this);
                activated = true;
            }
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;

        public string tag
        {
            get => m_Tag;
            // Any non-empty string is stored as the tag and null or empty becomes "Untagged", with
            // no check against a tag list, unlike Unity, which gives an error for a tag that is
            // not defined.
            set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public int layer
        {
            get => m_Layer;
            // Any int is stored as the layer, unlike Unity, which logs an error and does not
            // accept values outside 0 to 31.
            set => m_Layer = value;
        }

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        public void SetActive(bool value)
        {
            if (destroyed || m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.RefreshActivation(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) ReplaceTransform();
                return componentType.IsInstanceOfType(m_Transform) ? m_Transform : null;
            }
            if (!CanAdd(componentType)) return null;
            if (NeedsRect(componentType) && !(m_Transform is RectTransform)) ReplaceTransform();
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1 })
                    if (rt != null && FindComponent(rt) == null) AddComponent(rt);
            var c = Component.Create(componentType, this);
            components.Add(c);
            Placeholders.FillFields(c, isPlaceholder);
            if (activated) Engine.ActivateComponent(c);
            return c;
        }

        // UI components (UIBehaviour, Canvas) live on RectTransforms, as their RequireComponent says in Unity.
        static bool NeedsRect(Type t)
        {
            for (var b = t; b != null; b = b.BaseType)
                if (b.FullName == "UnityEngine.EventSystems.UIBehaviour" || b.FullName == "UnityEngine.Canvas") return true;
            return false;
        }

        internal static bool CanAdd(Type t) =>
            t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t != typeof(Component);

        void ReplaceTransform()
        {
            var old = m_Transform;
            var rt = (RectTransform)Component.Create(typeof(RectTransform), this);
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            rt.m_Children.AddRange(old.m_Children);
            foreach (var ch in rt.m_Children) ch.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[Engine.IndexOfRef(old.m_Parent.m_Children, old)] = rt;
            components[Engine.IndexOfRef(components, old)] = rt;
            m_Transform = rt;
            old.destroyed = true;
        }

        internal Component FindComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            var c = FindComponent(type);
            // On a placeholder, a component that is missing is added and returned, unlike Unity,
            // where GetComponent only finds components and never adds one.
            if (c == null && isPlaceholder && !destroyed && (CanAdd(type) || typeof(Transform).IsAssignableFrom(type)))
                c = AddComponent(type);
            return c;
        }

        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);

        public bool TryGetComponent<T>(out T component)
        {
            component = (T)(object)FindComponent(typeof(T));
            return component != null;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var go in Descendants(this, includeInactive))
            {
                var c = go.FindComponent(type);
                if (c != null) return c;
            }
            // A placeholder holds the engine's and plug-ins' parts it is asked for; the game's own scripts are found or not.
            if (isPlaceholder && (includeInactive || activeInHierarchy) && type.Assembly == typeof(GameObject).Assembly) return GetComponent(type);
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        // On a placeholder that holds none, the one GetComponentInChildren gives (the prefab holds at least one).
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            T[] found = Descendants(this, includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
            return found.Length > 0 || !isPlaceholder || !(GetComponentInChildren(typeof(T), includeInactive) is T one) ? found : new[] { one };
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> result) => GetComponentsInChildren(false, result);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Descendants(this, includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        public Component GetComponentInParent(Type type)
        {
            // Ancestors are searched whether they are active or not, unlike Unity's
            // GetComponentInParent, which by default skips inactive objects.
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                var c = t.m_GameObject.FindComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy) list.AddRange(t.m_GameObject.GetComponents<T>());
            return list.ToArray();
        }

        // Self first, then children depth-first; inactive objects (and what is below them) only when asked.
        internal static IEnumerable<GameObject> Descendants(GameObject root, bool includeInactive)
        {
            if (root.destroyed || (!includeInactive && !root.activeInHierarchy)) yield break;
            yield return root;
            foreach (var ch in root.m_Transform.m_Children.ToArray())
                foreach (var g in Descendants(ch.m_GameObject, includeInactive))
                    yield return g;
        }

        // ---- messages ----

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (destroyed) return;
            bool received = Messages.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (var go in Descendants(this, false).ToList())
                received |= Messages.Send(go, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // ---- finding ----

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/');
                foreach (var r in Engine.roots.ToArray())
                {
                    if (r.destroyed || r.name != parts[0] || !r.activeInHierarchy) continue;
                    var t = r.m_Transform;
                    for (int i = 1; i < parts.Length && t != null; i++) t = t.FindChildNoCreate(parts[i], true);
                    if (t != null) return t.m_GameObject;
                }
                return null;
            }
            foreach (var r in Engine.roots.ToArray())
                foreach (var go in Descendants(r, false))
                    if (go.name == name) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        // A placeholder's tag is in the scene file, which is not here: an untagged one carrying the game's component
        // of the tag's name counts as tagged so.
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that was never defined just yields an empty array here, unlike Unity, which
            // throws for an undefined tag.
            var list = new List<GameObject>();
            foreach (var r in Engine.roots.ToArray())
                foreach (var go in Descendants(r, false))
                    if (go.m_Tag == tag || go.isPlaceholder && go.m_Tag == "Untagged" && go.components.Any(c => !c.destroyed && c.GetType().Name == tag)) list.Add(go);
            return list.ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
