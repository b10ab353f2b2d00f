using System;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Loads the friends who can be invited and sends them an invitation as an app request.
/// </summary>
public class FacebookInviteManager : CSingletonMonobehaviour<FacebookInviteManager>
{
    //========== [멤버 변수 선언부]
    public FacebookUserList userlist { get; private set; }
    //==========



    //========== [함수 선언부]
    /// <summary>
    /// userlist.invitable_friends holds the answer (empty when it failed) by the time callback runs.
    /// </summary>
    public void load(Action callback)
    {
        FB.API("/me/invitable_friends?fields=id,name,picture", HttpMethod.GET, (IGraphResult result) =>
        {
            userlist = new FacebookUserList();
            userlist.invitable_friends = FacebookUserList.read_page(result);

            callback();
        });
    }

    /// <summary>
    /// The invitation names the inviting player. callback gets the SDK's raw answer (with the
    /// invitees in its "to" field) when the request was sent, and is not called when it failed or
    /// was cancelled.
    /// </summary>
    public void invite(string nickname, string[] to, Action<string> callback)
    {
        string message = string.Format(Localization.Get("facebook_invite/message"), nickname);
        string title = Localization.Get("facebook_invite/title");

        FB.AppRequest(message, to, null, null, null, string.Empty, title, (IAppRequestResult result) =>
        {
            if (string.IsNullOrEmpty(result.Error) == false || result.Cancelled)
            {
                Debug.Log("[facebook] invite failed : " + result.Error);
                return;
            }

            callback(result.RawResult);
        });
    }
    //==========
}
