using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

// A fresh world for a test: the engine emptied, saved prefs wiped, and a game server stand-in on a
// free loopback port that the game's gateway setting points at.
static class World
{
    static GameServerStandIn.GameServerHost server;

    public static void fresh()
    {
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Path.GetTempPath(), "game_tests_" + Environment.ProcessId));
        EngineLoop.reset();
        new_launch();
        PlayerPrefs.DeleteAll();
        server?.stop();
        clock_from(new DateTime(2026, 1, 1, 9, 0, 0, DateTimeKind.Local).ToUniversalTime());      // outside the daily events' hours
        server = new GameServerStandIn.GameServerHost(seed: 1);
        CMirotraApiManager.GATEWAY_SERVER_URL = server.start(0);
    }

    // Boots the game from the start's first scene, as the start does, until the battle runs.
    public static CGameManager boot()
    {
        fresh();
        Scenes.register();
        EngineLoop.load_first_scene("start");
        return run_to_battle();
    }

    public static CGameManager run_to_battle()
    {
        CGameManager game = null;
        run_until(() => (game = UnityEngine.Object.FindObjectOfType<CGameManager>()) != null && game.state == GameState.IDLE, 30);
        return game;
    }

    // Logs in as a new guest through the game's API manager and returns the server's user.
    public static GameServer.Models.userdata.User login()
    {
        GameServer.Models.userdata.User user = null;
        CMirotraApiManager.Instance.add_login_callback(u => user = u);
        new GameObject("login").AddComponent<CServerInfoManager>().get_serverinfo(CMirotraApiManager.Instance.login_guest);
        run_until(() => user != null);
        return user;
    }

    // What the game writes to the console (Debug.Log and the stand-ins' logs) while the action runs.
    public static string logged(Action action)
    {
        TextWriter was = Console.Out;
        var into = new StringWriter();
        Console.SetOut(into);
        try { action(); }
        finally { Console.SetOut(was); }
        return into.ToString();
    }

    // The start's click and press, through its own lookup: the test fails when nothing at the path
    // takes the tap.
    public static void click(string path)
    {
        Xunit.Assert.True(Program.target(path) != null, "nothing to click at '" + path + "'");
        Program.run("click " + path);
    }

    public static void press(string path, float seconds)
    {
        Xunit.Assert.True(Program.target(path) != null, "nothing to press at '" + path + "'");
        Program.run(FormattableString.Invariant($"press {path} {seconds}"));
    }

    public static void run_until(Func<bool> done, float seconds = 10)
    {
        for (int i = 0; i < seconds * 30 && !done(); i++) EngineLoop.run_frames(1);
        Xunit.Assert.True(done(), "timed out");
    }

    // The server's clock moves with the engine's time from the moment given.
    static void clock_from(DateTime at) => GameServerStandIn.GameServerHost.clock = () => at.AddSeconds(Time.realtimeSinceStartup);

    // The server stand-in of this world, for a test that reads or sets the server's side, and its
    // copy of the signed-in guest.
    public static GameServerStandIn.GameServerHost game_server => server;
    public static GameServerStandIn.ServerUser server_user() => server.find_by_guest_id(CMirotraApiManager.Instance.load_guest_id());

    // A second run of the start, the seconds given after the first (the app closed meanwhile): the
    // engine emptied, the saved prefs (the same data folder) and the server kept, its clock gone on.
    public static void restart(double away = 0)
    {
        string gateway = CMirotraApiManager.GATEWAY_SERVER_URL;
        DateTime at = GameServerStandIn.GameServerHost.clock().AddSeconds(away);
        EngineLoop.reset();
        clock_from(at);
        new_launch();
        CMirotraApiManager.GATEWAY_SERVER_URL = gateway;
        EngineLoop.load_first_scene("start");
    }

    // A new launch of the app: the game's static fields (events, caches, singletons) as they were
    // before its first run, so no test sees what an earlier one left there.
    static List<(FieldInfo field, object value)> statics;
    static void new_launch()
    {
        if (statics == null)
        {
            statics = new List<(FieldInfo, object)>();
            foreach (Type t in typeof(CGameManager).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, f.GetValue(null)));
            }
        }
        foreach (var (f, v) in statics)
        {
            if (v is IDictionary d) d.Clear();
            else if (v is IList l && !(v is Array)) l.Clear();
            f.SetValue(null, v != null && !(v is Delegate) && !(v is string) && !(v is IEnumerable) && !f.FieldType.IsValueType && f.FieldType.GetConstructor(Type.EmptyTypes) != null
                ? Activator.CreateInstance(f.FieldType) : v);
        }
    }
}
