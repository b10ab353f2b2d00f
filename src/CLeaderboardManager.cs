/*
 * Maps leaderboard sign-in, display and score calls onto the Google Play plugin singletons
 * GooglePlayConnection and GooglePlayManager. Awake and initialize do nothing. The show methods
 * assume a connection, which callers check with is_signed_in first.
 */
using UnityEngine;
using SA.Common.Pattern;

public class CLeaderboardManager : CSingletonMonobehaviour<CLeaderboardManager>
{
    void Awake()
    {
    }

    public void initialize()
    {
    }

    public void sign_in()
    {
        Singleton<GooglePlayConnection>.Instance.Connect();
    }

    public void sign_out()
    {
        Singleton<GooglePlayConnection>.Instance.Disconnect();
    }

    public bool is_signed_in()
    {
        return Singleton<GooglePlayConnection>.Instance.IsConnected;
    }

    public void show()
    {
        Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
    }

    public void show(string id)
    {
        Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(id);
    }

    /// <summary>
    /// Marked obsolete, so calls compile with a warning; it forwards id and score unchanged to
    /// SubmitScoreById.
    /// </summary>
    [System.ObsoleteAttribute("CLeaderboardManager.sumbit_score (LEADERBOARD_TYPE type, int score) 메소드를 사용하세요.")]
    public void sumbit_score(string id, long score)
    {
        Singleton<GooglePlayManager>.Instance.SubmitScoreById(id, score, string.Empty);
    }

    [System.ObsoleteAttribute("CLeaderboardManager.load_score (LEADERBOARD_TYPE type) 메소드를 사용하세요.")]
    public void load_score(string id)
    {
        // Asks for all-time, global, player-centred scores; any results come back through the
        // plugin, since this method returns nothing.
        Singleton<GooglePlayManager>.Instance.LoadPlayerCenteredScores(id, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 3);
    }
}
