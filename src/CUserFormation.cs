using UnityEngine;

/// <summary>
/// 유저 편성 데이터
/// </summary>
[System.Serializable]
public class CUserFormation
{
    //========== [변수 선언부]
    public int[] hero_idx = new int[9];
    //==========
}
