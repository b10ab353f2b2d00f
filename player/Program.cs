// The start: does the Unity player's part. Starts the game server stand-in on a free loopback port
// (or takes the address in GAME_SERVER_URL), points the game's gateway at it, loads the first scene
// ("start", or the scene named on the command line) and runs frames on typed commands, one a line:
//   wait SECONDS          run frames for that much game time
//   click PATH            NGUI's tap on the object: OnPress(true), OnPress(false), OnClick (and OnMouseDown);
//                         an object whose collider is disabled takes no tap (click, press, drag)
//   press PATH [SECONDS]  OnPress(true), held for the seconds (a frame by default), OnPress(false)
//   drag PATH [DX DY]     OnPress(true), OnDragStart, OnDrag(delta, 100 0 by default), OnDragEnd, OnPress(false)
//   type PATH [TEXT]      the text of the uGUI input field at the path (its last word; none empties it)
//   key NAME              a key let go, such as escape
//   pause / resume        the player leaves the app / comes back to it (OnApplicationPause)
//   show [PATH]           the active objects under the path: labels' text, sprite names, what takes clicks
//   quit
// PATH is a '/'-separated path of object names from a root, or the end of one (a unique name will do);
// PATH#N takes the Nth of several objects at that path (list rows cloned under one name).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    static int Main(string[] args)
    {
        GameServerStandIn.GameServerHost server = null;
        string address = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (string.IsNullOrEmpty(address))
        {
            DateTime started = DateTime.UtcNow;   // the server beside the game keeps the game's time
            GameServerStandIn.GameServerHost.clock = () => started.AddSeconds(Time.realtimeSinceStartup);
            server = new GameServerStandIn.GameServerHost(seed: 1);
            address = server.start(0);
        }
        CMirotraApiManager.GATEWAY_SERVER_URL = address;

        Scenes.register();
        EngineLoop.load_first_scene(args.Length > 0 ? args[0] : "start");

        string line;
        while ((line = Console.ReadLine()) != null && run(line.Trim())) { }
        server?.stop();
        return 0;
    }

    // One typed command; false on quit.
    public static bool run(string line)
    {
        int cut = line.IndexOf(' ');
        string command = cut < 0 ? line : line.Substring(0, cut), rest = cut < 0 ? "" : line.Substring(cut + 1).Trim();
        GameObject go;
        float[] n;
        switch (command)
        {
            case "":
                break;
            case "quit":
                return false;
            case "wait":
                if ((n = numbers(ref rest, 1, true)) != null && n[0] >= 0f) EngineLoop.run_seconds(n[0]);
                else Console.WriteLine("wait: give the seconds to run, e.g. wait 2");
                break;
            case "type":
                int space = rest.LastIndexOf(' ');
                if ((go = find(space < 0 ? rest : rest.Substring(0, space))) == null) break;
                if (go.GetComponentsInChildren<UnityEngine.UI.InputField>().FirstOrDefault(f => f.gameObject == go) is UnityEngine.UI.InputField field)
                {
                    field.text = space < 0 ? "" : rest.Substring(space + 1);
                    EngineLoop.run_frames(1);
                }
                else Console.WriteLine("type: no input field at '" + go.name + "'");
                break;
            case "key":
                if (Enum.TryParse(rest, true, out KeyCode key) && key != KeyCode.None)
                {
                    Input.simulate_key_up(key);
                    EngineLoop.run_frames(1);
                }
                else Console.WriteLine("key: no key named '" + rest + "'");
                break;
            case "pause":
            case "resume":
                EngineLoop.application_pause(command == "pause");
                EngineLoop.run_frames(1);
                break;
            case "show":
                if (rest.Length == 0 ? !roots().Select(show).ToList().Contains(true) : (go = find(rest)) != null && !show(go))
                    Console.WriteLine("nothing to show");
                break;
            case "click":
                if ((go = target(rest)) == null) break;
                send(go, "OnPress", true);
                send(go, "OnMouseDown", null); // Unity's mouse on a collider (a drop box, the drone box)
                send(go, "OnPress", false);
                send(go, "OnClick", null);
                // A uGUI button (the developer test pages) hears the same tap through its onClick.
                // A listener that throws is logged and the run goes on, as Unity's event system does.
                foreach (var button in go.GetComponentsInChildren<UnityEngine.UI.Button>().Where(b => b.gameObject == go))
                    try { button.onClick.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                EngineLoop.run_frames(1);
                break;
            case "press":
                n = numbers(ref rest, 1, false) ?? new[] { EngineLoop.frame_step };
                if ((go = target(rest)) == null) break;
                send(go, "OnPress", true);
                EngineLoop.run_seconds(n[0]);
                send(go, "OnPress", false);
                EngineLoop.run_frames(1);
                break;
            case "drag":
                n = numbers(ref rest, 2, false) ?? new[] { 100f, 0f };
                if ((go = target(rest)) == null) break;
                send(go, "OnPress", true);
                send(go, "OnDragStart", null);
                send(go, "OnDrag", new Vector2(n[0], n[1]));
                send(go, "OnDragEnd", null);
                send(go, "OnPress", false);
                EngineLoop.run_frames(1);
                break;
            default:
                Console.WriteLine("unknown command '" + command + "' (wait, click, press, drag, type, key, pause, resume, show, quit)");
                break;
        }
        return true;
    }

    static void send(GameObject go, string message, object value) => go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);

    // The last count words of rest when they are numbers, taken off rest; all: rest must be just those.
    static float[] numbers(ref string rest, int count, bool all)
    {
        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (all ? words.Length != count : words.Length <= count) return null;
        var n = new float[count];
        for (int i = 0; i < count; i++)
            if (!float.TryParse(words[words.Length - count + i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i])) return null;
        rest = string.Join(" ", words.Take(words.Length - count));
        return n;
    }

    static IEnumerable<GameObject> roots()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
            foreach (GameObject go in SceneManager.GetSceneAt(i).GetRootGameObjects())
                if (go.activeSelf) yield return go;
    }

    static IEnumerable<(string path, GameObject go)> active_tree(GameObject go, string path)
    {
        yield return (path, go);
        foreach (Transform c in go.transform)
            if (c.gameObject.activeSelf)
                foreach (var e in active_tree(c.gameObject, path + "/" + c.name)) yield return e;
    }

    // The active object at the path from a root, or the one object whose path ends with it.
    static GameObject find(string path)
    {
        path = path.Trim('/');
        if (path.Length == 0)
        {
            Console.WriteLine("give the path or name of an object");
            return null;
        }
        int nth = 0, hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) path = path.Substring(0, hash);
        var all = roots().SelectMany(r => active_tree(r, r.name)).ToList();
        var found = all.Where(e => e.path == path).ToList();
        if (found.Count == 0) found = all.Where(e => e.path.EndsWith("/" + path)).ToList();
        if (nth > 0 && nth <= found.Count) return found[nth - 1].go;
        if (found.Count == 1) return found[0].go;
        Console.WriteLine(found.Count == 0 ? "no active object at '" + path + "'" : found.Count + " objects at '" + path + "': give more of the path");
        return null;
    }

    // The object that a tap at the path reaches: the active one there, unless its collider is
    // disabled, as NGUI then sends it nothing.
    public static GameObject target(string path)
    {
        GameObject go = find(path);
        if (go == null || go.GetComponentsInChildren<Collider>().All(c => c.gameObject != go || c.enabled)) return go;
        Console.WriteLine("'" + path + "' takes no tap: its collider is disabled");
        return null;
    }

    // Prints the object and those of its active children that have something to show, indented by depth.
    static bool show(GameObject top)
    {
        var text = new StringBuilder();
        show(top, 0, top.GetComponentsInChildren<Component>().ToLookup(c => c.gameObject), text);
        Console.Write(text);
        return text.Length > 0;
    }

    static void show(GameObject go, int depth, ILookup<GameObject, Component> parts, StringBuilder into)
    {
        var own = new StringBuilder();
        foreach (Component c in parts[go])
        {
            if (c is UILabel label && label.enabled && label.text.Length > 0) own.Append(" \"" + label.text.Replace("\n", "\\n") + "\"");
            if (c is UISprite sprite && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) own.Append(" [" + sprite.spriteName + "]");
            if (c is TMPro.TextMeshPro tmp && tmp.enabled && tmp.text.Length > 0) own.Append(" \"" + tmp.text.Replace("\n", "\\n") + "\"");
            if (c is UnityEngine.UI.Text text && text.text.Length > 0) own.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
            if (c is UnityEngine.UI.InputField input) own.Append(" <" + input.text.Replace("\n", "\\n") + ">");
        }
        if (parts[go].Any(c => c is UnityEngine.UI.Button || c is MonoBehaviour mb && has_message(mb.GetType()))) own.Append(" (click)");
        var children = new StringBuilder();
        foreach (Transform c in go.transform)
            if (c.gameObject.activeSelf) show(c.gameObject, depth + 1, parts, children);
        if (own.Length > 0 || children.Length > 0) into.Append(new string(' ', depth * 2) + go.name + own + "\n").Append(children);
    }

    // A script that hears NGUI's taps: it has an OnClick or OnPress method (UIButton, UIButtonMessage,
    // UIEventTrigger and UIEventListener have them too).
    static bool has_message(Type t)
    {
        for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            if (t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Any(m => m.Name == "OnClick" || m.Name == "OnPress")) return true;
        return false;
    }
}

// On the loading bar: prints the progress each time it passes a tenth, as the bar would show it.
public class ProgressLog : MonoBehaviour
{
    int shown = -1;

    void Update()
    {
        int tenth = (int)(GetComponent<UISlider>().value * 10f + 1e-3f);
        if (tenth == shown) return;
        shown = tenth;
        Console.WriteLine("[loading] " + tenth * 10 + "%");
    }
}
