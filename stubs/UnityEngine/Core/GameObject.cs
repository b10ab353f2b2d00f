// Stand-in for Unity's engine: GameObject (components, activation, messages, Find) and the placeholder behaviour.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData scene_data;      // meaningful on a root: the scene it belongs to (null: an asset)
        internal bool active_self = true;
        internal bool placeholder;          // stands for an unwritten prefab: Find and GetComponent make what is missing
        readonly Transform transform_c;

        /// <summary>
        /// Any string is kept as the tag here, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, unlike Unity, which rejects a value outside 0 to 31
        /// with an error.
        /// </summary>
        public int layer { get; set; }

        public GameObject(string name) : this(name, EngineLoop.scene_for_new()) { }

        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            scene_data = scene;
            transform_c = new Transform { game_object = this };
            components.Add(transform_c);
            EngineLoop.objects.Add(this);
        }

        public Transform transform => transform_c;
        public GameObject gameObject => this;
        public bool activeSelf => active_self;

        // Active along the whole parent chain, and part of a scene (a prefab asset is not).
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transform_c; ; t = t.parent_t)
                {
                    if (!t.game_object.active_self) return false;
                    if (t.parent_t == null) return t.game_object.scene_data != null;
                }
            }
        }

        internal bool active_chain
        {
            get
            {
                for (Transform t = transform_c; t != null; t = t.parent_t)
                    if (!t.game_object.active_self) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active_self == value) return;
            active_self = value;
            EngineLoop.refresh(this);
        }

        // ---- components
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (!can_add(type)) { Debug.LogError("AddComponent: cannot add a component of type " + type.Name); return null; }
            // Only the first type a RequireComponent names is added here, unlike Unity, which also
            // adds the second and third types it names.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (find(req.m_Type0) == null && can_add(req.m_Type0)) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.game_object = this;
            components.Add(c);
            fill_serialized(c, 0);
            if (c is MonoBehaviour mb) EngineLoop.update_behaviour(mb);
            return c;
        }

        internal static bool can_add(Type t) =>
            typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t != typeof(Transform);

        internal Component find(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        // On a placeholder a missing component is added, as the prefab would have held it.
        internal Component find_or_make(Type type)
        {
            var c = find(type);
            if (c == null && placeholder && can_add(type)) c = AddComponent(type);
            return c;
        }

        /// <summary>
        /// Unity's GetComponent never adds a component and returns null when none matches, as this
        /// stub does only on an object that is not a placeholder.
        /// </summary>
        public T GetComponent<T>() => (T)(object)find_or_make(typeof(T));
        public Component GetComponent(Type type) => find_or_make(type);

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var c = find_in_children(this, typeof(T), includeInactive);
            if (c == null && placeholder && can_add(typeof(T))) c = AddComponent(typeof(T));
            return (T)(object)c;
        }

        static Component find_in_children(GameObject go, Type type, bool include_inactive)
        {
            if (!include_inactive && !go.active_chain) return null;
            var c = go.find(type);
            if (c != null) return c;
            foreach (var child in go.transform_c.children)
            {
                c = find_in_children(child.game_object, type, include_inactive);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var r = new List<T>();
            collect(this, includeInactive, r);
            return r.ToArray();
        }

        static void collect<T>(GameObject go, bool include_inactive, List<T> r)
        {
            if (!include_inactive && !go.active_chain) return;
            foreach (var c in go.components) if (c is T t) r.Add(t);
            foreach (var child in go.transform_c.children) collect(child.game_object, include_inactive, r);
        }

        internal T find_in_parents<T>() where T : Component
        {
            for (Transform t = transform_c; t != null; t = t.parent_t)
                if (t.game_object.find(typeof(T)) is T c) return c;
            return null;
        }

        // ---- messages: every MonoBehaviour on an active object, enabled or not, as Unity does
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    MethodInfo m = EngineLoop.find_message(mb.GetType(), methodName, value);
                    if (m == null) continue;
                    received = true;
                    EngineLoop.call(mb, m, value);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- Find: an active object by name, or by path from a root when the name holds '/'
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int cut = path.IndexOf('/');
                string root = cut < 0 ? path : path.Substring(0, cut);
                foreach (var go in EngineLoop.objects)
                {
                    if (go.transform_c.parent_t != null || go.name != root || !go.activeInHierarchy) continue;
                    Transform t = cut < 0 ? go.transform_c : go.transform_c.find_path(path.Substring(cut + 1), false);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var go in EngineLoop.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }
}
