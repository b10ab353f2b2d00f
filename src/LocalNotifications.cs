/*
 * Static wrapper that schedules and cancels local notifications through `LocalNotification`.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Advertisements;

public class LocalNotifications
{
    public LocalNotifications()
    {
    }

    public static void initialize()
    {
    }

    public static void set_notifications(int id, string title, string message, int time)
    {
        LocalNotification.SendNotification(id, time, title, message);
    }

    public static void set_notifications(int id, string title, string message, System.DateTime time)
    {
        // Only the hour and minute of `time` are passed on; its date part is ignored.
        LocalNotification.SetEveryHourMinNotification(id, time.Hour, time.Minute, title, message, UnityEngine.Color.white, true, true, true, "notifi_icon_big");
    }

    public static void cancel_notifications(int id)
    {
    }

    public static void cancel_all_notifications()
    {
        // Cancels only notifications whose id equals a `NotificationType` value.
        foreach (NotificationType type in Enum.GetValues(typeof(NotificationType)))
        {
            LocalNotification.CancelNotification((int)type);
        }
    }

}
