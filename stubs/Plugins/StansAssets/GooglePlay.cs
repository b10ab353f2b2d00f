// Stand-in for Stan's Assets' Google Play parts (GooglePlayConnection, GooglePlayManager and their
// result types): connecting signs in the local player (settings LOCAL_PLAYER_ID, LOCAL_PLAYER_NAME)
// on the next frame; leaderboards keep the best score submitted per board.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public enum GP_ConnectionResultCode { SUCCESS, CANCELED }
public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { GLOBAL }

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code;
}

public class GooglePlayerTemplate
{
    public string playerId { get; private set; }
    public string name { get; private set; }

    public GooglePlayerTemplate(string playerId, string name) { this.playerId = playerId; this.name = name; }
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static event Action ActionPlayerConnected;
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public bool IsConnected { get; private set; }

    /// <summary>
    /// Sign-in always succeeds next frame with no account prompt; CANCELED is never reported.
    /// </summary>
    public void Connect()
    {
        PluginRunner.Later(() =>
        {
            if (IsConnected) return;
            IsConnected = true;
            GooglePlayManager.Instance.player = new GooglePlayerTemplate(LocalPlayer.id, LocalPlayer.name);
            Debug.Log("GooglePlayConnection: connected as " + LocalPlayer.name);
            ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { code = GP_ConnectionResultCode.SUCCESS });
            ActionPlayerConnected?.Invoke();
        });
    }

    public void Disconnect()
    {
        IsConnected = false;
        GooglePlayManager.Instance.player = null;
    }
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    readonly Dictionary<string, long> best_scores = new Dictionary<string, long>();

    /// <summary>
    /// Never raised in this stub.
    /// </summary>
    public static event Action<string> ActionOAuthTokenLoaded;

    public GooglePlayerTemplate player { get; internal set; }

    public void ShowLeaderBoardsUI() { Debug.Log("GooglePlayManager: leaderboards " + string.Join(", ", best_scores)); }

    public void ShowLeaderBoardById(string id)
    {
        best_scores.TryGetValue(id, out long best);
        Debug.Log("GooglePlayManager: leaderboard " + id + ", best " + best);
    }

    /// <summary>
    /// Scores are only kept here, with the tag ignored, not sent to Google Play.
    /// </summary>
    public void SubmitScoreById(string id, long score, string tag)
    {
        if (!best_scores.TryGetValue(id, out long best) || score > best) best_scores[id] = score;
    }

    /// <summary>
    /// Loads nothing and raises no result; it only logs.
    /// </summary>
    public void LoadPlayerCenteredScores(string id, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
    {
        Debug.Log("GooglePlayManager: scores around the player on " + id);
    }
}
