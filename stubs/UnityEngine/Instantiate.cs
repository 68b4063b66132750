// Stand-in for Unity's object cloning and for the prefabs and Inspector references that are not here (placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Instantiate: a deep copy of a GameObject hierarchy with its components and their serialized field values;
    // references to objects inside the copied hierarchy are pointed at the copies.
    internal static class Copier
    {
        static readonly Assembly stubAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var kv in map.ToArray())
                if (kv.Key is Component sc) CopyFields(sc, kv.Value, map);

            var t = copy.m_Transform;
            if (position.HasValue)
            {
                if (parent != null) SetParentQuiet(t, parent);
                t.position = position.Value;
                t.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent != null)
            {
                SetParentQuiet(t, parent);
                if (worldPositionStays)
                {
                    t.position = src.m_Transform.position;
                    t.rotation = src.m_Transform.rotation;
                }
            }
            bool inScene = parent == null || parent.m_GameObject.inScene;
            Enter(copy, inScene);
            if (t.m_Parent == null && inScene) Engine.roots.Add(copy);
            Engine.RefreshActivation(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        static void SetParentQuiet(Transform t, Transform parent)
        {
            t.m_Parent = parent;
            parent.m_Children.Add(t);
        }

        static void Enter(GameObject go, bool inScene)
        {
            go.inScene = inScene;
            go.activated = false;
            foreach (var ch in go.m_Transform.m_Children) Enter(ch.m_GameObject, inScene);
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false, src.m_Transform is RectTransform)
            {
                isPlaceholder = src.isPlaceholder,
                tag = src.tag,
                layer = src.layer,
                m_ActiveSelf = src.m_ActiveSelf
            };
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            foreach (var c in src.components)
            {
                if (c.destroyed || c is Transform) continue;
                var cc = Component.Create(c.GetType(), go);
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (var ch in src.m_Transform.m_Children)
            {
                if (ch.destroyed) continue;
                var cg = CopyTree(ch.m_GameObject, map);
                cg.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        static Object CloneAsset(Object original)
        {
            // No constructor or field initializer runs on the copy, so any field that
            // SerializedFields skips keeps its zero default; Unity runs the class's constructor
            // when it clones a ScriptableObject.
            var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Fields Unity would serialize (game types: public or [SerializeField]); the stand-ins' own state is copied whole.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        bool stub = t.Assembly == stubAssembly;
                        if (!stub && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        list.Add(f);
                    }
                fs = list.ToArray();
                fieldCache[type] = fs;
                return fs;
            }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                var v = f.GetValue(src);
                if (TryCopyValue(v, f.FieldType, map, 0, out var nv)) f.SetValue(dst, nv);
            }
        }

        static bool TryCopyValue(object v, Type declared, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            if (v == null) return true;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return true;
            if (v is Object uo)
            {
                result = map.TryGetValue(uo, out var mapped) ? mapped : uo;
                return true;
            }
            if (t.IsValueType)
            {
                // A struct outside UnityEngine is copied only when every field is a primitive,
                // enum, string or value type, whether or not it has [Serializable]. Otherwise the
                // copy's field keeps its own value. Unity copies the fields of a [Serializable]
                // struct and skips a struct without that attribute.
                if (t.Namespace == "UnityEngine" || IsPlainStruct(t)) return true;
                return false;
            }
            // When arrays, lists and classes nest more than eight levels deep, the value is not
            // copied and the target field keeps its own value. Unity's serializer goes to ten
            // levels before it warns and stops.
            if (depth > 8) return false;
            if (v is Array arr)
            {
                var et = t.GetElementType();
                var na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    if (!TryCopyValue(arr.GetValue(i), et, map, depth + 1, out var e)) return false;
                    na.SetValue(e, i);
                }
                result = na;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                if (typeof(Delegate).IsAssignableFrom(et)) return false;
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v)
                {
                    if (!TryCopyValue(item, et, map, depth + 1, out var e)) return false;
                    nl.Add(e);
                }
                result = nl;
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(v is IDictionary))
            {
                object copy;
                try { copy = Activator.CreateInstance(t, true); }
                catch { copy = RuntimeHelpers.GetUninitializedObject(t); }
                foreach (var f in SerializedFields(t))
                    if (TryCopyValue(f.GetValue(v), f.FieldType, map, depth + 1, out var nv)) f.SetValue(copy, nv);
                result = copy;
                return true;
            }
            return false;
        }

        static bool IsPlainStruct(Type t) =>
            t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
             .All(f => f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string) || f.FieldType.IsValueType && f.FieldType != t);
    }

    // Placeholders stand for prefabs and Inspector references, which live in files that are not here.
    internal static class Placeholders
    {
        // One length for every serialized array of objects (the code indexes such arrays up to [35], one per decor category).
        internal const int ArrayLength = 36;
        const int MaxDepth = 3;
        [ThreadStatic] static int depth;

        internal static Transform CreateChild(Transform parent, string name)
        {
            var go = new GameObject(name, false, parent is RectTransform) { isPlaceholder = true };
            go.m_Transform.m_Parent = parent;
            parent.m_Children.Add(go.m_Transform);
            go.inScene = parent.m_GameObject.inScene;
            Engine.RefreshActivation(go);
            return go.m_Transform;
        }

        static Transform Child(Transform parent, string name) =>
            parent.FindChildNoCreate(name, false) ?? CreateChild(parent, name);

        // Unity's defaults for a new component's serialized fields: null arrays and lists become empty and
        // null serializable class fields get an instance; on a placeholder, null strings are empty and null
        // references to objects get child placeholders named after the fields.
        internal static void FillFields(Component c, bool placeholder)
        {
            if (c.m_GameObject == null) return;
            // After three nested fillings, references are left null rather than getting
            // placeholders. A real prefab would hold its wired objects at any depth.
            if (placeholder && depth >= MaxDepth) placeholder = false;
            depth++;
            try
            {
                FillObject(c, c.GetType(), placeholder ? c.m_GameObject.m_Transform : null, 0);
                // A prefab's image shows its sprite, which is not here: a blank one named after the object.
                if (placeholder && c is UI.Image image && image.sprite == null) image.sprite = Sprite.Blank(c.m_GameObject.name);
            }
            finally
            {
                depth--;
            }
        }

        static void FillObject(object o, Type type, Transform holder, int level)
        {
            for (var t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    Fill(o, f, f.IsDefined(typeof(HideInInspector), false) ? null : holder, level);
                }
        }

        static bool Serializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
            t.IsValueType && t.Namespace == "UnityEngine" ||
            !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);

        static void Fill(object o, FieldInfo f, Transform holder, int level)
        {
            var ft = f.FieldType;
            var cur = f.GetValue(o);
            if (typeof(Object).IsAssignableFrom(ft))
            {
                if (holder == null || cur is Object obj && obj) return;
                // A scene controller is no prefab's part: the reference is the live one, or stays for the code to set.
                if (Engine.Scenes.Any(d => d.components.Contains(ft)))
                {
                    var live = Object.FindObjectOfType(ft);
                    if (live) f.SetValue(o, live);
                    else f.SetValue(o, Shared(holder, ft));
                    return;
                }
                var v = Make(holder, f.Name, ft);
                if (v != null) f.SetValue(o, v);
            }
            else if (ft.IsArray && ft.GetArrayRank() == 1 && Serializable(ft.GetElementType()))
            {
                var et = ft.GetElementType();
                // An Inspector sprite list (an atlas's sprites): the files under Resources/Inspector/<class>/<field>, if any.
                var sprites = holder != null && et == typeof(Sprite) && !(cur is Array b && b.Length > 0)
                    ? Resources.LoadAll<Sprite>("Inspector/" + f.DeclaringType.Name + "/" + f.Name) : null;
                if (sprites != null && sprites.Length > 0) f.SetValue(o, sprites);
                else if (holder != null && typeof(Object).IsAssignableFrom(et) && !(cur is Array a && a.Length > 0))
                {
                    var arr = Array.CreateInstance(et, ArrayLength);
                    var parent = Child(holder, f.Name);
                    for (int i = 0; i < ArrayLength; i++) arr.SetValue(Make(parent, f.Name + " " + i, et), i);
                    f.SetValue(o, arr);
                }
                else if (cur == null) f.SetValue(o, Array.CreateInstance(et, 0));
            }
            else if (ft == typeof(string))
            {
                if (cur == null && holder != null) f.SetValue(o, "");
            }
            else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (cur == null && Serializable(ft.GetGenericArguments()[0])) f.SetValue(o, Activator.CreateInstance(ft));
            }
            else if (cur == null && level < 4 && ft.IsClass && Serializable(ft))
            {
                // As Unity's serializer does, a class with no parameterless constructor is made without one.
                var inst = ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(ft, true) : RuntimeHelpers.GetUninitializedObject(ft);
                FillObject(inst, ft, null, level + 1);
                f.SetValue(o, inst);
            }
        }

        // A placeholder value for a reference of type t: a child object (carrying t when t is a component), or a blank asset.
        static object Make(Transform parent, string name, Type t)
        {
            if (t == typeof(GameObject) || t == typeof(Object)) return Child(parent, name).m_GameObject;
            if (typeof(Component).IsAssignableFrom(t))
            {
                // An abstract component type other than Transform gets no placeholder and stays
                // null.
                if (t.IsAbstract && !typeof(Transform).IsAssignableFrom(t)) return null;
                var shared = Shared(parent, t);
                if (shared != null) return shared;
                var ch = Child(parent, name);
                return ch.m_GameObject.GetComponent(t);
            }
            if (t == typeof(Sprite)) return Sprite.Blank(name);
            return null;
        }

        // A reference to one of the game's own components whose type the placeholder tree already holds (the owner
        // above, or one made for another object's field) is that component, as the scene or prefab file wires it.
        static Component Shared(Transform holder, Type t)
        {
            if (t.Assembly == typeof(Object).Assembly || !typeof(MonoBehaviour).IsAssignableFrom(t)) return null;
            var top = holder;
            while (top.m_Parent != null && top.m_Parent.m_GameObject.isPlaceholder) top = top.m_Parent;
            foreach (var go in GameObject.Descendants(top.m_GameObject, true))
                if (go.m_Transform.m_Parent != holder && go.FindComponent(t) is Component c) return c;
            return null;
        }

        // A prefab from Resources: a placeholder named after the path's last part, carrying the MonoBehaviour of that name;
        // a window (under "Windows/") is UI, so its objects have RectTransforms.
        internal static GameObject Prefab(string path)
        {
            string last = path.Replace('\\', '/');
            bool window = last.StartsWith("Windows/");
            string folder = last.Substring(0, Math.Max(0, last.LastIndexOf('/')));
            last = last.Substring(last.LastIndexOf('/') + 1);
            var go = new GameObject(last, false, window) { isPlaceholder = true };
            var type = FindBehaviourType(last.Replace(" ", ""), folder.Replace('/', '.'));
            if (type != null) go.AddComponent(type);
            return go;
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        internal static Type FindBehaviourType(string name, string folder = "")
        {
            lock (typeCache)
            {
                if (typeCache.TryGetValue(folder + "/" + name, out var t)) return t;
                var found = new List<Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    found.AddRange(types.Where(x => x.Name == name && typeof(MonoBehaviour).IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters));
                }
                // Where several namespaces have the name, the one named like the prefab's folder ("Windows/HO" holds
                // Windows.HO's), else the caller's GetComponent<T> picks the right one.
                if (found.Count > 1) found = found.Where(x => x.Namespace == folder).ToList();
                t = found.Count == 1 ? found[0] : null;
                typeCache[folder + "/" + name] = t;
                return t;
            }
        }
    }
}
