using UnityEngine;

/// <summary>
/// Where the wall stands: the wall model is placed under it and zombies walk towards it.
/// </summary>
public class CSpawnPointWall : CSingletonMonobehaviour<CSpawnPointWall>
{
    public Transform wall_spawn_point;
}
