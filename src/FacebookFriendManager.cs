using System;
using Facebook.Unity;

/// <summary>
/// Loads the player's Facebook friends who also play, for the friends ranking.
/// </summary>
public class FacebookFriendManager : CSingletonMonobehaviour<FacebookFriendManager>
{
    //========== [멤버 변수 선언부]
    public FacebookUserList userlist { get; private set; }
    //==========



    //========== [함수 선언부]
    /// <summary>
    /// userlist.friends holds the answer (empty when it failed) by the time callback runs.
    /// </summary>
    public void load(Action callback)
    {
        FB.API("/me/friends?fields=id,name,picture", HttpMethod.GET, (IGraphResult result) =>
        {
            userlist = new FacebookUserList();
            userlist.friends = FacebookUserList.read_page(result);

            callback();
        });
    }
    //==========
}
