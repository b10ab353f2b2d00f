using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Facebook sign-in. initialize starts the SDK and calls callback_initialized when it is ready;
/// login signs in and links the Facebook account to the game account on the server.
/// </summary>
public class FacebookLoginManager : CSingletonMonobehaviour<FacebookLoginManager>
{
    //========== [멤버 변수 선언부]
    public Action callback_initialized;

    private static readonly List<string> READ_PERMISSIONS = new List<string>() { "public_profile", "email", "user_friends" };
    //==========



    //========== [초기화]
    /// <summary>
    /// An SDK that is already up answers at once.
    /// </summary>
    public void initialize()
    {
        if (FB.IsInitialized)
        {
            on_initialized();
        }
        else
        {
            FB.Init(on_initialized);
        }
    }

    private void on_initialized()
    {
        FB.ActivateApp();

        if (callback_initialized != null)
        {
            callback_initialized();
        }
    }
    //==========



    //========== [로그인]
    public bool is_loggedin()
    {
        return FB.IsLoggedIn;
    }

    /// <summary>
    /// Empty when not logged in.
    /// </summary>
    public string get_access_token()
    {
        if (AccessToken.CurrentAccessToken == null)
        {
            return string.Empty;
        }
        return AccessToken.CurrentAccessToken.TokenString;
    }

    /// <summary>
    /// callback receives the access token once the server has linked the account, or an empty
    /// string when the sign-in failed or was cancelled.
    /// </summary>
    public void login(Action<string> callback)
    {
        FB.LogInWithReadPermissions(READ_PERMISSIONS, (ILoginResult result) =>
        {
            if (string.IsNullOrEmpty(result.Error) == false || result.Cancelled || FB.IsLoggedIn == false)
            {
                Debug.Log("[facebook] login failed : " + result.Error);
                callback(string.Empty);
                return;
            }

            string access_token = get_access_token();
            CMirotraApiSender.link_sns_account(access_token, (response) =>
            {
                callback(access_token);
            });
        });
    }
    //==========
}
