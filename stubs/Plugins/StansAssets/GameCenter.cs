// Stand-in for Stan's Assets' Game Center parts (GameCenterManager, GK_PlayerSignatureResult,
// IOSMessage): the local player (settings LOCAL_PLAYER_ID, LOCAL_PLAYER_NAME) signs its identity with
// a salt and a timestamp; a native dialog completes on the next frame.
using System;
using System.Security.Cryptography;
using System.Text;
using SA.Common.Models;
using UnityEngine;

public class GK_Player
{
    public string Id { get; private set; }
    public string Alias { get; private set; }
    public string DisplayName { get; private set; }

    public GK_Player(string id, string alias) { Id = id; Alias = alias; DisplayName = alias; }
}

public class GK_PlayerSignatureResult : Result
{
    public string PublicKeyUrl { get; private set; }
    public byte[] Signature { get; private set; }
    public byte[] Salt { get; private set; }
    public long Timestamp { get; private set; }

    public GK_PlayerSignatureResult(string publicKeyUrl, byte[] signature, byte[] salt, long timestamp)
    {
        PublicKeyUrl = publicKeyUrl;
        Signature = signature;
        Salt = salt;
        Timestamp = timestamp;
    }
}

public static class GameCenterManager
{
    public static event Action<Result> OnAuthFinished;
    public static event Action<GK_PlayerSignatureResult> OnPlayerSignatureRetrieveResult;

    public static GK_Player Player => new GK_Player(LocalPlayer.id, LocalPlayer.name);

    public static void RetrievePlayerSignature()
    {
        GK_Player player = Player;
        long timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        byte[] salt = new byte[8];
        RandomNumberGenerator.Fill(salt);
        byte[] signed = Encoding.UTF8.GetBytes(player.Id + ":" + Convert.ToBase64String(salt) + ":" + timestamp);
        // The signature is only a SHA-256 of id, salt and timestamp under a fixed key URL, not one
        // signed by Apple as in real Game Center.
        var result = new GK_PlayerSignatureResult("local://gamecenter/public-key", SHA256.HashData(signed), salt, timestamp);
        PluginRunner.Later(() => OnPlayerSignatureRetrieveResult?.Invoke(result));
    }
}

public class IOSMessage
{
    public event Action OnComplete;

    /// <summary>
    /// No alert appears; it completes next frame.
    /// </summary>
    public static IOSMessage Create(string title, string message, string ok)
    {
        Debug.Log("IOSMessage: " + title + " / " + message + " [" + ok + "]");
        IOSMessage popup = new IOSMessage();
        PluginRunner.Later(() => popup.OnComplete?.Invoke());
        return popup;
    }
}
