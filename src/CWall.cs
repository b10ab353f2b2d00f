/*
 * Keeps wall health and mana as shared static values and switches the wall's visible model between
 * intact and broken. Health lives in static fields that refresh fills from the user's wall level.
 * Mana is stored in CDataManager game_data.resource and capped by max_mana. Each change raises the
 * matching CWallManager events so that listeners can redraw. Instance methods handle visuals and
 * sound, while the static methods let any code regen, damage or read the values. Once health
 * reaches zero, the game state is switched to OVER.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class CWall : MonoBehaviour
{
    public enum WallState : byte
    {
        Normal,
        Broken
    }

    #region serializable_field
    [SerializeField]
    Animation anim;
    [SerializeField]
    AudioSource audio;
    [SerializeField]
    AudioClip hit_sound;
    [SerializeField]
    CHitInteraction hit_interaction;

    [SerializeField]
    protected GameObject orign_object;
    [SerializeField]
    protected GameObject broken_object;

    [SerializeField]
    protected WallState wall_state;
    #endregion

    //hp property
    public static double health;
    public static double max_health;

    //mp property
    public static int max_mana;

    /// <summary>
    /// Shows the intact model and hides the broken one; subclasses extend this.
    /// </summary>
    public virtual void initialize()
    {
        orign_object.SetActive(true);
        broken_object.SetActive(false);

        wall_state = WallState.Normal;
    }

    private void Update()
    {
        // At or below 30% health the broken model is shown, and healing above 30% switches back.
        // For example, with max 1000 and health 300 the ratio is 0.3, so the wall turns broken.
        // The state check makes each swap happen only once per crossing.
        if(get_health_percent() <= 0.3f)
        {
            if (wall_state == WallState.Normal)
            {
                orign_object.SetActive(false);
                broken_object.SetActive(true);
                wall_state = WallState.Broken;
            }
        }
        else
        {
            if(wall_state == WallState.Broken)
            {
                orign_object.SetActive(true);
                broken_object.SetActive(false);
                wall_state = WallState.Normal;
            }
        }
    }

    /// <summary>
    /// refresh must run before the percent and full checks give sensible results, because it sets
    /// the maxima they divide by and compare against. It fills health to the maximum but leaves the
    /// current mana as it is.
    /// </summary>
    public void refresh()
    {
        int wall_level = CSingletonMonobehaviour<CDataManager>.Instance.user.wall.level;

        max_health = CCoreSettings.get_wall_health(wall_level);
        health = max_health;

        max_mana = CCoreSettings.get_wall_mana(wall_level);

        if (CWallManager.OnInitializeWallHealth != null)
            CWallManager.OnInitializeWallHealth();
        if (CWallManager.OnRefreshWallHealth != null)
            CWallManager.OnRefreshWallHealth();
        if (CWallManager.OnRefreshWallMana != null)
            CWallManager.OnRefreshWallMana();
    }

    public virtual void on_damage(double damage, float from_x=0)
    {
        // During WAIT, damage is ignored entirely and does not change health.
        if (CSingletonMonobehaviour<CGameManager>.Instance.state == GameState.WAIT) return;

        health -= damage;
        if (health <= 0)
        {
            health = 0;
            CSingletonMonobehaviour<CGameManager>.Instance.state = GameState.OVER;
        }
        else
        {
            // The hit effect plays only when the wall survives the hit.
            StartCoroutine(hit_interaction.turn_on());
        }

        if (CWallManager.OnRefreshWallHealth != null)
            CWallManager.OnRefreshWallHealth();
    }

    public virtual void broken()
    {
        Debug.Log("broken");

        // Every piece gets the same impulse along one fixed direction, so the pieces are all
        // thrown the same way.
        float magnitude = 4000;
        orign_object.SetActive(false);
        broken_object.SetActive(true);
        Rigidbody[] broken_rigidbodys = broken_object.GetComponentsInChildren<Rigidbody>();

        for (int i = 0; i < broken_rigidbodys.Length; ++i)
        {
            Vector3 direction = Quaternion.Euler(40.58921f, 180f, 0f) * Vector3.forward;
            broken_rigidbodys[i].isKinematic = false;
            broken_rigidbodys[i].AddForce(direction * magnitude, ForceMode.Impulse);
        }
    }

    public void shake()
    {
        if (CSingletonMonobehaviour<CGameManager>.Instance.state == GameState.WAIT) return;

        anim.Play();
        if (!GameOption.is_mute_sound_fx())
            audio.PlayOneShot(hit_sound, GameOption.sound_fx_volume());
    }

    #region hp_method
    public static void hp_regen(double regen_amount)
    {
        // The += updates health first and Math.Min then caps it. For example, 90 + 20 with max 100
        // gives 110, which is capped to 100.
        health = Math.Min(health += regen_amount, max_health);

        if (CWallManager.OnInitializeWallHealth != null)
            CWallManager.OnInitializeWallHealth();

        if (CWallManager.OnRefreshWallHealth != null)
            CWallManager.OnRefreshWallHealth();
    }

    /// <summary>
    /// Unlike on_damage, this lowers health even during WAIT; only the switch to OVER is skipped
    /// then.
    /// </summary>
    public static void take_damage(double damage)
    {
        health -= damage;

        if (health <= 0)
        { 
            health = 0;
            if (CSingletonMonobehaviour<CGameManager>.Instance.state != GameState.WAIT)
                CSingletonMonobehaviour<CGameManager>.Instance.state = GameState.OVER;
        }

        if (CWallManager.OnRefreshWallHealth != null)
            CWallManager.OnRefreshWallHealth();
    }

    public static double get_current_health()
    {
        return health;
    }

    public static double get_max_health()
    {
        return max_health;
    }
    #endregion

    #region mp_method
    public static void mp_regen(int regen_amount)
    {
        // Adds to the stored resource and then caps it at max_mana. For example, 110 + 20 with max
        // 120 gives 120.
        CSingletonMonobehaviour<CDataManager>.Instance.game_data.resource = Math.Min(CSingletonMonobehaviour<CDataManager>.Instance.game_data.resource += regen_amount, max_mana);

        if (CWallManager.OnRefreshWallMana != null)
            CWallManager.OnRefreshWallMana();
    }

    /// <summary>
    /// Floors at zero instead of going negative; no mana refresh event is raised here.
    /// </summary>
    public static void use_mana(int amount)
    {
        CSingletonMonobehaviour<CDataManager>.Instance.game_data.resource -= amount;

        if (CSingletonMonobehaviour<CDataManager>.Instance.game_data.resource < 0)
            CSingletonMonobehaviour<CDataManager>.Instance.game_data.resource = 0;
    }

    public static int get_current_mana()
    {
        return CSingletonMonobehaviour<CDataManager>.Instance.game_data.resource;
    }

    public static int get_max_mana()
    {
        return max_mana;
    }
    #endregion

    #region etc
    public static float get_health_percent()
    {
        // Returns the ratio of current to maximum health. While max_health is still 0 the division
        // gives a non-finite result.
        return (float)(health / max_health);
    }
    public static float get_mana_percent()
    {
        // The values are cast to float so the division is not an integer division. For example, 30
        // out of 120 gives 0.25.
        float current_mana = CSingletonMonobehaviour<CDataManager>.Instance.game_data.resource;
        float max_mana = CWall.max_mana;

        return current_mana / max_mana;
    }

    public static bool is_health_full()
    {
        return health >= max_health ? true : false;
    }

    public static bool is_mana_full()
    {
        return CSingletonMonobehaviour<CDataManager>.Instance.game_data.resource >= max_mana ? true : false;
    }
    #endregion
}
