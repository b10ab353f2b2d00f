using System;
using System.IO;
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
        PlayerPrefs.DeleteAll();
        server?.stop();
        server = new GameServerStandIn.GameServerHost(seed: 1);
        CMirotraApiManager.GATEWAY_SERVER_URL = server.start(0);
    }

    // Boots the game from the start's first scene, as the start does, until the battle runs.
    public static CGameManager boot()
    {
        fresh();
        Scenes.register();
        EngineLoop.load_first_scene("start");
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

    public static void run_until(Func<bool> done, float seconds = 10)
    {
        for (int i = 0; i < seconds * 30 && !done(); i++) EngineLoop.run_frames(1);
        Xunit.Assert.True(done(), "timed out");
    }

    // The server stand-in of this world, for a test that reads or sets the server's side.
    public static GameServerStandIn.GameServerHost game_server => server;

    // A second run of the start: the engine emptied, the saved prefs (the same data folder) and the
    // server kept.
    public static void restart()
    {
        EngineLoop.reset();
        EngineLoop.load_first_scene("start");
    }
}
