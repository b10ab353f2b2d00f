using UnityEngine;

/// <summary>
/// The map's zombie entry points.
/// </summary>
public class CSpawnPointMonster : CSingletonMonobehaviour<CSpawnPointMonster>
{
    //========== [멤버 변수 선언부]
    public Transform[] spawn_point;
    //==========



    //========== [함수 선언부]
    /// <summary>
    /// Every point is equally likely.
    /// </summary>
    public Transform get_random_spawn_point()
    {
        return spawn_point[Random.Range(0, spawn_point.Length)];
    }
    //==========
}
