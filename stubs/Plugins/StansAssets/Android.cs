// Stand-in for Stan's Assets' Android Native parts (PermissionsManager, AN_*, AndroidMessage,
// AndroidDialogResult, AndroidNativeUtility): permissions are granted, a native dialog completes with
// its first button, and no other app is installed here. Answers come on the next frame.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public enum AN_Permission { GET_ACCOUNTS }
public enum AN_PermissionState { PERMISSION_GRANTED, PERMISSION_DENIED }
public enum AndroidDialogResult { YES, NO, NEUTRAL, CLOSED }

public class AN_GrantPermissionsResult : Result
{
    public Dictionary<AN_Permission, AN_PermissionState> RequestedPermissionsState { get; private set; }

    public AN_GrantPermissionsResult(Dictionary<AN_Permission, AN_PermissionState> states) { RequestedPermissionsState = states; }
}

public class PermissionsManager : Singleton<PermissionsManager>
{
    public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted;

    /// <summary>
    /// Any permission counts as granted here; Android reports its real state.
    /// </summary>
    public static bool IsPermissionGranted(AN_Permission permission) => true;
    public static bool ShouldShowRequestPermission(AN_Permission permission) => false;

    public void RequestPermissions(params AN_Permission[] permissions)
    {
        var states = new Dictionary<AN_Permission, AN_PermissionState>();
        foreach (AN_Permission p in permissions) states[p] = AN_PermissionState.PERMISSION_GRANTED;
        PluginRunner.Later(() => ActionPermissionsRequestCompleted?.Invoke(new AN_GrantPermissionsResult(states)));
    }
}

public class AndroidMessage
{
    public event Action<AndroidDialogResult> ActionComplete;

    /// <summary>
    /// Nothing is shown: the message completes with YES next frame instead of waiting for the user.
    /// </summary>
    public static AndroidMessage Create(string title, string message, string ok)
    {
        Debug.Log("AndroidMessage: " + title + " / " + message + " [" + ok + "]");
        AndroidMessage popup = new AndroidMessage();
        PluginRunner.Later(() => popup.ActionComplete?.Invoke(AndroidDialogResult.YES));
        return popup;
    }
}

public class AN_PackageCheckResult : Result
{
    public string packageName { get; private set; }

    public AN_PackageCheckResult(string packageName, Error error) : base(error) { this.packageName = packageName; }
}

public class AndroidNativeUtility : Singleton<AndroidNativeUtility>
{
    public static event Action<AN_PackageCheckResult> OnPackageCheckResult;

    /// <summary>
    /// Every package is reported as not installed, whatever the device has.
    /// </summary>
    public void CheckIsPackageInstalled(string packageName)
    {
        var result = new AN_PackageCheckResult(packageName, new Error(1, "package not installed"));
        PluginRunner.Later(() => OnPackageCheckResult?.Invoke(result));
    }
}
