// Stand-in for the LocalNotification plug-in: a device service, so it keeps what is scheduled (id to
// description, for the start and tests to read) and logs it.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public static readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

    public static void SendNotification(int id, long delaySeconds, string title, string message)
    {
        Keep(id, string.Format("in {0} s: {1} / {2}", delaySeconds, title, message));
    }

    public static void SetEveryHourMinNotification(int id, int hour, int minute, string title, string message,
        Color bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
    {
        Keep(id, string.Format("every day at {0:00}:{1:00}: {2} / {3}", hour, minute, title, message));
    }

    public static void CancelNotification(int id)
    {
        if (scheduled.Remove(id)) Debug.Log("LocalNotification: cancelled " + id);
    }

    static void Keep(int id, string what)
    {
        scheduled[id] = what;
        Debug.Log("LocalNotification: " + id + " " + what);
    }
}
