// Stand-in for the AdColony ad SDK: a rewarded video is ready once configured, and showing one
// reports a finished view on the next frame.
using System;
using UnityEngine;

public static class AdColony
{
    static bool configured;

    public static void configure(string app_id, string zone_id)
    {
        configured = true;
        Debug.Log("AdColony: configured");
    }

    public static bool is_video_ready() => configured;

    // on_finished hears whether the video was watched to its end.
    public static void show_video(Action<bool> on_finished)
    {
        Debug.Log("AdColony: playing a video");
        PluginRunner.Later(() => on_finished(true));
    }
}
