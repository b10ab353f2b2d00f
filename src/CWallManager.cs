/*
 * Manages the wall. It rebuilds the wall object when the wall level crosses into a new visual
 * tier, regenerates wall health once a second and mana one point per lab-skill interval while they
 * are not full, and computes health, cost and upgrade results from the stored wall level.
 * Regeneration pauses at game over, and each timer resets while its value is full, so regeneration
 * starts a full interval after the value drops. Health and mana live in static members of CWall,
 * and initialize_delegates clears the static delegates.
 */
using UnityEngine;

public class CWallManager : CSubManager {

    public CWall wall
    {
        get;
        private set;
    }

    public delegate void WallUpdateDelegate();
    public static WallUpdateDelegate OnInitializeWallHealth;
    public static WallUpdateDelegate OnRefreshWallHealth;
    public static WallUpdateDelegate OnRefreshWallMana;

    private int cur_wall_number;
    private float hp_healing_timer;
    private float mp_healing_timer;

    private void Awake()
    {
        hp_healing_timer = 1.0f;
        // Reads the lab-skill interval, so the core manager must be available at Awake.
        initialize_mp_healing_timer();
    }

    private void Update()
    {
        GameState state = CSingletonMonobehaviour<CGameManager>.Instance.state;
        if (state == GameState.GAME_OVER)
        {
            return;
        }

        if (CWall.is_health_full() == false)
        {
            hp_healing_timer -= Time.deltaTime;

            if (hp_healing_timer <= 0.0f)
            {
                hp_healing_timer = 1.0f;

                float hero_hp_regen = 0.0f;
                // Sums hp_regen from hero data indices 1 through 9.
                for (int i = 1; i <= 9; ++i)
                {
                    hero_hp_regen += CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data(i).hp_regen;
                }
                float active_skill_hp_regen = CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data().active_skill.hp_regen;
                // The per-second amount comes from max health plus the hero and active-skill regen
                // totals.
                double wall_health_regen = CCoreSettings.get_wall_health_regen(CWall.max_health, hero_hp_regen, active_skill_hp_regen);
                CWall.hp_regen(wall_health_regen);
            }
        }
        else
        {
            hp_healing_timer = 1.0f;
        }

        if (CWall.is_mana_full() == false)
        {
            mp_healing_timer -= Time.deltaTime;
            if (mp_healing_timer <= 0.0f)
            {
                initialize_mp_healing_timer();

                // One mana point is restored each time the lab-skill interval elapses.
                CWall.mp_regen(1);
            }
        }
        else
        {
            initialize_mp_healing_timer();
        }
    }

    public void initialize_mp_healing_timer()
    {
        mp_healing_timer = CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data().lab_skill.mp_regen;
    }

    public void initialize_delegates()
    {
        OnInitializeWallHealth = null;
        OnRefreshWallHealth = null;
        OnRefreshWallMana = null;
    }

    public override void initialize()
    {
        GameObject o = GameObject.Find("zombie_bg_door");
        if (o)
        {
            Destroy(o);
        }

        // Zeroing the current number makes refresh always build a wall, since get_wall_number
        // never returns below 1.
        cur_wall_number = 0;

        refresh();
    }

    public void refresh()
    {
        int wall_number = get_wall_number();

        if (cur_wall_number != wall_number)
        {
            cur_wall_number = wall_number;

            // The previous wall object is destroyed before the new prefab, named wall_N, is placed
            // at the wall spawn point with a zero local position.
            if (wall)
            {
                Destroy(wall.gameObject);
            }

            GameObject o = RSC.Instance(string.Format("wall_{0}", cur_wall_number));
            o.transform.SetParent(CSpawnPointWall.Instance.wall_spawn_point, false);
            o.transform.localPosition = Vector3.zero;

            wall = o.GetComponent<CWall>();
            wall.initialize();
            wall.refresh();
        }
    }

    public double get_wall_health()
    {
        double health = 1.0;

        int wall_level = CSingletonMonobehaviour<CDataManager>.Instance.user.wall.level;
        health = CCoreSettings.get_wall_health(wall_level);

        return health;
    }

    public double get_wall_health_per_levelup()
    {
        double health = 1.0;

        int wall_level = CSingletonMonobehaviour<CDataManager>.Instance.user.wall.level;
        // Capped at level 9999, where the difference, and so the gain shown, becomes 0.
        int next_wall_level = Mathf.Min(wall_level + 1, 9999);
        health = CCoreSettings.get_wall_health(next_wall_level) - CCoreSettings.get_wall_health(wall_level);

        return health;
    }

    public double get_wall_upgrade_cost()
    {
        double cost = 0.0f;

        int wall_level = CSingletonMonobehaviour<CDataManager>.Instance.user.wall.level;
        cost = CCoreSettings.get_hero_upgrade_cost(wall_level);

        return cost;
    }

    public bool can_upgrade()
    {
        bool can_upgrade = false;
        // Upgrading is allowed while the wall level is below 9999 and the gold covers the cost.
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.wall.level < 9999)
        {
            double cost = get_wall_upgrade_cost();
            if (cost <= CSingletonMonobehaviour<CDataManager>.Instance.user.gold)
            {
                can_upgrade = true;
            }
        }

        return can_upgrade;
    }

    /// <summary>
    /// upgrade does not itself check can_upgrade.
    /// </summary>
    public void upgrade()
    {
        // 소모 재화 차감
        double cost = get_wall_upgrade_cost();
        CSingletonMonobehaviour<CDataManager>.Instance.user.add_gold(-cost);

        // 방벽 레벨 업
        CSingletonMonobehaviour<CDataManager>.Instance.user.wall.level++;

        // 방벽 체력 계산
        double wall_health = CCoreSettings.get_wall_health(CSingletonMonobehaviour<CDataManager>.Instance.user.wall.level);
        // Current health rises by the same amount as max health, keeping the missing health fixed:
        // max 1000 with 700 left becomes max 1200 with 900.
        if (CWall.max_health != wall_health)
        {
            double diff = wall_health - CWall.max_health;
            CWall.health = CWall.health + diff;
            CWall.max_health = wall_health;
        }

        // 방벽 마나 계산
        int wall_mana = CCoreSettings.get_wall_mana(CSingletonMonobehaviour<CDataManager>.Instance.user.wall.level);
        if (CWall.max_mana != wall_mana)
        {
            int diff = wall_mana - CWall.max_mana;
            // The mana increase is added to game_data.resource, while only the max is changed on
            // CWall.
            CSingletonMonobehaviour<CDataManager>.Instance.game_data.resource += diff;
            CWall.max_mana = wall_mana;
        }
    }

    public int get_wall_number()
    {
        // One wall tier per 60 levels, capped at 6: level 59 gives 1, 60 gives 2, and 300 or more
        // gives 6.
        int wall_number = 1 + CSingletonMonobehaviour<CDataManager>.Instance.user.wall.level / 60;
        if (wall_number > 6)
        {
            wall_number = 6;
        }

        return wall_number;
    }

    public float get_mana_full_time()
    {
        float time = 0.0f;

        int mana_diff = CWall.get_max_mana() - CWall.get_current_mana();
        if (mana_diff > 0)
        {
            // One point is left out because the running timer covers it: max 10, current 7,
            // interval 3 and 1.2 s left give 2 × 3 + 1.2 = 7.2 seconds. When mana is full, the
            // result is the timer's remaining time.
            --mana_diff;
        }
        time = mana_diff * CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data().lab_skill.mp_regen + mp_healing_timer;

        return time;
    }
}
