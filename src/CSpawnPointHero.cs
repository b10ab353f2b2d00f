using UnityEngine;

/// <summary>
/// The map's nine hero positions, one per team slot (slot_num - 1).
/// </summary>
public class CSpawnPointHero : CSingletonMonobehaviour<CSpawnPointHero>
{
    public Transform[] hero_spawn_point;
}
