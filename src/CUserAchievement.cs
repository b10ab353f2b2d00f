using UnityEngine;

/// <summary>
/// 유저의 업적 데이터
/// </summary>
[System.Serializable]
public class CUserAchievement
{
    //========== [변수 선언부]
    public AchievementInfo[] acheivement = new AchievementInfo[32];
    //==========
}

/// <summary>
/// 업적 정보
/// </summary>
[System.Serializable]
public class AchievementInfo
{
    //========== [변수 선언부]
    public int tier_level;
    public double ref_value;
    /// <summary>
    /// Five completion flags, one per tier, all starting false.
    /// </summary>
    public bool[] is_completed = new bool[5];
    //==========



    //========== [함수 선언부]
    /// <summary>
    /// default 생성자
    /// </summary>
    public AchievementInfo()
    {
        // Tiers start at 1, not 0.
        tier_level = 1;
        ref_value = 0;
        is_completed[0] = false;
        is_completed[1] = false;
        is_completed[2] = false;
        is_completed[3] = false;
        is_completed[4] = false;
    }
    //==========
}
