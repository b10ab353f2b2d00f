using UnityEngine;
using SA.Common.Models;
using SA.Common.Pattern;
using System.Collections.Generic;

public delegate void OnAppInstalledResult(bool is_installed);
/// <summary>
/// Front for platform services: ad network setup, Google Play sign-in, leaderboards, package
/// checks, the store link and analytics.
/// </summary>
public class CGameCenterPluginManager : CSingletonMonobehaviour<CGameCenterPluginManager>
{
    private OnAppInstalledResult callback_app_installed;
    private string leaderboard_id;

    // check sign in
    public bool is_signed_in()
    {
        return Singleton<GooglePlayConnection>.Instance.IsConnected;
    }

    // initialize plugin
    public void initialize()
    {
        // The ad networks are set up first, whether or not the sign-in that follows succeeds.
        CSingletonMonobehaviour<CAdColonyManager>.Instance.initialize();
        CSingletonMonobehaviour<CVungleManager>.Instance.initialize();
        if (!is_signed_in())
        {
            Singleton<GooglePlayConnection>.Instance.Connect();
        }
    }
    public void logout()
    {
        Singleton<GooglePlayConnection>.Instance.Disconnect();
    }

    // show leaderborad
    public void show_leaderboard()
    {
        if (CSingletonMonobehaviour<CLeaderboardManager>.Instance.is_signed_in())
        {
            CSingletonMonobehaviour<CLeaderboardManager>.Instance.show();
        }
        else
        {
            // The handler is added before sign_in so a connection reported during sign-in still
            // reaches it. It is removed first, so calls made while signed out subscribe it once.
            leaderboard_id = null;
            GooglePlayConnection.ActionPlayerConnected -= on_android_connected_for_leaderboard;
            GooglePlayConnection.ActionPlayerConnected += on_android_connected_for_leaderboard;
            CSingletonMonobehaviour<CLeaderboardManager>.Instance.sign_in();
        }
    }

    // show leaderborad (id)
    public void show_leaderboard(string id)
    {
        if (CSingletonMonobehaviour<CLeaderboardManager>.Instance.is_signed_in())
        {
            CSingletonMonobehaviour<CLeaderboardManager>.Instance.show(id);
        }
        else
        {
            // Once connected, the handler shows the board for this id.
            leaderboard_id = id;
            GooglePlayConnection.ActionPlayerConnected -= on_android_connected_for_leaderboard;
            GooglePlayConnection.ActionPlayerConnected += on_android_connected_for_leaderboard;
            CSingletonMonobehaviour<CLeaderboardManager>.Instance.sign_in();
        }
    }
        
    // GooglePlayConnection.ActionPlayerConnected + show Leaderboards (android)
    private void on_android_connected_for_leaderboard()
    {
        // Removes itself first, so one connection opens the leaderboard once, the board asked for
        // by id if one was.
        GooglePlayConnection.ActionPlayerConnected -= on_android_connected_for_leaderboard;
        if (leaderboard_id == null)
            CSingletonMonobehaviour<CLeaderboardManager>.Instance.show();
        else
            CSingletonMonobehaviour<CLeaderboardManager>.Instance.show(leaderboard_id);
    }

    // GameCenterManager.OnAuthFinished + show Leaderboards (ios)
    private void on_ios_connected_for_leaderboard(Result obj)
    {
        // Unsubscribes before checking the result, so a failed sign-in also stops further calls.
        GameCenterManager.OnAuthFinished -= on_ios_connected_for_leaderboard;
        if (obj.IsSucceeded)
        {
            CSingletonMonobehaviour<CLeaderboardManager>.Instance.show();
        }
        else
        {
            Debug.LogFormat("on_ios_connected result(leaderboard) : {0}, {1}", obj.Error.Code, obj.Error.Message);
        }
    }

    // check if app is installed (android only feature)
    public void check_app_installed(string app_string, OnAppInstalledResult callback)
    {
        // Only one callback is kept. A second check made before the first result arrives replaces
        // it.
        callback_app_installed = callback;
        // Subscribes before the request so the result cannot arrive unheard.
        AndroidNativeUtility.OnPackageCheckResult += on_android_package_check_result;
        Singleton<AndroidNativeUtility>.Instance.CheckIsPackageInstalled(app_string);
    }

    // android package check result
    void on_android_package_check_result(AN_PackageCheckResult res)
    {
        bool installed = false;

        // Any unsuccessful result is reported as not installed, including a check that itself
        // failed.
        if (res.IsSucceeded)
        {
            installed = true;
            Debug.Log(res.packageName + " is installed on this device");
        }
        else
        {
            Debug.Log(res.packageName + " is not installed on this device");
			installed = false;
        }
        // The handler is removed before the callback runs, so it is gone even if the callback
        // throws.
        AndroidNativeUtility.OnPackageCheckResult -= on_android_package_check_result;
        callback_app_installed(installed);
    }

    // redirect to store market
    public static void goto_market()
    {
        string package_name = "com.ixdara.lastzombies";
        Application.OpenURL(string.Format("market://details?id={0}", package_name));
    }

    // send analytics data
    public void send_analytics_event(string key, Dictionary<string, object> data)
    {
        // Forwards to the Unity Analytics wrapper held by the service manager.
        CSingletonMonobehaviour<CUnityServiceManager>.Instance.analytics.send_event(key, data);
    }
}
