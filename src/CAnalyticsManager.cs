/*
 * Sends gameplay analytics events through the CUnityServiceManager analytics service.
 * CAnalyticsManager's static methods send per-occurrence events directly. AnalyticsFirsttime
 * tracks which one-time events have already gone out and writes its flags as JSON to PlayerPrefs
 * after each send. initialize restores those flags, so it must run before any first-time event.
 * The v2 methods use their own method name as the event name and their parameter name as the field
 * key.
 */
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Event names sent to analytics. nameof makes each name equal its field name, except
/// first_loading_time, whose string has no underscore between loading and time.
/// </summary>
public sealed class AnalyticsDefine
{
    public static readonly string first_enter = nameof(first_enter);
    public static readonly string first_clear = nameof(first_clear);
    public static readonly string first_watch_ad = nameof(first_watch_ad);
    public static readonly string first_loading_time = "first_loadingtime";

    public static readonly string every_login = nameof(every_login);
    public static readonly string every_clear = nameof(every_clear);
    public static readonly string every_watch_ad = nameof(every_watch_ad);
    public static readonly string every_no_ad = nameof(every_no_ad);
    public static readonly string every_shop_enter = nameof(every_shop_enter);
    public static readonly string every_shop_buy = nameof(every_shop_buy);
    public static readonly string every_shop_completed = nameof(every_shop_completed);
    public static readonly string every_expedition_join = nameof(every_expedition_join);
    public static readonly string every_expedition_exit = nameof(every_expedition_exit);
}

/// <summary>
/// Per-install flags, one per first-time event, stored as public fields by JsonWriter. A renamed
/// field reads back as false, and its event would be sent again.
/// </summary>
public class AnalyticsFirsttime
{
    public bool first_loading_time = false;
    public bool first_enter = false;
    public bool first_clear = false;
    public bool first_watch_ad = false;

    public void watch_ad()
    {
        // A first-time method sends only while its flag is false. It then sets the flag and saves,
        // so later calls return early, including after a restart once initialize has reloaded the
        // flags.
        if (first_watch_ad == true)
        {
            return;
        }
        else
        {
            CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(AnalyticsDefine.first_watch_ad);
            first_watch_ad = true;
            save_data();
        }
    }

    public void stage_clear()
    {
        if (first_clear == true)
        {
            return;
        }
        else
        {
            CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(AnalyticsDefine.first_clear);
            first_clear = true;
            save_data();
        }
    }

    public void stage_enter()
    {
        if (first_enter == true)
        {
            return;
        }
        else
        {
            CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(AnalyticsDefine.first_enter);
            first_enter = true;
            save_data();
        }
    }

    public void loading_completed(int loading_time)
    {
        if (first_loading_time == true)
        {
            return;
        }
        else
        {
            // Unlike the other first-time events, this one carries a payload: the loading time
            // under the "time" key.
            CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(AnalyticsDefine.first_loading_time,
                    new Dictionary<string, object>()
                    {
                        { "time", loading_time },
                    });
            first_loading_time = true;
            save_data();
        }
    }

    private void save_data()
    {
        // The whole object is rewritten on each save, so all four flags live together under the
        // single key_analytics entry.
        string json = JsonWriter.Serialize(this);
        PlayerPrefs.SetString(CAnalyticsManager.key_analytics, json);
        // Saving at once keeps a flag that was just set even if the app stops before quitting
        // normally.
        PlayerPrefs.Save();
    }
}

public static class CAnalyticsManager
{
    public static readonly string key_analytics = "analytics";

    /// <summary>
    /// Starts with all flags false. Any first-time event fired before initialize is judged by these
    /// defaults.
    /// </summary>
    private static AnalyticsFirsttime first_time = new AnalyticsFirsttime();

    public static void initialize()
    {
        if (PlayerPrefs.HasKey(key_analytics))
        {
            string json = PlayerPrefs.GetString(key_analytics);
            // A stored JSON string replaces the defaults as a whole; with no key, the fresh
            // all-false instance stays.
            first_time = JsonReader.Deserialize<AnalyticsFirsttime>(json);
        }
    }

    public static void game_login()
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(AnalyticsDefine.every_login);
    }

    public static void loading_completed(int loading_time)
    {
        first_time.loading_completed(loading_time);
    }

    public static void no_ad()
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(AnalyticsDefine.every_no_ad);
    }

    /// <summary>
    /// Every clear sends every_clear with the day number, and the first clear also sends the
    /// one-time first_clear.
    /// </summary>
    public static void stage_clear(int day)
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(AnalyticsDefine.every_clear,
            new Dictionary<string, object>()
            {
                { "day", day },
            });
        first_time.stage_clear();
    }

    /// <summary>
    /// Expedition join and exit send bare events with no payload and no first-time tracking.
    /// </summary>
    public static void expedition_join()
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(AnalyticsDefine.every_expedition_join);
    }

    public static void expedition_exit()
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(AnalyticsDefine.every_expedition_exit);
    }

    public static void v2_preset_num(string preset_num)
    {
        // nameof turns the method name into the event name and the parameter name into the key,
        // giving event v2_preset_num with key preset_num; renaming either changes what is
        // reported.
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(nameof(v2_preset_num),
            new Dictionary<string, object>()
            {
                {nameof(preset_num), preset_num},
            });
    }

    public static void v2_use_active_skill(int skill_idx)
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(nameof(v2_use_active_skill),
            new Dictionary<string, object>()
            {
                {nameof(skill_idx), skill_idx},
            });
    }

    public static void v2_use_diamond(string type)
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(nameof(v2_use_diamond),
            new Dictionary<string, object>()
            {
                {nameof(type), type},
            });
    }

    public static void v2_use_diamond_shop(int product_id)
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(nameof(v2_use_diamond_shop),
            new Dictionary<string, object>()
            {
                {nameof(product_id), product_id },
            });
    }

    public static void v2_use_diamond_dress_shop(int product_id)
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(nameof(v2_use_diamond_dress_shop),
            new Dictionary<string, object>()
            {
                {nameof(product_id), product_id},
            });
    }

    public static void v2_use_diamond_add_inventory(int to_value)
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(nameof(v2_use_diamond_add_inventory),
            new Dictionary<string, object>()
            {
                {nameof(to_value), to_value},
            });
    }

    public static void v2_use_diamond_add_repairman(int to_value)
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(nameof(v2_use_diamond_add_repairman),
            new Dictionary<string, object>()
            {
                {nameof(to_value), to_value},
            });
    }

    public static void v2_use_diamond_laboratory(int product_id)
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(nameof(v2_use_diamond_laboratory),
            new Dictionary<string, object>()
            {
                {nameof(product_id), product_id},
            });
    }

    public static void v2_use_diamond_item_repair(int amount)
    {
        // The amount is bucketed before sending: 25 becomes "20~29", 75 becomes "50~99" and 150
        // becomes "100~". Amounts below 1 match no branch and keep amount_key's initial value.
        string amount_key = string.Empty;
        if (1 <= amount && amount <= 9)
        {
            amount_key = "1~9";
        }
        else if (10 <= amount && amount <= 19)
        {
            amount_key = "10~19";
        }
        else if (20 <= amount && amount <= 29)
        {
            amount_key = "20~29";
        }
        else if (30 <= amount && amount <= 39)
        {
            amount_key = "30~39";
        }
        else if (40 <= amount && amount <= 49)
        {
            amount_key = "40~49";
        }
        else if (50 <= amount && amount <= 99)
        {
            // This bucket spans 50 to 99, wider than the ten-wide buckets below it.
            amount_key = "50~99";
        }
        else if (100 <= amount)
        {
            amount_key = "100~";
        }

        // The bucket label, not the raw amount, goes under the amount key.
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(nameof(v2_use_diamond_item_repair),
            new Dictionary<string, object>()
            {
                {nameof(amount), amount_key},
            });
    }

    public static void v2_use_skillpoint(string type)
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(nameof(v2_use_skillpoint),
            new Dictionary<string, object>()
            {
                {nameof(type), type},
            });
    }

    public static void v2_video_ads(string type)
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(nameof(v2_video_ads),
            new Dictionary<string, object>()
            {
                {nameof(type), type},
            });
    }

    public static void v2_equip_info(string type)
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(nameof(v2_equip_info),
            new Dictionary<string, object>()
            {
                {nameof(type), type},
            });
    }

    /// <summary>
    /// The laboratory id is sent as given, without bucketing.
    /// </summary>
    public static void v2_laboratory_upgrade(int lab_id)
    {
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(nameof(v2_laboratory_upgrade),
            new Dictionary<string, object>()
            {
                {nameof(lab_id), lab_id},
            });
    }
}
