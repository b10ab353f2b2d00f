/*
 * Describes one API call to be sent elsewhere: the target uri, the form payload, and the callback
 * that receives the response text on success. It also records whether the user or the system
 * started the call and which server type should handle it. Every property is set only in a
 * constructor, so a request cannot change after it is built.
 */
using UnityEngine;

public delegate void OnApiSuccessCallbackByString(string data);

public class CApiRequest
{
    /// <summary>
    /// With no owner or server given, the request is treated as a user request aimed at the game
    /// server.
    /// </summary>
    public CApiRequest(string uri, WWWForm form, OnApiSuccessCallbackByString callback)
    {
        this.uri = uri;
        this.form = form;
        this.callback = callback;

        this.request_owner = REQUEST_OWNER.USER;
        this.server_type = SERVER_TYPE.GAME_SERVER;
    }

    /// <summary>
    /// With only the owner given, the server type still falls back to the game server.
    /// </summary>
    public CApiRequest(string uri, WWWForm form, OnApiSuccessCallbackByString callback, REQUEST_OWNER request_owner)
    {
        this.uri = uri;
        this.form = form;
        this.callback = callback;
        this.request_owner = request_owner;
        this.server_type = SERVER_TYPE.GAME_SERVER;
    }

    public CApiRequest(string uri, WWWForm form, OnApiSuccessCallbackByString callback, REQUEST_OWNER request_owner, SERVER_TYPE server_type)
    {
        this.uri = uri;
        this.form = form;
        this.callback = callback;
        this.request_owner = request_owner;
        this.server_type = server_type;
    }

    public string uri { get; private set; }
    public WWWForm form { get; private set; }
    public OnApiSuccessCallbackByString callback { get; private set; }

    public REQUEST_OWNER request_owner { get; private set; }
    public SERVER_TYPE server_type { get; private set; }

    public enum REQUEST_OWNER
    {
        USER,
        SYSTEM
    }

    public enum SERVER_TYPE
    {
        GATEWAY_SERVER,
        GAME_SERVER
    }
}
