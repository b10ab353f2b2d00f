// Stand-in support shared by the plug-in stand-ins: the hidden object whose Update drives DOTween's
// tweens and delivers the plug-ins' asynchronous answers (sign-in, ads, dialogs) on the next frame,
// and the local player that the sign-in stand-ins report.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginRunner : MonoBehaviour
{
    static PluginRunner instance;
    static List<Action> pending = new List<Action>();

    // Made on first use; made again only when the engine has been reset, so what was waiting in the
    // old world is dropped.
    internal static void Ensure()
    {
        if (instance != null) return;
        if (!ReferenceEquals(instance, null))
        {
            pending.Clear();
            DG.Tweening.DOTween.Clear();
        }
        GameObject go = new GameObject("[Plugins]");
        UnityEngine.Object.DontDestroyOnLoad(go);
        instance = go.AddComponent<PluginRunner>();
    }

    // Runs the action on the next frame, as a device service answers later than the call.
    internal static void Later(Action action)
    {
        Ensure();
        pending.Add(action);
    }

    void Update()
    {
        if (pending.Count > 0)
        {
            List<Action> now = pending;
            pending = new List<Action>();
            foreach (Action action in now)
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
        DG.Tweening.DOTween.Tick(Time.deltaTime);
    }
}

// The player that sign-in (Google Play, Game Center, Facebook) reports: settings LOCAL_PLAYER_ID and
// LOCAL_PLAYER_NAME, with defaults, and the player's Facebook friends, LOCAL_PLAYER_FRIENDS
// ("id:name,id:name"), none by default.
internal static class LocalPlayer
{
    internal static string id => Setting("LOCAL_PLAYER_ID", "local-player");
    internal static string name => Setting("LOCAL_PLAYER_NAME", "Player");
    internal static string friends => Setting("LOCAL_PLAYER_FRIENDS", "");

    static string Setting(string key, string fallback)
    {
        string value = Environment.GetEnvironmentVariable(key);
        return string.IsNullOrEmpty(value) ? fallback : value;
    }
}
