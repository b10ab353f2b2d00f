using UnityEngine;

/// <summary>
/// 유저 게임 데이터
/// </summary>
[System.Serializable]
public class CUserGameData
{
    //========== [member 변수 선언부]
    public string user_name;

    /// <summary>
    /// Currencies are double so they can pass the long range, losing precision above 2^53.
    /// </summary>
    public double gold;
    public double cash;
    public double relics;
    //==========
}
