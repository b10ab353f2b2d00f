using System.Collections.Generic;

/// <summary>
/// One Facebook user as the Graph API lists it: id, name and picture.data.url.
/// </summary>
[System.Serializable]
public class FacebookUser
{
    [System.Serializable]
    public class Picture
    {
        public PictureData data;
    }

    [System.Serializable]
    public class PictureData
    {
        public string url;
    }

    public string id;
    public string name;
    public Picture picture;
}

/// <summary>
/// One page of a Graph API user list ({"data": [...]}).
/// </summary>
[System.Serializable]
public class FacebookUserPage
{
    public List<FacebookUser> data = new List<FacebookUser>();
}

/// <summary>
/// The lists the Facebook managers load: friends who play (FacebookFriendManager) and friends who
/// can be invited (FacebookInviteManager).
/// </summary>
[System.Serializable]
public class FacebookUserList
{
    public FacebookUserPage friends = new FacebookUserPage();
    public FacebookUserPage invitable_friends = new FacebookUserPage();

    /// <summary>
    /// A failed or unreadable answer gives an empty page.
    /// </summary>
    public static FacebookUserPage read_page(Facebook.Unity.IGraphResult result)
    {
        FacebookUserPage page = null;
        if (string.IsNullOrEmpty(result.Error) && string.IsNullOrEmpty(result.RawResult) == false)
        {
            page = JsonFx.Json.JsonReader.Deserialize<FacebookUserPage>(result.RawResult);
        }
        if (page == null)
        {
            page = new FacebookUserPage();
        }
        if (page.data == null)
        {
            page.data = new List<FacebookUser>();
        }
        return page;
    }
}
