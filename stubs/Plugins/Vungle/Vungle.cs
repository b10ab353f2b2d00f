// Stand-in for the Vungle ad SDK: an ad is available once initialised, and playing one reports a
// finished (completed) view on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum VungleAdOrientation { AutoRotate, Landscape__Device_Specific }

public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    static bool initialised;

    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string androidAppId, string iosAppId, string windowsAppId)
    {
        initialised = true;
        Debug.Log("Vungle: initialised");
    }

    public static bool isAdvertAvailable() => initialised;

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        Debug.Log("Vungle: playing an ad");
        PluginRunner.Later(() => onAdFinishedEvent?.Invoke(new AdFinishedEventArgs { IsCompletedView = true }));
    }

    public static void onPause() { }
    public static void onResume() { }
}
