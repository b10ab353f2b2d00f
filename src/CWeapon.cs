using UnityEngine;

/// <summary>
/// The weapon a hero holds, mounted from its item by CCharacterMountInfo. Every tap is counted: a
/// shot needs attack_count taps, and an empty magazine needs reload_count taps before reload fills
/// it again. Shots leave from shoot_point through the projectile pool. An attached grenade launcher
/// (grenade_count grenades per magazine) fires evenly spread over the magazine.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class CWeapon : MonoBehaviour
{
    //========== [멤버 변수 선언부]
    /// <summary>
    /// Where projectiles leave; CCharacter replaces it with its own point once mounted.
    /// </summary>
    public Transform shoot_point;

    /// <summary>
    /// Projectile per effect type (0 plain, 1 cooling). An empty slot uses the projectile of the
    /// weapon's bullet type.
    /// </summary>
    [SerializeField] private GameObject[] projectile;
    [SerializeField] private AudioClip shot_sound;
    [SerializeField] private AudioClip reload_sound;

    /// <summary>
    /// The grenade launcher fires the bullet type of this item (the basic grenade launcher).
    /// </summary>
    private const int GRENADE_LAUNCHER_ITEM_IDX = 10700001;

    public CCoreManager.HeroData ref_core_data { get; private set; }
    public RefItemList ref_item { get; private set; }

    private int weapon_idx;
    private int bullet_count;
    private int tap_count;
    private bool reload_state;
    private Vector3 target;

    private int grenade_left;
    private int shots_since_grenade;

    private AudioSource audio_source;
    //==========



    //========== [초기화]
    void Awake()
    {
        audio_source = GetComponent<AudioSource>();
        if (shoot_point == null)
        {
            shoot_point = transform.Find("shoot_point");
        }
        if (projectile == null)
        {
            projectile = new GameObject[0];
        }
    }

    /// <summary>
    /// ref_core_data is the hero's live data in CCoreManager, so equipment and skill changes reach
    /// the weapon without another call. The weapon starts loaded.
    /// </summary>
    public void initialize(int hero_idx, int weapon_idx)
    {
        this.weapon_idx = weapon_idx;
        ref_core_data = CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data(hero_idx);
        ref_item = RefItemList.get_item(weapon_idx);
        target = transform.position + transform.forward;

        reload();
    }
    //==========



    //========== [탭, 장전]
    public void add_tap_count()
    {
        ++tap_count;
    }

    public int get_tap_count()
    {
        return tap_count;
    }

    public int get_bullet_count()
    {
        return bullet_count;
    }

    public bool is_reload_state()
    {
        return reload_state;
    }

    /// <summary>
    /// Example: a reload_count of 2.5 needs 3 taps after the magazine ran empty.
    /// </summary>
    public bool can_reload()
    {
        return reload_state && Mathf.CeilToInt(ref_core_data.reload_count) <= tap_count;
    }

    /// <summary>
    /// Fills the magazine (at least one round) and the grenade launcher, and clears the tap count.
    /// Also used to refill a magazine that is not empty, as after a boss.
    /// </summary>
    public void reload()
    {
        bullet_count = Mathf.Max(1, (int)ref_core_data.ammo);
        grenade_left = (int)ref_core_data.grenade_count;
        shots_since_grenade = 0;
        tap_count = 0;
        reload_state = false;
    }
    //==========



    //========== [사격]
    public void set_target(Vector3 attack_to)
    {
        target = attack_to;
    }

    /// <summary>
    /// Example: an attack_count of 2 fires on every second tap.
    /// </summary>
    public bool can_attack()
    {
        return reload_state == false && 0 < bullet_count && Mathf.CeilToInt(ref_core_data.attack_count) <= tap_count;
    }

    /// <summary>
    /// Fires one round at the target. The last round puts the weapon in reload state.
    /// </summary>
    public void shoot(int effect_type, DamageInfo info)
    {
        GameObject prefab = null;
        if (0 <= effect_type && effect_type < projectile.Length)
        {
            prefab = projectile[effect_type];
        }
        if (prefab == null)
        {
            prefab = RSC.Get(RefBulletType.get_bullet_type_by_weapon_idx(weapon_idx).name);
        }

        launch(prefab, info, RefBulletType.get_bullet_type_by_weapon_idx(weapon_idx), ref_core_data.accuracy);

        --bullet_count;
        ++shots_since_grenade;
        tap_count = 0;

        if (bullet_count <= 0)
        {
            bullet_count = 0;
            reload_state = true;
        }
    }

    /// <summary>
    /// A launcher with n grenades fires after every (magazine / n) shots, e.g. a 30 round magazine
    /// and 3 grenades fire on shots 10, 20 and 30.
    /// </summary>
    public bool can_attack_grenade_launcher()
    {
        if (grenade_left <= 0)
        {
            return false;
        }

        int interval = Mathf.Max(1, (int)(ref_core_data.ammo / ref_core_data.grenade_count));
        return interval <= shots_since_grenade;
    }

    public void shoot_grenade_launcher(DamageInfo info)
    {
        RefBulletType grenade = RefBulletType.get_bullet_type_by_weapon_idx(GRENADE_LAUNCHER_ITEM_IDX);
        launch(RSC.Get(grenade.name), info, grenade, 0f);

        --grenade_left;
        shots_since_grenade = 0;
    }

    /// <summary>
    /// Takes a projectile from the pool at shoot_point and sends it at the target at the bullet's
    /// speed, turned by up to accuracy degrees either way (a lower accuracy spreads less); a grenade
    /// (track type 2) goes on the arc that brings it down at the target's distance. It goes back to
    /// the pool once it has flown the hero's range, if nothing took it back earlier.
    /// </summary>
    private void launch(GameObject prefab, DamageInfo info, RefBulletType bullet, float accuracy)
    {
        float speed = bullet.speed;
        Vector3 direction = target - shoot_point.position;
        direction.y = 0f;
        float flight_time = Mathf.Max(direction.magnitude, 1f) / Mathf.Max(speed, 1f);
        if (direction == Vector3.zero)
        {
            direction = transform.forward;
        }
        direction = Quaternion.Euler(0f, UnityEngine.Random.Range(-accuracy, accuracy), 0f) * direction.normalized;

        GameObject obj = FastPoolManager.GetPool(prefab, true).FastInstantiate(null);
        obj.transform.position = shoot_point.position;
        obj.transform.rotation = Quaternion.LookRotation(direction);

        CProjectile proj = obj.GetComponent<CProjectile>();
        proj.initialize(info, prefab.name);
        Vector3 velocity = direction * speed;
        if (bullet.track_type == 2)
        {
            velocity.y = (target.y - shoot_point.position.y) / flight_time - Physics.gravity.y * flight_time / 2f;
        }
        obj.GetComponent<Rigidbody>().velocity = velocity;
        proj.set_duration(Mathf.Max(ref_core_data.range, 1f) / Mathf.Max(speed, 1f));
    }
    //==========



    //========== [사운드]
    public void play_shot_sound()
    {
        play_sound(shot_sound);
    }

    public void play_reload_sound()
    {
        play_sound(reload_sound);
    }

    private void play_sound(AudioClip clip)
    {
        if (clip == null || GameOption.is_mute_sound_fx())
        {
            return;
        }
        audio_source.PlayOneShot(clip, GameOption.sound_fx_volume());
    }
    //==========
}
