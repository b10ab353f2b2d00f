// Stand-in for Unity's engine: the player loop. Scenes are made by registered builders; each frame advances
// virtual time by a fixed step and sends Unity's messages in Unity's order, so runs repeat exactly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each frame advances time by exactly this step, with delta scaled by time_scale, so every
        /// frame's delta is the same, unlike Unity, where the delta follows the real time each
        /// frame took.
        /// </summary>
        public static float frame_step = 1f / 30f;

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> scene_order = new List<string>();

        internal static int next_id;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<SceneData> loaded_scenes = new List<SceneData>();
        internal static SceneData active_scene, building, ddol_scene = new_ddol_scene();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        internal static double time, unscaled_time;
        internal static float delta, unscaled_delta, time_scale = 1f;
        internal static int frame_count;

        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static readonly List<(string name, LoadSceneMode mode)> pending_loads = new List<(string, LoadSceneMode)>();
        static bool in_end_of_frame;

        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double at;
            internal float rate;
            internal bool cancelled;
        }

        // ---- the driving API
        public static void register_scene(string name, Action builder)
        {
            builders[name] = builder;
            if (!scene_order.Contains(name)) scene_order.Add(name);
        }

        public static void reset()
        {
            Random.reseed();
            Input.reset();
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent_t == null) destroy_now(go);
            foreach (var go in objects) mark_destroyed(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            operations.Clear();
            pending_loads.Clear();
            loaded_scenes.Clear();
            assets.Clear();
            Physics.touching.Clear();
            active_scene = building = null;
            ddol_scene = new_ddol_scene();
            time = unscaled_time = 0;
            delta = unscaled_delta = 0f;
            time_scale = 1f;
            frame_count = 0;
            next_id = 0;
        }

        // Like the player loading scene 0: the scene is built and its objects get Awake and OnEnable.
        public static void load_first_scene(string name) => load_scene_now(name, LoadSceneMode.Single);

        public static void run_frames(int n)
        {
            for (int i = 0; i < n; i++) step();
        }

        public static void run_seconds(float s) => run_frames((int)Math.Ceiling(s / frame_step - 1e-4));

        // The player leaving the app (true) or coming back to it (false): Unity sends OnApplicationPause
        // to every active script.
        public static void application_pause(bool paused)
        {
            foreach (var mb in live_behaviours())
                if (find_message(mb.GetType(), "OnApplicationPause", paused) is MethodInfo m) call(mb, m, paused);
        }

        static void step()
        {
            frame_count++;
            unscaled_delta = frame_step;
            delta = frame_step * time_scale;
            unscaled_time += frame_step;
            time += delta;

            run_operations();
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (var mb in live_behaviours())
                {
                    if (mb.started || !mb.is_on) continue;
                    mb.started = any = true;
                    if (send(mb, "Start") is IEnumerator routine) start_coroutine(mb, routine, null);
                }
                if (!any) break;
            }
            foreach (var mb in live_behaviours())
                if (mb.started && mb.is_on) send(mb, "Update");
            resume_coroutines(false);
            foreach (var go in objects.ToArray())
                if (is_live(go))
                    foreach (var c in go.components.ToArray())
                        if (c is Animation anim) anim.sample();
            run_invokes();
            foreach (var mb in live_behaviours())
                if (mb.started && mb.is_on) send(mb, "LateUpdate");
            // Physics advances once per frame here, after LateUpdate, by the frame's scaled delta,
            // unlike Unity, which steps it at its fixed timestep before Update, as many times as
            // the elapsed time needs.
            Physics.step(delta);
            run_destroys();      // as Unity: after the frame's updates, before its end (WaitForEndOfFrame)
            resume_coroutines(true);
            var loads = pending_loads.ToArray();
            pending_loads.Clear();
            foreach (var (name, mode) in loads) load_scene_now(name, mode);
        }

        static List<MonoBehaviour> live_behaviours()
        {
            var r = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
                if (is_live(go))
                    foreach (var c in go.components)
                        if (c is MonoBehaviour mb && mb.is_on) r.Add(mb);
            return r;
        }

        // ---- scenes
        static SceneData new_ddol_scene() => new SceneData { name = "DontDestroyOnLoad", loaded = true, live = true };

        internal static SceneData scene_for_new()
        {
            if (building != null) return building;
            if (active_scene == null)
            {
                active_scene = new SceneData { name = "untitled", loaded = true, live = true };
                loaded_scenes.Add(active_scene);
            }
            return active_scene;
        }

        internal static void load_scene_now(string name, LoadSceneMode mode)
        {
            var sd = new SceneData { name = name };
            if (mode == LoadSceneMode.Single)
                foreach (var s in loaded_scenes.ToArray()) unload_now(s);
            loaded_scenes.Add(sd);
            sd.loaded = true;
            if (mode == LoadSceneMode.Single || active_scene == null) active_scene = sd;
            var outer = building;
            building = sd;
            try
            {
                if (builders.TryGetValue(name, out var builder)) builder?.Invoke();
            }
            finally { building = outer; }
            sd.live = true;
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent_t == null && go.scene_data == sd) refresh(go);
        }

        internal static void unload_now(SceneData sd)
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent_t == null && go.scene_data == sd) destroy_now(go);
            loaded_scenes.Remove(sd);
            sd.loaded = sd.live = false;
            if (active_scene == sd) active_scene = loaded_scenes.Count > 0 ? loaded_scenes[0] : null;
        }

        // Loads rise to 0.9 over two frames, wait for allowSceneActivation, then build the scene; one at a time.
        static void run_operations()
        {
            bool blocked = false;
            foreach (var op in operations.ToArray())
            {
                if (op.unload)
                {
                    var sd = loaded_scenes.Find(s => s.name == op.scene_name);
                    if (sd != null) unload_now(sd);
                }
                else if (op.progress_value < 0.9f)
                {
                    op.progress_value = Math.Min(0.9f, op.progress_value + 0.45f);
                    blocked = true;
                    continue;
                }
                else if (!op.allowSceneActivation || blocked)
                {
                    blocked = true;
                    continue;
                }
                else load_scene_now(op.scene_name, op.mode);
                op.progress_value = 1f;
                op.done = true;
                operations.Remove(op);
            }
        }

        // ---- activation: Awake and OnEnable when an object becomes live, OnDisable when it stops
        internal static bool is_live(GameObject go)
        {
            if (go.destroyed) return false;
            for (Transform t = go.transform; ; t = t.parent_t)
            {
                if (!t.game_object.active_self) return false;
                if (t.parent_t == null) return t.game_object.scene_data != null && t.game_object.scene_data.live;
            }
        }

        internal static void refresh(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) update_behaviour(mb);
            foreach (var child in go.transform.children.ToArray()) refresh(child.gameObject);
        }

        internal static void update_behaviour(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!is_live(mb.gameObject))
            {
                if (mb.is_on) { mb.is_on = false; send(mb, "OnDisable"); }
                foreach (var co in mb.running.ToArray()) stop(co);
                return;
            }
            if (!mb.awoken) { mb.awoken = true; send(mb, "Awake"); }
            bool on = !mb.destroyed && mb.enabled_flag && is_live(mb.gameObject);
            if (on && !mb.is_on) { mb.is_on = true; send(mb, "OnEnable"); }
            else if (!on && mb.is_on) { mb.is_on = false; send(mb, "OnDisable"); }
        }

        // ---- destruction: OnDisable, then OnDestroy for behaviours that had woken
        internal static void destroy_now(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                subtree(go, tree);
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.is_on) { mb.is_on = false; send(mb, "OnDisable"); }
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) send(mb, "OnDestroy");
                if (go.transform.parent_t != null) go.transform.parent_t.children.Remove(go.transform);
                foreach (var g in tree) mark_destroyed(g);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    if (mb.is_on) { mb.is_on = false; send(mb, "OnDisable"); }
                    if (mb.awoken) send(mb, "OnDestroy");
                    foreach (var co in mb.running.ToArray()) stop(co);
                    cancel_invokes(mb, null);
                }
                comp.destroyed = true;
                comp.game_object.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.transform.children) subtree(child.game_object, into);
        }

        static void mark_destroyed(GameObject go)
        {
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    mb.is_on = false;
                    foreach (var co in mb.running.ToArray()) stop(co);
                    cancel_invokes(mb, null);
                }
            }
            go.destroyed = true;
        }

        static void run_destroys()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                var due = destroys.FindAll(d => d.at <= time);
                if (due.Count == 0) break;
                foreach (var d in due) destroys.Remove(d);
                foreach (var d in due) destroy_now(d.obj);
            }
            objects.RemoveAll(o => o.destroyed);
        }

        // ---- messages, found by name on the script's class and its bases, at any access level
        static readonly Dictionary<(Type, string), List<(MethodInfo m, Type arg)>> methods = new Dictionary<(Type, string), List<(MethodInfo, Type)>>();

        // The method taking the value (or nothing); with no value, a one-parameter method gets its default.
        internal static MethodInfo find_message(Type type, string name, object value)
        {
            if (!methods.TryGetValue((type, name), out var list))
            {
                list = new List<(MethodInfo, Type)>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var ps = m.GetParameters();
                        if (m.Name == name && ps.Length <= 1 && !m.ContainsGenericParameters &&
                            !list.Exists(o => o.m.GetBaseDefinition() == m.GetBaseDefinition()))
                            list.Add((m, ps.Length == 1 ? ps[0].ParameterType : null));
                    }
                methods[(type, name)] = list;
            }
            if (value != null)
                foreach (var (m, arg) in list)
                    if (arg != null && arg.IsInstanceOfType(value)) return m;
            foreach (var (m, arg) in list)
                if (arg == null) return m;
            return value == null && list.Count > 0 ? list[0].m : null;
        }

        static object send(MonoBehaviour mb, string name)
        {
            var m = find_message(mb.GetType(), name, null);
            return m == null || m.GetParameters().Length != 0 ? null : call(mb, m, null);
        }

        internal static object call(MonoBehaviour mb, MethodInfo m, object value)
        {
            object[] args = null;
            if (m.GetParameters() is { Length: 1 } ps)
                args = new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        // ---- coroutines
        internal static Coroutine start_coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
            if (!is_live(owner.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, method_name = name };
            coroutines.Add(co);
            owner.running.Add(co);
            advance(co);
            return co;
        }

        static void advance(Coroutine co)
        {
            while (!co.done)
            {
                co.wait = Coroutine.Wait.None;
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); finish(co); return; }
                if (co.done) return;
                if (!more) { finish(co); return; }
                co.wait_frame = frame_count;
                switch (co.routine.Current)
                {
                    case null:
                        co.wait = Coroutine.Wait.NextFrame;
                        return;
                    case WaitForSeconds w:
                        co.wait = Coroutine.Wait.Seconds;
                        co.wait_until = time + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.wait = Coroutine.Wait.EndOfFrame;
                        if (in_end_of_frame) co.wait_frame = frame_count + 1;
                        return;
                    case Coroutine c:
                        if (c.done) continue;
                        wait_for(co, c);
                        return;
                    case AsyncOperation op:
                        if (op.done) continue;
                        co.wait = Coroutine.Wait.Operation;
                        co.wait_on = op;
                        return;
                    case CustomYieldInstruction cy:
                        if (!cy.keepWaiting) continue;
                        co.wait = Coroutine.Wait.Custom;
                        co.wait_on = cy;
                        return;
                    case IEnumerator e:
                        var child = new Coroutine { owner = co.owner, routine = e, nested = true };
                        coroutines.Add(child);
                        co.owner.running.Add(child);
                        advance(child);
                        if (child.done) continue;
                        wait_for(co, child);
                        return;
                    default:
                        co.wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        static void wait_for(Coroutine co, Coroutine other)
        {
            co.wait = Coroutine.Wait.Routine;
            co.wait_on = other;
            other.waiters.Add(co);
        }

        static void finish(Coroutine co)
        {
            co.done = true;
            co.owner.running.Remove(co);
            foreach (var w in co.waiters.ToArray())
                if (!w.done && w.wait_on == co) advance(w);
            co.waiters.Clear();
        }

        internal static void stop(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            co.owner.running.Remove(co);
            if (co.wait == Coroutine.Wait.Routine && co.wait_on is Coroutine child && child.nested) stop(child);
        }

        static void resume_coroutines(bool end_of_frame)
        {
            in_end_of_frame = end_of_frame;
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                bool later = frame_count > co.wait_frame;
                bool go = co.wait switch
                {
                    Coroutine.Wait.NextFrame => !end_of_frame && later,
                    Coroutine.Wait.Seconds => !end_of_frame && later && time >= co.wait_until,
                    Coroutine.Wait.Operation => !end_of_frame && ((AsyncOperation)co.wait_on).done,
                    Coroutine.Wait.Custom => !end_of_frame && later && !((CustomYieldInstruction)co.wait_on).keepWaiting,
                    Coroutine.Wait.EndOfFrame => end_of_frame && frame_count >= co.wait_frame,
                    _ => false,
                };
                if (go) advance(co);
            }
            in_end_of_frame = false;
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Invoke
        internal static void add_invoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            var m = find_message(owner.GetType(), method, null);
            if (m == null || m.GetParameters().Length != 0)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new Invocation { owner = owner, method = method, at = time + delay, rate = rate });
        }

        internal static void cancel_invokes(MonoBehaviour owner, string method)
        {
            foreach (var i in invokes)
                if (i.owner == (object)owner && (method == null || i.method == method)) i.cancelled = true;
            invokes.RemoveAll(i => i.cancelled);
        }

        static void run_invokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.cancelled || i.at > time) continue;
                if (i.owner.destroyed) { i.cancelled = true; continue; }
                if (i.rate > 0f) i.at += i.rate;
                else i.cancelled = true;
                send(i.owner, i.method);
            }
            invokes.RemoveAll(i => i.cancelled);
        }
    }
}
