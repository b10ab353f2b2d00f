/*
 * Sends the client's API calls one at a time and runs the store and guest login flows that obtain
 * the session token. Callers pass CApiRequest objects to send, which puts each in an urgent or a
 * normal queue. A coroutine started in Start drains the queues through WWW, building the URL from
 * the request's server type and adding the token header once a token is held. Response text goes
 * to the request's own callback, and failures go through on_error: it turns the body into an
 * ErrorCodeAck, handles an expired token by running the platform's store login again, and
 * otherwise calls the registered error callback. Guest and Facebook logins store the returned
 * token through update_user. Editor, Google Play and Game Center logins send their response to
 * on_store_login_callback.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using GameServer.Models;
using GameServer.Models.Action;
using GameServer.Models.Account;
using GameServer.Models.Account.Args;
using GameServer.Models.User;
using GameServer.Models.userdata;

/// <summary>
/// Requests passed to send only sit in the queues until Start has launched routine_update on this
/// component.
/// </summary>
public class CMirotraApiManager : CSingletonMonobehaviour<CMirotraApiManager>
{
    public delegate void Func();
    /// <summary>
    /// Receives the User from a guest or Facebook login, after update_user has stored its token and
    /// guest id.
    /// </summary>
    public delegate void LoginFunc(User user);
    private delegate IEnumerator ApiQueue(string api, WWWForm form, OnApiSuccessCallbackByString callback);

    /// <summary>
    /// Static, so a change affects every later gateway request. make_www joins it to the request
    /// uri with one slash, so a trailing slash here would give a double slash.
    /// </summary>
    public static string GATEWAY_SERVER_URL = "https://gateway.example/api"; // a setting: the start and tests point it at the server stand-in
    /// <summary>
    /// Stays empty until set_apiserver_addr is called, so a GAME_SERVER request sent before then is
    /// built as "/" followed by the uri.
    /// </summary>
    private string API_SERVER_URL = string.Empty;

    /// <summary>
    /// When set, make_www builds the URL on "invalid_address" instead of a server, so the request
    /// fails and goes down the error path.
    /// </summary>
    [SerializeField] bool fake_network_error = false;
    /// <summary>
    /// Applied only on the normal path, as an extra wait after the response has already arrived.
    /// Urgent calls ignore it.
    /// </summary>
    [SerializeField] float fake_network_latency = 0f;

    /// <summary>
    /// Only exposed through ClientVersion. The "version" header that make_www sends is the fixed
    /// string "1", not this value.
    /// </summary>
    int client_version = 21;
    /// <summary>
    /// An empty value means no token header is sent. update_user sets it, and a TokenExpired error
    /// clears it.
    /// </summary>
    string token = string.Empty;
    Queue<CApiRequest> urgent_api_queue = new Queue<CApiRequest>();
    Queue<CApiRequest> api_queue = new Queue<CApiRequest>();
    /// <summary>
    /// Only one handler is held. add_error_callback replaces it rather than adding to it, and the
    /// same holds for on_login_callback.
    /// </summary>
    Action<ErrorCodeAck, CApiRequest> on_error_callback = null;
    LoginFunc on_login_callback = null;
    /// <summary>
    /// Shared guard for the editor, Google Play and Game Center initializers. request_token is the
    /// only code here that resets it.
    /// </summary>
    bool is_initialized = false;
    /// <summary>
    /// Set just before the app's settings screen is opened. OnApplicationPause uses it to run the
    /// account permission check again when the app resumes.
    /// </summary>
    bool is_redirection;
    /// <summary>
    /// Starts as a no-op, so store logins can invoke it with no subscriber. Assigning a handler
    /// replaces the no-op.
    /// </summary>
    public Action<LoginWithStoreAck> on_store_login_callback = (LoginWithStoreAck a) => { };

    public int ClientVersion { get { return this.client_version; } }

    void Start()
    {
        this.StartCoroutine(this.routine_update());
    }

    public void set_apiserver_addr(string addr)
    {
        this.API_SERVER_URL = addr;
    }

    public void add_error_callback(Action<ErrorCodeAck, CApiRequest> callback)
    {
        this.on_error_callback = callback;
    }

    public void add_login_callback(LoginFunc callback)
    {
        this.on_login_callback = callback;
    }

    /// <summary>
    /// Only drops requests still waiting. A call already in flight still completes and runs its
    /// callback or error handling.
    /// </summary>
    public void clear_requests()
    {
        this.urgent_api_queue.Clear();
        this.api_queue.Clear();
    }

    /// <summary>
    /// A USER-owned request shows the loading indicator as soon as it is queued.
    /// check_network_loading hides it later, once the normal queue has emptied.
    /// </summary>
    public void send(CApiRequest request, bool is_urgent = false)
    {
        if (request.request_owner == CApiRequest.REQUEST_OWNER.USER)
        {
            CNetLoading.show();
        }

        if (is_urgent)
        {
            this.urgent_api_queue.Enqueue(request);
        }
        else
        {
            this.api_queue.Enqueue(request);
        }
    }

    IEnumerator routine_update()
    {
        while (true)
        {
            // Urgent requests are drained completely before any normal request runs, and each call
            // is awaited before the next is dequeued, so requests run one at a time in order. An
            // urgent request enqueued while a normal call is in flight waits for that call, then
            // runs before the normal requests still queued.
            while (this.urgent_api_queue.Count > 0)
            {
                CApiRequest request = this.urgent_api_queue.Dequeue();
                yield return this.StartCoroutine(this.routine_urgent_call(request));
                // Urgent calls run the same indicator check, but that check only looks at the
                // normal queue.
                this.check_network_loading();
            }

            while (this.api_queue.Count > 0 && this.urgent_api_queue.Count == 0)
            {
                CApiRequest request = this.api_queue.Dequeue();
                yield return this.StartCoroutine(this.routine_call(request));
                // The loading indicator is re-evaluated after each call: it is hidden once the
                // normal queue is empty, and shown again if the next queued request belongs to the
                // user.
                this.check_network_loading();
            }

            // Yield one frame before the next pass (both queues empty, or an urgent request
            // queued) so the endless loop does not block the main thread.
            yield return null;
        }
    }

    /// <summary>
    /// Never hides the indicator while normal requests remain, even when the next one is not
    /// USER-owned. It only shows it again when the next one is.
    /// </summary>
    void check_network_loading()
    {
        if (this.api_queue.Count <= 0)
        {
            CNetLoading.hide();
        }
        else
        {
            CApiRequest next_request = this.api_queue.Peek();
            if (next_request.request_owner == CApiRequest.REQUEST_OWNER.USER)
            {
                CNetLoading.show();
            }
        }
    }


    private WWW make_www(CApiRequest request)
    {
        // The token header is added only when a token is held, so the first login requests go out
        // without one.
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/x-www-form-urlencoded");
        headers.Add("version", "1");
        if (string.IsNullOrEmpty(this.token) == false)
        {
            headers.Add("token", this.token);
        }

        byte[] form = null;
        if (request.form != null)
        {
            // WWWForm.data is the encoded form body that is posted.
            form = request.form.data;
        }

        WWW www = null;
        if (this.fake_network_error)
        {
            www = new WWW(string.Format("{0}/{1}", "invalid_address", request.uri), form, headers);
        }
        else
        {
            string server_url = string.Empty;
            switch (request.server_type)
            {
                case CApiRequest.SERVER_TYPE.GATEWAY_SERVER:
                    server_url = GATEWAY_SERVER_URL;
                    break;
                case CApiRequest.SERVER_TYPE.GAME_SERVER:
                    server_url = this.API_SERVER_URL;
                    break;
                default:
                    // This throw happens inside the calling coroutine before the request is made,
                    // outside the try block that guards the callbacks.
                    throw new Exception("Not supported server.");
            }

            www = new WWW(string.Format("{0}/{1}", server_url, request.uri), form, headers);
        }

        return www;
    }

    /// <summary>
    /// Works the same as routine_call, except that fake_network_latency is never applied.
    /// </summary>
    IEnumerator routine_urgent_call(CApiRequest request)
    {
        WWW www = this.make_www(request);
        yield return www;

        string error_title = www.error;
        try
        {
            if (string.IsNullOrEmpty(error_title))
            {
                request.callback(www.text);
            }
            else
            {
                Debug.Log(string.Format("[mirotra api-urgent] network or server error!! please retry."));
                this.on_error(error_title, www.text, request);
            }
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("{0} : {1}\n{2}", e.ToString(), e.Message, e.StackTrace);
        }
    }

    IEnumerator routine_call(CApiRequest request)
    {
        WWW www = this.make_www(request);
        yield return www;

        if (this.fake_network_latency > 0.0f)
        {
            yield return new WaitForSeconds(this.fake_network_latency);
        }

        string error_title = www.error;

        // Exceptions thrown by the success callback or by the error handling are logged and
        // swallowed, so one bad response does not end routine_update and stall the queues, as on
        // the urgent path.
        try
        {
            if (string.IsNullOrEmpty(error_title))
            {
                request.callback(www.text);
            }
            else
            {
                Debug.Log(string.Format("[mirotra api] network or server error!! please retry."));
                this.on_error(error_title, www.text, request);
            }
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("{0} : {1}\n{2}", e.ToString(), e.Message, e.StackTrace);
        }
    }

    /// <summary>
    /// Turns a failed response into an ErrorCodeAck. An empty body becomes NetworkError. A body
    /// that cannot be cast becomes NetworkError carrying the raw text, and any other parse failure
    /// becomes SystemError carrying the raw text.
    /// </summary>
    void on_error(string error_title, string error_text, CApiRequest request)
    {
        Debug.LogFormat("error_text : {0},{1}, url : {2}"
                        , error_title
                        , error_text
                        , request.uri);

        ErrorCodeAck error = null;
        if (string.IsNullOrEmpty(error_text))
        {
            error = new ErrorCodeAck(ErrorCode.NetworkError);
        }
        else
        {
            try
            {
                error = JsonReader.Deserialize<ErrorCodeAck>(error_text);
            }
            catch (InvalidCastException ex)
            {
                Debug.LogFormat("Network error : {0}, {1}", error_text, ex.Message);
                error = new ErrorCodeAck(ErrorCode.NetworkError, error_text);
            }
            catch (Exception ex)
            {
                Debug.LogFormat("Exception : {0}, {1}", error_text, ex.Message);
                error = new ErrorCodeAck(ErrorCode.SystemError, error_text);
            }
        }

        // TokenExpired clears the token and starts the store login again, then returns without
        // calling the error callback. The failed request is not queued again. Example: an HTTP
        // failure with an empty body becomes a NetworkError, which then reaches on_error_callback.
        switch (error.error_code)
        {
            case ErrorCode.TokenExpired:
                this.token = string.Empty;
                this.request_token();
                return;
            default:
                break;
        }

        if (this.on_error_callback != null)
        {
            this.on_error_callback(error, request);
        }
    }

    /// <summary>
    /// 게스트 로그인
    /// </summary>
    public void login_guest()
    {
        // A stored guest id logs that account in, and no stored id creates a new user. Both
        // requests report to on_login_succeeded, which saves the guest id the server returns.
        string guest_id = this.load_guest_id();

        if (string.IsNullOrEmpty(guest_id))
        {
            CApiRequest request = CRequestMaker.join_new_user(this.on_login_succeeded);
            this.send(request);
        }
        else
        {
            CApiRequest request = CRequestMaker.login(guest_id, this.on_login_succeeded);
            this.send(request);
        }
    }

    /// <summary>
    /// 페이스북 로그인.
    /// </summary>
    public void login_facebook(string access_token)
    {
        CApiRequest request = CRequestMaker.login_with_facebook(access_token, this.on_login_succeeded);
        this.send(request);
    }

    #region mirotra game center
    public void initialize_store_platform()
    {
        // The Windows and macOS editors use the editor login and iPhone uses Game Center. Every
        // other platform, Android included, takes the Google Play path.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            this.initialize_for_editor();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            this.initialize_for_ios_gamecenter();
        }
        else
        {
            this.initialize_for_google_play();
        }
    }

    /// <summary>
    /// Token renewal runs the store login of the session's platform again.
    /// </summary>
    void request_token()
    {
        // Clearing the guard lets the platform initializer send a fresh store login, whose
        // response arrives through on_store_login_callback.
        this.is_initialized = false;
        this.initialize_store_platform();
    }
    #endregion

    #region customer game center
    void initialize_for_editor()
    {
        // is_initialized is shared by the editor, Google Play and Game Center paths, so only the
        // first of them runs for this instance, until a token renewal clears it.
        if (this.is_initialized == false)
        {
            this.is_initialized = true;

            string deviceId = SystemInfo.deviceUniqueIdentifier;
            // The device's unique identifier serves as the login id when running in the editor.
            CApiRequest request = CRequestMaker.login_with_editor(deviceId, (response) => this.on_store_login_callback(response));
            this.send(request);
        }
    }
    void initialize_for_google_play()
    {
        if (this.is_initialized == false)
        {
            this.is_initialized = true;

            // An existing sign-in goes straight to the login request. Otherwise both events are
            // subscribed before sign-in starts, so the result cannot arrive unobserved.
            if (CSingletonMonobehaviour<CGameCenterPluginManager>.Instance.is_signed_in())
            {
                this.on_android_connected_for_mirotra_api();
            }
            else
            {
                GooglePlayConnection.ActionPlayerConnected += this.on_android_connected_for_mirotra_api;
                GooglePlayConnection.ActionConnectionResultReceived += this.on_connection_result;

                //game center 로그인 시작.
                CSingletonMonobehaviour<CGameCenterPluginManager>.Instance.initialize();
            }
        }
    }

    void on_connection_result(GooglePlayConnectionResult result)
    {
        // Unsubscribes after the first result. Only CANCELED is acted on here, by quitting the
        // app. A successful connection is handled through ActionPlayerConnected.
        GooglePlayConnection.ActionConnectionResultReceived -= this.on_connection_result;

        if (result.code == GP_ConnectionResultCode.CANCELED)
        {
            CMirotraUtility.quit();
        }
    }

    void on_android_connected_for_mirotra_api()
    {
        // Unsubscribes so that a later reconnection does not send a second login.
        GooglePlayConnection.ActionPlayerConnected -= this.on_android_connected_for_mirotra_api;

        this.already_have_permissions();
    }

    void request_account_permission()
    {
        // When the request completes, the handler logs each requested permission's state and then
        // checks the outcome through on_account_permission_result.
        PermissionsManager.ActionPermissionsRequestCompleted += delegate (AN_GrantPermissionsResult obj)
        {
            Debug.Log("HandleActionPermissionRequestComepleted");
            Debug.Log("IsSucceeded : " + obj.IsSucceeded);
            Debug.Log("IsFailed : " + obj.IsFailed);

            foreach (KeyValuePair<AN_Permission, AN_PermissionState> entry in obj.RequestedPermissionsState)
            {
                Debug.Log(entry.Key + " / " + entry.Value);
            }

            this.on_account_permission_result();
        };

        PermissionsManager.Instance.RequestPermissions(AN_Permission.GET_ACCOUNTS);
    }

    void on_account_permission_result()
    {
        Debug.Log("on_account_permission_result");

        // If access is denied, the popup explains why, and its close handler either asks again or
        // sends the user to the app settings. In the settings case, OnApplicationPause repeats
        // this check on return. If access is granted, the login goes ahead after a short wait.
        if (PermissionsManager.IsPermissionGranted(AN_Permission.GET_ACCOUNTS) == false)
        {
            Debug.Log("GET_ACCOUNTS Denied");
            Debug.Log("GET_ACCOUNTS ShouldShow : " + PermissionsManager.ShouldShowRequestPermission(AN_Permission.GET_ACCOUNTS));

            string title = Localization.Get("permission_account_title");
            string message = Localization.Get("permission_account_text");
            string ok = Localization.Get("button_ok");
            AndroidMessage androidPopup = AndroidMessage.Create(title, message, ok);
            androidPopup.ActionComplete += delegate (AndroidDialogResult result)
            {
                // This is true only while the system still allows the permission prompt to be
                // shown. Otherwise the only route left is the settings screen.
                if (PermissionsManager.ShouldShowRequestPermission(AN_Permission.GET_ACCOUNTS) == true)
                {
                    this.request_account_permission();
                }
                else
                {
                    is_redirection = true;
                    CMirotraUtility.application_details_settings();
                }
            };
        }
        else
        {
            this.StartCoroutine(this.routine_ready_to_load_access_token());
        }
    }

    void OnApplicationPause(bool pause)
    {
        // pause == false means the app has come back to the foreground. The flag is cleared first
        // so the check runs once for each trip to settings.
        if (this.is_redirection && !pause)
        {
            this.is_redirection = false;
            this.on_account_permission_result();
        }
    }

    void on_already_have_account_permission()
    {
        this.StartCoroutine(this.routine_ready_to_load_access_token());
    }

    IEnumerator routine_ready_to_load_access_token()
    {
        // A fixed one-second wait before sending the Google Play login.
        yield return new WaitForSeconds(1.0f);

        this.already_have_permissions();
    }

    private void already_have_permissions()
    {
        // Sends the signed-in player's Google Play id and name. The response goes to
        // on_store_login_callback, not to update_user.
        CApiRequest request = CRequestMaker.login_with_google_playerid(GooglePlayManager.Instance.player.playerId, GooglePlayManager.Instance.player.name, (response) => this.on_store_login_callback(response));
        this.send(request);
    }

    void on_google_token_loaded(string access_token)
    {
        Debug.Log("access token received : " + (string.IsNullOrEmpty(access_token) == false));
        Debug.Log("account : " + GooglePlayManager.Instance.player.name);
        Debug.Log("playerId : " + GooglePlayManager.Instance.player.playerId);

        // Unsubscribes on the first token callback, whether or not a token arrived.
        GooglePlayManager.ActionOAuthTokenLoaded -= this.on_google_token_loaded;

        // With no access token, nothing is sent and the store login callback never fires.
        if (string.IsNullOrEmpty(access_token) == true)
        {
            Debug.Log("cannot receive google access token");
            return;
        }

        CApiRequest request = CRequestMaker.login_with_google(access_token, GooglePlayManager.Instance.player.name, (response) => this.on_store_login_callback(response));
        this.send(request);
    }

    #endregion

    void save_guest_id(string id)
    {
        // Empty ids are ignored, so a response without a guest id never overwrites the id already
        // stored.
        if (string.IsNullOrEmpty(id) == true)
        {
            return;
        }

        PlayerPrefs.SetString("guest_id", id);
        PlayerPrefs.Save();
    }

    public bool has_guest_id()
    {
        return PlayerPrefs.HasKey("guest_id");
    }

    /// <summary>
    /// Returns an empty string when no id is stored, which login_guest treats as a first launch.
    /// </summary>
    public string load_guest_id()
    {
        if (!PlayerPrefs.HasKey("guest_id"))
        {
            return string.Empty;
        }

        return PlayerPrefs.GetString("guest_id");
    }

    /// <summary>
    /// After this, the next login_guest creates a new user instead of logging into the old account.
    /// </summary>
    public void delete_guest_id()
    {
        PlayerPrefs.DeleteKey("guest_id");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Used when a login callback receives raw response text. The JSON is parsed into a User, and
    /// then the same steps run as in the User overload.
    /// </summary>
    void on_login_succeeded(string response)
    {
        User user = JsonReader.Deserialize<User>(response);
        this.update_user(user);

        if (this.on_login_callback != null)
        {
            this.on_login_callback(user);
        }
    }

    void on_login_succeeded(User user)
    {
        this.update_user(user);

        if (this.on_login_callback != null)
        {
            this.on_login_callback(user);
        }
    }

    /// <summary>
    /// user.account must be present. The token is replaced even when the new one is empty, and
    /// make_www then stops sending the header.
    /// </summary>
    public void update_user(User user)
    {
        this.save_guest_id(user.account.guest_id);
        this.token = user.account.token;

        Debug.Log("token received : " + (string.IsNullOrEmpty(this.token) == false));
    }

    #region ios game kit

    private void initialize_for_ios_gamecenter()
    {
        if (this.is_initialized == false)
        {
            this.is_initialized = true;

            // Mirrors the Google Play path. An existing sign-in fetches the player signature at
            // once. Otherwise the auth handler is subscribed before Game Center sign-in starts.
            if (CSingletonMonobehaviour<CGameCenterPluginManager>.Instance.is_signed_in())
            {
                this.request_ios_player_info();
            }
            else
            {
                GameCenterManager.OnAuthFinished += this.on_ios_auth_finished;

                //game center 로그인 시작.
                CSingletonMonobehaviour<CGameCenterPluginManager>.Instance.initialize();
            }
        }
    }

    void on_ios_auth_finished(SA.Common.Models.Result res)
    {
        if (res.IsSucceeded)
        {
            // The handler is removed only after a successful auth. After a failure it stays
            // subscribed, so a later success still continues the login.
            GameCenterManager.OnAuthFinished -= this.on_ios_auth_finished;

            this.request_ios_player_info();
        }
        else
        {
            string title = Localization.Get("popup_onebutton/title@gamecenter_auth_error");
            string message = Localization.Get("popup_onebutton/txt@gamecenter_auth_error");
            string ok = Localization.Get("button_ok");
            IOSMessage iosPopup = IOSMessage.Create(title, message, ok);
            iosPopup.OnComplete += delegate ()
            {
                // Setting is_redirection means returning from settings triggers
                // OnApplicationPause, which runs on_account_permission_result.
                this.is_redirection = true;
                CMirotraUtility.application_details_settings();
            };
        }
    }

    void request_ios_player_info()
    {
        // Subscribing before the retrieve call means a result cannot be missed. The handler
        // removes itself when the result arrives.
        GameCenterManager.OnPlayerSignatureRetrieveResult += this.on_ios_player_signature_loaded;

        GameCenterManager.RetrievePlayerSignature();
    }

    void on_ios_player_signature_loaded(GK_PlayerSignatureResult result)
    {
        GameCenterManager.OnPlayerSignatureRetrieveResult -= this.on_ios_player_signature_loaded;

        if (result.IsSucceeded)
        {
            // The signature and salt bytes are Base64-encoded, and the timestamp is sent as its
            // string form, so the login request carries only strings.
            string signature = Convert.ToBase64String(result.Signature);
            string salt = Convert.ToBase64String(result.Salt);

            Debug.Log("[mirotra api] player displayname: " + GameCenterManager.Player.DisplayName);
            Debug.Log("[mirotra api] player alias: " + GameCenterManager.Player.Alias);
            Debug.Log("[mirotra api] player id: " + GameCenterManager.Player.Id);
            Debug.Log("[mirotra api] PublicKeyUrl: " + result.PublicKeyUrl);
            Debug.Log("[mirotra api] Signature received: " + (string.IsNullOrEmpty(signature) == false));
            Debug.Log("[mirotra api] Salt received: " + (string.IsNullOrEmpty(salt) == false));
            Debug.Log("[mirotra api] Timestamp: " + result.Timestamp);

            CApiRequest request = CRequestMaker.login_with_apple(result.PublicKeyUrl, signature, salt, result.Timestamp.ToString(), GameCenterManager.Player.Alias, GameCenterManager.Player.Id, (response) => this.on_store_login_callback(response));
            this.send(request);
        }
        else
        {
            // On failure only the error is logged. No login is sent, and is_initialized stays true
            // until a token renewal clears it.
            Debug.Log("[mirotra api] Error code: " + result.Error.Code);
            Debug.Log("[mirotra api] Error description: " + result.Error.Message);
        }
    }
    #endregion
}
