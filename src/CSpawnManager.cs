/*
 * Builds each wave of zombies from table data and keeps the list of live ones for the rest of the
 * game to query. spawn starts one coroutine, routine_spawn, and stops any earlier one first. The
 * coroutine clears the list and the health total, then reads the current stage and wave. It
 * instantiates zombies one by one with short waits, scaling health, damage and gold by stage and
 * wave. Each zombie is added to spawn_list and its health to health_all_max. Other code then
 * reads, removes from or clears that shared list through the public methods, and initialize must
 * run before any of them.
 */
using GameDefine;
using GameServer.Models.userdata;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using TableDefine;

public class CSpawnManager : CSubManager
{
    /// <summary>
    /// Live zombies in spawn order. It is created in initialize and stays null until then, so every
    /// other member throws NullReferenceException if called earlier.
    /// </summary>
    List<CZombie> spawn_list;

    /// <summary>
    /// Prefab pools for each size. get_zombie_object picks an entry by stage number with a modulo,
    /// so each array must have at least one entry, or the modulo by zero length throws.
    /// </summary>
    [SerializeField] GameObject[] small;
    [SerializeField] GameObject[] medium;
    [SerializeField] GameObject[] large;

    [HideInInspector]
    public double health_all_max;

    /// <summary>
    /// Handle of the running routine_spawn, kept so a new spawn call can stop an unfinished wave.
    /// </summary>
    Coroutine coroutine_spawn;

    #region Property
    /// <summary>
    /// Oldest zombie still in the list, or null when the list is empty. Zombies passed to remove_me
    /// drop out, so this moves on to the next one.
    /// </summary>
    public CZombie get_first_spawn
    {
        get
        {
            if (spawn_list.Count == 0)
            {
                return null;
            }
            else
                return spawn_list[0];
        }
    }
    #endregion

    //가까운 몬스터 찾기
    public CZombie get_nearest_target(Vector3 from_vector, float nearest_dist)
    {
        // nearest_dist is the search radius as well as the running best. A zombie counts only if
        // it is strictly closer than the value passed in, so null comes back when none is inside
        // it. Example: with radius 5 and zombies at 6 and 3, only the one at 3 is returned.
        if (spawn_list.Count == 0)
        {
            return null;
        }
        CZombie nearest_zombie = null;
        for (int i = 0; i < spawn_list.Count; i++)
        {
            float dist = Vector3.Distance(spawn_list[i].transform.position, from_vector);
            if (dist < nearest_dist)
            {
                nearest_dist = dist;
                nearest_zombie = spawn_list[i];
            }
        }
        return nearest_zombie;
    }

    public CZombie[] get_monster_all()
    {
        // ToArray gives a copy, so callers can loop over it while zombies are removed from the
        // live list.
        return spawn_list.ToArray();
    }
    public List<CZombie> get_monster_all_v2()
    {
        // Returns the live list itself, not a copy. Changes made through it affect this manager,
        // and it must not be changed while another loop here is walking it.
        return spawn_list;
    }
    public int get_monster_count()
    {
        return spawn_list.Count;
    }

    public override void initialize()
    {
        spawn_list = new List<CZombie>();
    }

    public void spawn(StageType type, bool allow_bigboss)
    {
        // Stopping the old routine ends its spawning, but zombies it already made stay in the
        // scene.
        if (coroutine_spawn != null)
        {
            StopCoroutine(coroutine_spawn);
        }
        coroutine_spawn = StartCoroutine(routine_spawn(type, allow_bigboss));
    }

    IEnumerator routine_spawn(StageType type, bool allow_bigboss)
    {
        // The account is used only to look up the wave tables.
        UserAccount user = CSingletonMonobehaviour<CDataManager>.Instance.user.account;
        // Clearing comes first, so health_all_max and the list describe only the new wave.
        clear();

        // Stage and wave are read once. Every zombie in this run is scaled by these values, even
        // if the stage changes before the coroutine ends.
        int stage_num = CSingletonMonobehaviour<CGameManager>.Instance.stage_manager.get_current_stage_num();
        int wave_num = CSingletonMonobehaviour<CGameManager>.Instance.stage_manager.get_current_wave_num();

        if (type == StageType.MONSTER)
        {
            // The golden roll is made once per wave, with a base chance of 0.1 plus the lab skill
            // bonus. It affects at most one zombie.
            bool is_golden_zombie_spawn = CCoreSettings.is_golden_zombie_spawn(0.1f + CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data().lab_skill.golden_zombie_chance);

            {
                RefMonsterWave ref_monster_wave = RefMonsterWave.get_wave_info(user, WAVE_GROUP.Group_A, stage_num);
                // Group A counts for table keys 101, 102 and 103 are spawned in that order. For
                // example, counts of 3, 2 and 1 give six zombies, one every 0.01 seconds.
                for (int cnt = 0; cnt < ref_monster_wave.monster_count_101; cnt++)
                {
                    RefMonsterType data = CSingletonMonobehaviour<CTableManager>.Instance.monster_type[101];
                    MONSTER_TYPE type_monster = (MONSTER_TYPE)data.idx;
                    // Gold is derived from the computed health, not from the table row directly.
                    double calc_health = CCoreSettings.get_monster_health(stage_num, wave_num, data.status);
                    double calc_damage = CCoreSettings.get_monster_damage(stage_num, wave_num, data.status);
                    double calc_gold = CCoreSettings.get_monster_gold(calc_health);

                    // Each ordinary zombie gets its own random spawn point and a random x offset.
                    GameObject go = Instantiate(get_zombie_object(type_monster), get_spawn_position(), Quaternion.identity);
                    CZombie zombie = go.GetComponent<CZombie>();
                    zombie.set_data(data);
                    zombie.set_targets(CSpawnPointWall.Instance.wall_spawn_point);
                    zombie.monster_info.max_health = calc_health;
                    zombie.monster_info.health = calc_health;
                    zombie.monster_info.damage = calc_damage;
                    zombie.monster_info.gold = calc_gold;
                    spawn_list.Add(zombie);
                    // The health is added to the total here, before any golden scaling.
                    health_all_max += calc_health;

                    // The flag is cleared on first use. The golden zombie is therefore the first
                    // one spawned in Group A: the first key-101 zombie, or the first key-102
                    // zombie if the 101 count is zero, and so on.
                    if (is_golden_zombie_spawn)
                    {
                        // 골든좀비 생성될 경우, 한마리만 처리하고 종료
                        is_golden_zombie_spawn = false;

                        initialize_golden_zombie(zombie, stage_num, wave_num);
                    }

                    // The short wait spreads instantiation over frames instead of creating the
                    // whole wave at once.
                    yield return new WaitForSeconds(0.01f);
                }
                for (int cnt = 0; cnt < ref_monster_wave.monster_count_102; cnt++)
                {
                    RefMonsterType data = CSingletonMonobehaviour<CTableManager>.Instance.monster_type[102];
                    MONSTER_TYPE type_monster = (MONSTER_TYPE)data.idx;
                    double calc_health = CCoreSettings.get_monster_health(stage_num, wave_num, data.status);
                    double calc_damage = CCoreSettings.get_monster_damage(stage_num, wave_num, data.status);
                    double calc_gold = CCoreSettings.get_monster_gold(calc_health);

                    GameObject go = Instantiate(get_zombie_object(type_monster), get_spawn_position(), Quaternion.identity);
                    CZombie zombie = go.GetComponent<CZombie>();
                    zombie.set_data(data);
                    zombie.set_targets(CSpawnPointWall.Instance.wall_spawn_point);
                    zombie.monster_info.max_health = calc_health;
                    zombie.monster_info.health = calc_health;
                    zombie.monster_info.damage = calc_damage;
                    zombie.monster_info.gold = calc_gold;
                    spawn_list.Add(zombie);
                    health_all_max += calc_health;

                    if (is_golden_zombie_spawn)
                    {
                        // 골든좀비 생성될 경우, 한마리만 처리하고 종료
                        is_golden_zombie_spawn = false;

                        initialize_golden_zombie(zombie, stage_num, wave_num);
                    }


                    yield return new WaitForSeconds(0.01f);
                }
                for (int cnt = 0; cnt < ref_monster_wave.monster_count_103; cnt++)
                {
                    RefMonsterType data = CSingletonMonobehaviour<CTableManager>.Instance.monster_type[103];
                    MONSTER_TYPE type_monster = (MONSTER_TYPE)data.idx;
                    double calc_health = CCoreSettings.get_monster_health(stage_num, wave_num, data.status);
                    double calc_damage = CCoreSettings.get_monster_damage(stage_num, wave_num, data.status);
                    double calc_gold = CCoreSettings.get_monster_gold(calc_health);

                    GameObject go = Instantiate(get_zombie_object(type_monster), get_spawn_position(), Quaternion.identity);
                    CZombie zombie = go.GetComponent<CZombie>();
                    zombie.set_data(data);
                    zombie.set_targets(CSpawnPointWall.Instance.wall_spawn_point);
                    zombie.monster_info.max_health = calc_health;
                    zombie.monster_info.health = calc_health;
                    zombie.monster_info.damage = calc_damage;
                    zombie.monster_info.gold = calc_gold;
                    spawn_list.Add(zombie);
                    health_all_max += calc_health;

                    if (is_golden_zombie_spawn)
                    {
                        // 골든좀비 생성될 경우, 한마리만 처리하고 종료
                        is_golden_zombie_spawn = false;

                        initialize_golden_zombie(zombie, stage_num, wave_num);
                    }


                    yield return new WaitForSeconds(0.01f);
                }
            }
            // From stage 11 on, a second group from the Group B table follows Group A. These
            // zombies never become golden, because the golden check exists only in the Group A
            // loops.
            if (11 <= stage_num)
            {
                RefMonsterWave ref_monster_wave = RefMonsterWave.get_wave_info(user, WAVE_GROUP.Group_B, stage_num);
                for (int cnt = 0; cnt < ref_monster_wave.monster_count_101; cnt++)
                {
                    RefMonsterType data = CSingletonMonobehaviour<CTableManager>.Instance.monster_type[101];
                    MONSTER_TYPE type_monster = (MONSTER_TYPE)data.idx;
                    double calc_health = CCoreSettings.get_monster_health(stage_num, wave_num, data.status);
                    double calc_damage = CCoreSettings.get_monster_damage(stage_num, wave_num, data.status);
                    double calc_gold = CCoreSettings.get_monster_gold(calc_health);

                    GameObject go = Instantiate(get_zombie_object(type_monster), get_spawn_position(), Quaternion.identity);
                    CZombie zombie = go.GetComponent<CZombie>();
                    zombie.set_data(data);
                    zombie.set_targets(CSpawnPointWall.Instance.wall_spawn_point);
                    zombie.monster_info.max_health = calc_health;
                    zombie.monster_info.health = calc_health;
                    zombie.monster_info.damage = calc_damage;
                    zombie.monster_info.gold = calc_gold;
                    spawn_list.Add(zombie);
                    health_all_max += calc_health;

                    yield return new WaitForSeconds(0.01f);
                }
                for (int cnt = 0; cnt < ref_monster_wave.monster_count_102; cnt++)
                {
                    RefMonsterType data = CSingletonMonobehaviour<CTableManager>.Instance.monster_type[102];
                    MONSTER_TYPE type_monster = (MONSTER_TYPE)data.idx;
                    double calc_health = CCoreSettings.get_monster_health(stage_num, wave_num, data.status);
                    double calc_damage = CCoreSettings.get_monster_damage(stage_num, wave_num, data.status);
                    double calc_gold = CCoreSettings.get_monster_gold(calc_health);

                    GameObject go = Instantiate(get_zombie_object(type_monster), get_spawn_position(), Quaternion.identity);
                    CZombie zombie = go.GetComponent<CZombie>();
                    zombie.set_data(data);
                    zombie.set_targets(CSpawnPointWall.Instance.wall_spawn_point);
                    zombie.monster_info.max_health = calc_health;
                    zombie.monster_info.health = calc_health;
                    zombie.monster_info.damage = calc_damage;
                    zombie.monster_info.gold = calc_gold;
                    spawn_list.Add(zombie);
                    health_all_max += calc_health;

                    yield return new WaitForSeconds(0.01f);
                }
                for (int cnt = 0; cnt < ref_monster_wave.monster_count_103; cnt++)
                {
                    RefMonsterType data = CSingletonMonobehaviour<CTableManager>.Instance.monster_type[103];
                    MONSTER_TYPE type_monster = (MONSTER_TYPE)data.idx;
                    double calc_health = CCoreSettings.get_monster_health(stage_num, wave_num, data.status);
                    double calc_damage = CCoreSettings.get_monster_damage(stage_num, wave_num, data.status);
                    double calc_gold = CCoreSettings.get_monster_gold(calc_health);

                    GameObject go = Instantiate(get_zombie_object(type_monster), get_spawn_position(), Quaternion.identity);
                    CZombie zombie = go.GetComponent<CZombie>();
                    zombie.set_data(data);
                    zombie.set_targets(CSpawnPointWall.Instance.wall_spawn_point);
                    zombie.monster_info.max_health = calc_health;
                    zombie.monster_info.health = calc_health;
                    zombie.monster_info.damage = calc_damage;
                    zombie.monster_info.gold = calc_gold;
                    spawn_list.Add(zombie);
                    health_all_max += calc_health;

                    yield return new WaitForSeconds(0.01f);
                }
            }
        }
        else if (type == StageType.BOSS)
        {
            //보스몬스터
            {
                // A boss stage spawns exactly one boss. Its base type comes from the Group A row,
                // and the Group A minion counts are not used.
                RefMonsterWave ref_monster_wave = RefMonsterWave.get_wave_info(user, WAVE_GROUP.Group_A, stage_num);
                int boss_type = ref_monster_wave.boss_type;
                // Example: a base of 1 becomes key 301 on stage 10 when big bosses are allowed,
                // and key 201 on stage 12.
                boss_type = get_boss_idx(stage_num, boss_type, allow_bigboss);
                RefMonsterType data = CSingletonMonobehaviour<CTableManager>.Instance.monster_type[boss_type];
                MONSTER_TYPE type_monster = (MONSTER_TYPE)data.idx;
                double calc_health = CCoreSettings.get_monster_health(stage_num, wave_num, data.status);
                double calc_damage = CCoreSettings.get_monster_damage(stage_num, wave_num, data.status);
                double calc_gold = CCoreSettings.get_monster_gold(calc_health);

                // The boss keeps the random spawn point's y and z, but its x is forced to 0.
                GameObject go = Instantiate(get_zombie_object(type_monster), get_spawn_position_center(), Quaternion.identity);
                CZombie zombie = go.GetComponent<CZombie>();
                zombie.set_data(data);
                zombie.set_targets(CSpawnPointWall.Instance.wall_spawn_point);
                zombie.monster_info.max_health = calc_health;
                zombie.monster_info.health = calc_health;
                zombie.monster_info.damage = calc_damage;
                zombie.monster_info.gold = calc_gold;
                spawn_list.Add(zombie);
                health_all_max += calc_health;

                // The upgrade coroutine runs on this manager, and the MONSTER_TYPE read from the
                // table row picks Black or Red. A type outside these six gets no upgrade.
                if (type_monster == MONSTER_TYPE.Boss_Small || type_monster == MONSTER_TYPE.Boss_Medium || type_monster == MONSTER_TYPE.Boss_Large)
                {
                    StartCoroutine(zombie.GetComponent<CZombieUpgrade>().turn_on(CZombieUpgrade.ZombieUpgradeType.Black));
                }
                else if (type_monster == MONSTER_TYPE.Big_Boss_Small || type_monster == MONSTER_TYPE.Big_Boss_Medium || type_monster == MONSTER_TYPE.Big_Boss_Large)
                {
                    StartCoroutine(zombie.GetComponent<CZombieUpgrade>().turn_on(CZombieUpgrade.ZombieUpgradeType.Red));
                }

                yield return new WaitForSeconds(0.01f);
            }

            // Group B escorts join the boss from stage 11 on, with the same ordinary scaling and
            // no golden roll.
            if (11 <= stage_num)
            {
                RefMonsterWave ref_monster_wave = RefMonsterWave.get_wave_info(user, WAVE_GROUP.Group_B, stage_num);
                for (int cnt = 0; cnt < ref_monster_wave.monster_count_101; cnt++)
                {
                    RefMonsterType data = CSingletonMonobehaviour<CTableManager>.Instance.monster_type[101];
                    MONSTER_TYPE type_monster = (MONSTER_TYPE)data.idx;
                    double calc_health = CCoreSettings.get_monster_health(stage_num, wave_num, data.status);
                    double calc_damage = CCoreSettings.get_monster_damage(stage_num, wave_num, data.status);
                    double calc_gold = CCoreSettings.get_monster_gold(calc_health);

                    GameObject go = Instantiate(get_zombie_object(type_monster), get_spawn_position(), Quaternion.identity);
                    CZombie zombie = go.GetComponent<CZombie>();
                    zombie.set_data(data);
                    zombie.set_targets(CSpawnPointWall.Instance.wall_spawn_point);
                    zombie.monster_info.max_health = calc_health;
                    zombie.monster_info.health = calc_health;
                    zombie.monster_info.damage = calc_damage;
                    zombie.monster_info.gold = calc_gold;
                    spawn_list.Add(zombie);
                    health_all_max += calc_health;

                    yield return new WaitForSeconds(0.01f);
                }
                for (int cnt = 0; cnt < ref_monster_wave.monster_count_102; cnt++)
                {
                    RefMonsterType data = CSingletonMonobehaviour<CTableManager>.Instance.monster_type[102];
                    MONSTER_TYPE type_monster = (MONSTER_TYPE)data.idx;
                    double calc_health = CCoreSettings.get_monster_health(stage_num, wave_num, data.status);
                    double calc_damage = CCoreSettings.get_monster_damage(stage_num, wave_num, data.status);
                    double calc_gold = CCoreSettings.get_monster_gold(calc_health);

                    GameObject go = Instantiate(get_zombie_object(type_monster), get_spawn_position(), Quaternion.identity);
                    CZombie zombie = go.GetComponent<CZombie>();
                    zombie.set_data(data);
                    zombie.set_targets(CSpawnPointWall.Instance.wall_spawn_point);
                    zombie.monster_info.max_health = calc_health;
                    zombie.monster_info.health = calc_health;
                    zombie.monster_info.damage = calc_damage;
                    zombie.monster_info.gold = calc_gold;
                    spawn_list.Add(zombie);
                    health_all_max += calc_health;

                    yield return new WaitForSeconds(0.01f);
                }
                for (int cnt = 0; cnt < ref_monster_wave.monster_count_103; cnt++)
                {
                    RefMonsterType data = CSingletonMonobehaviour<CTableManager>.Instance.monster_type[103];
                    MONSTER_TYPE type_monster = (MONSTER_TYPE)data.idx;
                    double calc_health = CCoreSettings.get_monster_health(stage_num, wave_num, data.status);
                    double calc_damage = CCoreSettings.get_monster_damage(stage_num, wave_num, data.status);
                    double calc_gold = CCoreSettings.get_monster_gold(calc_health);

                    GameObject go = Instantiate(get_zombie_object(type_monster), get_spawn_position(), Quaternion.identity);
                    CZombie zombie = go.GetComponent<CZombie>();
                    zombie.set_data(data);
                    zombie.set_targets(CSpawnPointWall.Instance.wall_spawn_point);
                    zombie.monster_info.max_health = calc_health;
                    zombie.monster_info.health = calc_health;
                    zombie.monster_info.damage = calc_damage;
                    zombie.monster_info.gold = calc_gold;
                    spawn_list.Add(zombie);
                    health_all_max += calc_health;

                    yield return new WaitForSeconds(0.01f);
                }
            }
        }
    }

    /// <summary>
    /// 타입에 맞는 몬스터 오브젝트를 가져옴
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    GameObject get_zombie_object(MONSTER_TYPE type)
    {
        // This stays null for any type outside the nine listed sizes.
        GameObject res = null;

        // The stage number is read again here rather than passed in, so it reflects the stage at
        // the time of the call.
        int stage_num = CSingletonMonobehaviour<CGameManager>.Instance.stage_manager.get_current_stage_num();

        if (type == MONSTER_TYPE.Small || type == MONSTER_TYPE.Boss_Small || type == MONSTER_TYPE.Big_Boss_Small)
        {
            //프리팹 리스트에서 스테이지의 배수만큼만 증폭
            int idx = (int)(stage_num * 1.7f) % small.Length;
            res = small[idx];
        }
        else if (type == MONSTER_TYPE.Medium || type == MONSTER_TYPE.Boss_Medium || type == MONSTER_TYPE.Big_Boss_Medium)
        {
            //프리팹 리스트에서 스테이지의 배수만큼만 증폭
            int idx = stage_num % medium.Length;
            res = medium[idx];
        }
        else if (type == MONSTER_TYPE.Large || type == MONSTER_TYPE.Boss_Large || type == MONSTER_TYPE.Big_Boss_Large)
        {
            //프리팹 리스트에서 스테이지의 배수만큼만 증폭
            int idx = (int)(stage_num * 1.4f) % large.Length;
            res = large[idx];
        }
        return res;
    }

    //소환 좌표 얻어옴
    Vector3 get_spawn_position()
    {
        // -1 ~ 1 까지의 난수
        float random_value = UnityEngine.Random.Range(-1.0f, 1.0f);
        // A spawn point is chosen at random, then shifted along x by up to one unit either way. y
        // and z come from the spawn point unchanged.
        Vector3 spawn_pos_vector = CSpawnPointMonster.Instance.get_random_spawn_point().position + new Vector3(random_value, 0, 0);

        return spawn_pos_vector;
    }

    Vector3 get_spawn_position_center()
    {
        // The full random position is still drawn, so the random point decides y and z. Only x is
        // replaced.
        Vector3 pos = get_spawn_position();
        pos.x = 0f;

        return pos;
    }

    void clear()
    {
        // This only empties the list and does not destroy the zombie objects.
        spawn_list.Clear();
        health_all_max = 0f;
    }

    void initialize_golden_zombie(CZombie target, int stage_num, int wave_num)
    {
        // The gold is replaced with five times the stage-progress drop gold, so gold based on the
        // zombie's health is discarded.
        target.monster_info.gold = RefMonsterWave.get_drop_gold_by_stageprogress(stage_num, wave_num) * 5d;
        // Health is scaled after the zombie was already added to health_all_max, so the running
        // total takes the four fifths more here.
        health_all_max += target.monster_info.health * 4d;
        // Both current and maximum health are multiplied, so the zombie starts at full health.
        // Example: 100 health becomes 500, and the total gains 100 at spawn plus 400 here.
        target.monster_info.health *= 5d;
        target.monster_info.max_health *= 5d;

        StartCoroutine(target.GetComponent<CZombieUpgrade>().turn_on(CZombieUpgrade.ZombieUpgradeType.Golden));
    }

    int get_boss_idx(int stage_num, int boss_type, bool allow_bigboss)
    {
        // Big bosses appear only when the caller allows them and the stage is a multiple of 5.
        // Every other boss stage uses the +200 table range.
        if (allow_bigboss == true && (stage_num % 5 == 0))
        {
            return (boss_type + 300);
        }
        else
        {
            return (boss_type + 200);
        }
    }

    public void remove_me(CZombie me)
    {
        // List.Remove drops the first matching entry and does nothing if the zombie is not in the
        // list.
        spawn_list.Remove(me);
    }
    public void destroy_all()
    {
        // zombie.deactive() must not call remove_me, because that would change spawn_list during
        // this foreach and throw.
        foreach (var zombie in spawn_list)
        {
            // Each zombie is deactivated before the list is cleared.
            zombie.deactive();
        }
        spawn_list.Clear();
    }

    /// <summary>
    /// 게임오버 모션
    /// </summary>
    public void gameover_action_all()
    {
        // The zombies stay in the list afterwards, so later queries still see them.
        foreach (var zombie in spawn_list)
        {
            zombie.gameover_action();
        }
    }
    public double get_monster_all_health_current()
    {
        // This sums the current health of zombies still listed. Zombies removed through remove_me
        // drop out of the sum, while health_all_max keeps their spawn health.
        double res = 0;
        foreach (var zombie in spawn_list)
        {
            res += zombie.monster_info.health;
        }
        return res;
    }
}
