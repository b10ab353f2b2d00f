// Stand-in for the Facebook SDK (Facebook.Unity): sign-in only, so it initialises on the next frame,
// logs in the local user (settings LOCAL_PLAYER_ID, LOCAL_PLAYER_NAME) with a token that is the
// user's id (the game server stand-in reads the token as the id), and its graph answers list the
// friends the setting LOCAL_PLAYER_FRIENDS names ("id:name,id:name"; none when unset). App requests
// answer with the ids they were sent to.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { string RequestID { get; } IEnumerable<string> To { get; } }

    internal class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary =>
            JsonConvert.DeserializeObject<Dictionary<string, object>>(RawResult ?? "{}");
        public AccessToken AccessToken { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        internal AccessToken(string token, string userId, IEnumerable<string> permissions)
        {
            TokenString = token;
            UserId = userId;
            ExpirationTime = DateTime.UtcNow.AddDays(60);
            Permissions = permissions;
        }
    }

    public static class FB
    {
        static int last_request;

        // The setting's friends, each listed as a friend and as an invitable friend, with no picture.
        static object[] friends()
        {
            var list = new List<object>();
            foreach (string entry in LocalPlayer.friends.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] part = entry.Split(':', 2);
                list.Add(new { id = part[0].Trim(), name = part[part.Length - 1].Trim(), picture = new { data = new { url = "" } } });
            }
            return list.ToArray();
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            PluginRunner.Later(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        /// <summary>
        /// An empty body here; the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Logs in with no dialog, never fails or is cancelled, and does not check
            // IsInitialized, whereas the SDK needs FB.Init to have finished.
            PluginRunner.Later(() =>
            {
                var token = new AccessToken(LocalPlayer.id, LocalPlayer.id, permissions ?? new string[0]);
                AccessToken.CurrentAccessToken = token;
                Debug.Log("FB: logged in as " + LocalPlayer.name);
                callback?.Invoke(new Result
                {
                    AccessToken = token,
                    RawResult = JsonConvert.SerializeObject(new { access_token = token.TokenString, user_id = token.UserId }),
                });
            });
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        // "me" answers the local user; every list (friends, invitable friends) is the setting's friends.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // The method and formData are ignored, so a POST or DELETE gets the same answer as a
            // GET.
            string path = query.Split('?')[0].Trim('/');
            object answer = path == "me"
                ? new { id = LocalPlayer.id, name = LocalPlayer.name }
                : (object)new { data = friends() };
            PluginRunner.Later(() => callback?.Invoke(new Result { RawResult = JsonConvert.SerializeObject(answer) }));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            // No dialog is shown: every id in to counts as reached, and the other arguments are
            // ignored.
            var ids = new List<string>(to ?? new string[0]);
            string request = (++last_request).ToString();
            Debug.Log("FB: app request " + request + " to " + string.Join(",", ids));
            PluginRunner.Later(() => callback?.Invoke(new Result
            {
                RequestID = request,
                To = ids,
                RawResult = JsonConvert.SerializeObject(new { request, to = string.Join(",", ids) }),
            }));
        }
    }
}
