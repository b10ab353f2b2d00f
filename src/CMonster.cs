/*
 * Defines the shared shape of monsters: a state enum, serializable stat, animation-name and sound
 * blocks, and abstract hooks that a subclass such as CZombie fills in. Static queries pick zombies
 * from the spawn manager by their distance to a point. Crowd-control components live here too:
 * burn deals damage over time and freeze slows movement and animation, each recolouring the body
 * while active and switching itself off when its timer runs out. Callers are expected to use
 * refresh_duration rather than turn_on while an effect is already playing, since turn_on recaches
 * the colours it overwrites.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public abstract class CMonster : MonoBehaviour {

    public enum MonsterState
    {
        Idle,
        Chase,
        KnockDown,
        Attack,
        Death,
        Wait,
    }

    [System.Serializable]
    public class MonsterInfo
    {
        public double max_health;
        public double health;
        public double damage;
        public double gold;
        public float move_speed;
        public float attack_range;
        public float attack_delay_time;
        public float attack_rate_time;
        public float knockdown_duration;
    }

    [System.Serializable]
    public class MonsterAnimations
    {
        public string spawn;
        public string idle;
        public string walk;
        public string run;
        public string knockdown;
        public string attack;
        public string death;
        public string headshot;
    }

    [System.Serializable]
    public class MonsterSoundFX
    {
        public AudioSource audio;
        public AudioClip walk;
        public AudioClip run;
        public AudioClip attack;
        public AudioClip death;
    }

    public MonsterState monster_state;
    public MonsterInfo monster_info;
    public MonsterAnimations monster_animations;
    public MonsterSoundFX monster_sound_fx;

    public abstract void set_targets(Transform target);
    public abstract void on_damage(DamageInfo info);
    public abstract void on_knockdown();
    protected abstract void initialize();
    protected abstract void spawn();
    protected abstract void idle();
    protected abstract void chase();
    protected abstract void knockdown();
    protected abstract void attack();
    protected abstract void death();

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        // Draws the attack range around the monster when it is selected in the editor.
        Gizmos.DrawWireSphere(transform.position, monster_info.attack_range);
    }

    /// <summary>
    /// Compares each zombie's hit_point, not its root, against the radius inclusively, so with
    /// radius 2 a hit point exactly 2 away is returned. Each call builds a new array, which may be
    /// empty.
    /// </summary>
    public static CZombie[] OverlapSphere(Vector3 position, float radius)
    {
        List<CZombie> monster_list = new List<CZombie>();
        foreach (CZombie zombie in CSingletonMonobehaviour<CGameManager>.Instance.spawn_manager.get_monster_all_v2())
        {
            float distance = Vector3.Distance(zombie.hit_point.position, position);
            if (distance <= radius)
            {
                monster_list.Add(zombie);
            }
        }

        return monster_list.ToArray();
    }

    public static CZombie[] OverlapSphereIgnoreY(Vector3 position, float radius)
    {
        List<CZombie> monster_list = new List<CZombie>();

        // Flattening both points to y = 0 measures range on the ground plane: a point at (0,5,0)
        // and a hit point at (1,0,0) are 1 apart here, though about 5.1 apart in 3D.
        position.y = 0.0f;
        foreach (CZombie zombie in CSingletonMonobehaviour<CGameManager>.Instance.spawn_manager.get_monster_all_v2())
        {
            Vector3 zombie_pos = zombie.hit_point.position;
            zombie_pos.y = 0.0f;
            float distance = Vector3.Distance(zombie_pos, position);
            if (distance <= radius)
            {
                monster_list.Add(zombie);
            }
        }

        return monster_list.ToArray();
    }
}

public abstract class CCrowdControl : MonoBehaviour
{
    [SerializeField]
    protected CZombie target;

    public abstract bool is_playing();
    public abstract void turn_on();
    public abstract void turn_off();
    public abstract void refresh_duration();
}

public class CCrowdControlBurn : CCrowdControl
{
    /// <summary>
    /// Burn lasts 5 seconds from the last turn_on or refresh.
    /// </summary>
    private const float DefaultDration = 5.0f;

    [SerializeField]
    private Renderer body;
    [SerializeField]
    private Color body_color;
    [SerializeField]
    private Color body_emission;
    [SerializeField]
    private ParticleSystem effect;

    bool is_burn;
    float time;

    float attack_rate;

    Color cache_color;
    Color cache_emission;

    public override bool is_playing()
    {
        return is_burn;
    }

    public override void turn_on()
    {
        is_burn = true;
        time = DefaultDration;

        effect.gameObject.SetActive(true);
        // Restoring the hit flash's original materials first means that, if body is one of those
        // renderers, the colours are read from and written to its own material rather than the
        // flash material.
        target.hit_interaction.turn_off();
        // Each colour is cached and replaced only when the shader has that property, and turn_off
        // restores it under the same check.
        if (body.material.HasProperty("_Color"))
        {
            cache_color = body.material.GetColor("_Color");
            body.material.SetColor("_Color", body_color);
        }
        if (body.material.HasProperty("_EmissionColor"))
        {
            cache_emission = body.material.GetColor("_EmissionColor");
            body.material.SetColor("_EmissionColor", body_emission);
        }
    }

    public override void turn_off()
    {
        is_burn = false;
        time = 0.0f;

        effect.gameObject.SetActive(false);
        target.hit_interaction.turn_off();
        if (body.material.HasProperty("_Color"))
        {
            body.material.SetColor("_Color", cache_color);
        }
        if (body.material.HasProperty("_EmissionColor"))
        {
            body.material.SetColor("_EmissionColor", cache_emission);
        }
    }

    public override void refresh_duration()
    {
        time = DefaultDration;
    }

    private void Update()
    {
        if (is_burn)
        {
            // attack_rate accumulates frame time and triggers one damage tick each time it reaches
            // 0.95 seconds, then restarts from zero, so any time past 0.95 is dropped.
            attack_rate += Time.deltaTime;
            if (attack_rate >= 0.95f)
            {
                add_damage();
                attack_rate = 0.0f;
            }
            time -= Time.deltaTime;

            // When the countdown is spent, turn_off restores the cached colours and hides the
            // effect.
            if (time <= 0.0f)
            {
                turn_off();
            }
        }
    }

    private void add_damage()
    {
        if (target == null)
        {
            return;
        }

        // Each tick removes 5% of current health, at least 1: 200 health loses 10, while 10 health
        // gives 0.5, which is raised to 1.
        double damage = System.Math.Max(target.monster_info.health * 0.05f, 1);
        // The hit carries only false flags, zeros and a zero vector through the target's normal
        // on_damage path.
        target.on_damage(new DamageInfo(damage, false, false, false, 0, 0.0f, Vector3.zero));
    }
}

public class CCrowdControlFreeze : CCrowdControl
{
    /// <summary>
    /// Freeze lasts 3 seconds from the last turn_on or refresh.
    /// </summary>
    private const float DefaultDration = 3.0f;

    [SerializeField]
    private Renderer body;
    [SerializeField]
    private Color body_color;
    [SerializeField]
    private Color body_emission;
    [SerializeField]
    private ParticleSystem effect;

    bool is_freeze;
    float time;

    Color cache_color;
    Color cache_emission;
    float cache_speed;
    float cache_run_speed;

    public override bool is_playing()
    {
        return is_freeze;
    }

    public override void turn_on()
    {
        is_freeze = true;
        time = DefaultDration;

        effect.gameObject.SetActive(true);
        // Halves movement and the run and attack animations; turn_off puts back the speeds
        // cached here and an attack animation speed of 1.
        cache_speed = target.agent.speed;
        cache_run_speed = target.anim[target.monster_animations.run].speed;
        // The halved speed comes from the base move_speed, not the current agent speed: base 4
        // with a cached 4.8 gives 2 while frozen, and turn_off brings back 4.8.
        target.agent.speed = target.monster_info.move_speed * 0.5f;
        target.anim[target.monster_animations.run].speed = 0.5f;
        target.anim[target.monster_animations.attack].speed = 0.5f;
        target.hit_interaction.turn_off();
        if (body.material.HasProperty("_Color"))
        {
            cache_color = body.material.GetColor("_Color");
            body.material.SetColor("_Color", body_color);
        }
        if (body.material.HasProperty("_EmissionColor"))
        {
            cache_emission = body.material.GetColor("_EmissionColor");
            body.material.SetColor("_EmissionColor", body_emission);
        }
    }

    public override void turn_off()
    {
        is_freeze = false;
        time = 0.0f;

        effect.gameObject.SetActive(false);
        // The cached speeds keep the random speed ratio set in initialize for regular zombies.
        target.agent.speed = cache_speed;
        target.anim[target.monster_animations.run].speed = cache_run_speed;
        target.anim[target.monster_animations.attack].speed = 1.0f;
        target.hit_interaction.turn_off();
        if (body.material.HasProperty("_Color"))
        {
            body.material.SetColor("_Color", cache_color);
        }
        if (body.material.HasProperty("_EmissionColor"))
        {
            body.material.SetColor("_EmissionColor", cache_emission);
        }
    }

    public override void refresh_duration()
    {
        time = DefaultDration;
    }

    private void Update()
    {
        if (is_freeze)
        {
            // Counts down from 3 seconds, and refresh_duration pushes it back to 3.
            time -= Time.deltaTime;

            if (time <= 0.0f)
            {
                turn_off();
            }
        }
    }
}
