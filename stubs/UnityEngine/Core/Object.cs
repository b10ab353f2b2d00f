// Stand-in for Unity's engine: Object, the base of engine objects (life and null semantics, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string object_name;
        internal int instance_id;
        internal bool destroyed;

        public Object() { instance_id = ++EngineLoop.next_id; }

        public virtual string name { get => object_name; set => object_name = value; }

        // A destroyed object compares equal to null and tests false, as in Unity.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool a_null = ReferenceEquals(a, null) || a.destroyed, b_null = ReferenceEquals(b, null) || b.destroyed;
            if (a_null || b_null) return a_null && b_null;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);
        public override int GetHashCode() => instance_id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // ---- Instantiate
        public static Object Instantiate(Object original) => clone(original, null, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => clone(original, parent, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            clone(original, parent, instantiateInWorldSpace, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            clone(original, null, true, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            clone(original, parent, true, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Instantiate((Object)original, position, rotation, parent);

        static Object clone(Object original, Transform parent, bool world_space, bool has_pose, Vector3 pos, Quaternion rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An object that is neither a GameObject nor a Component is copied shallowly here,
                // so its lists, arrays and class fields stay shared with the original, unlike
                // Unity, which copies it through its serializer.
                var copy = (Object)original.MemberwiseClone();
                copy.instance_id = ++EngineLoop.next_id;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject root = copy_tree(src, null, map, pairs);
            foreach (var (from, to) in pairs) copy_fields(from, to, map);
            root.name = src.name + "(Clone)";
            Transform rt = root.transform, st = src.transform;
            if (has_pose || world_space)
            {
                rt.localPosition = has_pose ? pos : st.position;
                rt.localRotation = has_pose ? rot : st.rotation;
            }
            if (parent != null) rt.SetParent(parent, has_pose || world_space);
            else
            {
                if (!has_pose) { rt.localPosition = st.position; rt.localRotation = st.rotation; }
                root.scene_data = EngineLoop.scene_for_new();
                EngineLoop.refresh(root);
            }
            return original is Component c ? map[c] : root;
        }

        static GameObject copy_tree(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, (SceneData)null);
            go.tag = src.tag;
            go.layer = src.layer;
            go.active_self = src.active_self;
            go.placeholder = src.placeholder;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform t = go.transform, s = src.transform;
            t.lp = s.lp; t.lr = s.lr; t.ls = s.ls;
            if (parent != null) { t.parent_t = parent.transform; parent.transform.children.Add(t); }
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.game_object = go;
                go.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in s.children.ToArray()) copy_tree(child.gameObject, go, map, pairs);
            return go;
        }

        // Copies what Unity's serializer would. Scripts: the public or [SerializeField] fields of serializable
        // types. The engine's and the plug-ins' stand-ins hold their serialized state in plain fields, so
        // theirs are all copied but [NonSerialized] and delegate ones.
        static void copy_fields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled_flag = b.enabled_flag;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                copy_declared(t, from, to, map, 0);
        }

        static void copy_declared(Type t, object from, object to, Dictionary<Object, Object> map, int depth)
        {
            bool stand_in = t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins";
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (stand_in ? !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType) : is_serialized(f))
                    f.SetValue(to, copy_value(f.GetValue(from), map, depth));
        }

        internal static bool is_serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsLiteral &&
            (f.IsPublic || f.IsDefined(typeof(SerializeFieldAttribute), false)) && is_serializable_type(f.FieldType);

        static bool is_serializable_type(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && is_element_type(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return is_element_type(t.GetGenericArguments()[0]);
            return is_serializable_class(t) || (t.IsValueType && (t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false)));
        }

        static bool is_element_type(Type t) =>
            !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && is_serializable_type(t);

        internal static bool is_serializable_class(Type t) =>
            t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && t.Assembly != typeof(object).Assembly &&
            !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);

        static object copy_value(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                {
                    var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) r.SetValue(copy_value(a.GetValue(i), map, depth + 1), i);
                    return r;
                }
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) r.Add(copy_value(e, map, depth + 1));
                return r;
            }
            if (!is_serializable_class(t)) return v;
            if (depth > 7) return null;
            var n = new_instance(t);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType) copy_declared(bt, v, n, map, depth + 1);
            return n;
        }

        internal static object new_instance(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        // Unity's serializer leaves no serialized class, array or list field null on a new component.
        internal static void fill_serialized(object target, int depth)
        {
            if (depth > 7) return;
            Type stop = target is Component ? typeof(MonoBehaviour) : typeof(object);
            if (target is Component && target.GetType().Assembly == typeof(Object).Assembly) return;
            for (Type t = target.GetType(); t != null && t != stop && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!is_serialized(f)) continue;
                    Type ft = f.FieldType;
                    if (f.GetValue(target) is Array arr && is_serializable_class(ft.GetElementType()))
                        for (int i = 0; i < arr.Length; i++)
                            if (arr.GetValue(i) == null) { var e = new_instance(ft.GetElementType()); fill_serialized(e, depth + 1); arr.SetValue(e, i); }
                    if (f.GetValue(target) != null) continue;
                    if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (is_serializable_class(ft))
                    {
                        var n = new_instance(ft);
                        fill_serialized(n, depth + 1);
                        f.SetValue(target, n);
                    }
                }
        }

        // ---- Destroy
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (is_asset(obj)) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            EngineLoop.destroys.Add((obj, EngineLoop.time + t));
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            if (is_asset(obj)) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            EngineLoop.destroy_now(obj);
        }
        public static void DestroyObject(Object obj) => Destroy(obj);
        public static void DestroyObject(Object obj, float t) => Destroy(obj, t);

        static bool is_asset(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            return go != null && go.placeholder && go.transform.root.gameObject.scene_data == null;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.scene_data = EngineLoop.ddol_scene;
            EngineLoop.refresh(go);
        }

        // ---- Find
        public static Object FindObjectOfType(Type type)
        {
            // Only components are searched, so asking for GameObject or another non-component type
            // gives null in this stub, while Unity can return such loaded objects, as in
            // FindObjectOfType<GameObject>().
            foreach (var go in EngineLoop.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }
}
