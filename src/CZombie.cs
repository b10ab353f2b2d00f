/*
 * Implements the zombie monster. set_data and set_targets prepare stats, speed, scale and HUD
 * anchors, and Start then plays the run animation and starts a per-frame coroutine that stops to
 * attack within range of the target and otherwise runs. Hits go through on_damage, which applies
 * burn and freeze interactions, weapon-type multipliers, random spread, HUD numbers, knockback and
 * death. Death hands out gold, may signal an item drop, removes the zombie from the spawn manager
 * and destroys it after a delay; deactive and gameover_action are the other exits. Animation
 * events call on_footstep and on_attack.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class CZombie : CMonster {

    MONSTER_TYPE         monster_type;
    public RefMonsterType ref_data { get; private set; }
    Transform            my_transform;

    public Transform     hit_point;

    public NavMeshAgent  agent;
    public Animation     anim;
    public CPartsOfBody[] parts_of_body;
    public CHitInteraction hit_interaction;
    public CDissolve dissolve;

    Transform            target;
    public bool is_death { get; private set; }
    float spawn_time;

    /// <summary>
    /// Seconds between death and destruction, during which the dissolve plays.
    /// </summary>
    float destroy_time = 3.0f;

    // UI
    Transform root_hud_damage;
    Transform root_hud_gold;
    Transform root_hud_health;

    HUDHealth hud_health;

    // CC기
    public CCrowdControlBurn cc_burn;
    public CCrowdControlFreeze cc_freeze;

    private void Start()
    {
        // set_data and set_targets need to have run before this, since routine_update uses
        // my_transform and target from them.
        spawn();

        StopAllCoroutines();
        // Started by name so that death, deactive and gameover_action can stop it with
        // StopCoroutine and the same string.
        StartCoroutine("routine_update");
    }

    private IEnumerator routine_update()
    {
        while (is_death == false)
        {
            if (monster_state == MonsterState.KnockDown)
            {
                agent.Stop();
            }
            else
            {
                // Range is measured only along z, as the zombie's z minus the target's, so x
                // offsets do not matter.
                float distance = my_transform.position.z - target.position.z;
                if (distance <= monster_info.attack_range)
                {
                    agent.Stop();
                    anim.Play(monster_animations.attack);
                }
                else
                {
                    agent.Resume();
                    anim.Play(monster_animations.run);
                }
            }

            // 체력바 갱신 (HUD가 카메라 움직임을 따라다니지못해서 생긴 처리)
            Vector2 pos = Camera.main.WorldToViewportPoint(root_hud_health.position);
            // The bar's anchor is projected through the main camera into viewport space and back
            // out through the HUD camera, every frame.
            hud_health.transform.position = HUDRoot.hud_camera.ViewportToWorldPoint(pos);

            yield return null;
        }
    }

    public void set_data(RefMonsterType data)
    {
        ref_data = data;
        // The table index is cast straight to MONSTER_TYPE, which initialize uses to choose
        // between regular and boss setup.
        monster_type = (MONSTER_TYPE)data.idx;

        initialize();
    }

    public override void set_targets(Transform target)
    {
        this.target = target;
    }

    public override void on_damage(DamageInfo info)
    {
        // Hits are ignored in the WAIT game state and after death.
        if (CSingletonMonobehaviour<CGameManager>.Instance.state == GameState.WAIT)
        {
            return;
        }

        if (is_death)
        {
            return;
        }

        // 속성에 의한 추가 처리
        if (info.burn)
        {
            // Burning a frozen zombie ends the freeze and turns the hit into a critical at ten
            // times the damage, so 50 becomes 500; freezing a burning one does the same with the
            // roles swapped.
            if (cc_freeze.is_playing())
            {
                cc_freeze.turn_off();
                info.critical = true;
                info.damage = info.damage * 10.0;
            }
            // A running effect only has its timer reset, so turn_on never recaches colours it has
            // already replaced.
            if (cc_burn.is_playing())
            {
                cc_burn.refresh_duration();
            }
            else
            {
                cc_burn.turn_on();
            }
        }
        if (info.freeze)
        {
            if (cc_burn.is_playing())
            {
                cc_burn.turn_off();
                info.critical = true;
                info.damage = info.damage * 10.0;
            }
            if (cc_freeze.is_playing())
            {
                cc_freeze.refresh_duration();
            }
            else
            {
                cc_freeze.turn_on();
            }
        }

        // 무기에 대한 공격 타입 보정치 적용
        float attack_type_damage = 1.0f;
        RefBulletType ref_bullet = null;
        // Weapon index 0 keeps the multiplier at 1, as does a bullet whose attack_type is not 1, 2
        // or 3.
        if (info.weapon_idx != 0)
        {
            ref_bullet = RefBulletType.get_bullet_type_by_weapon_idx(info.weapon_idx);
            if (ref_bullet != null)
            {
                if (ref_bullet.attack_type == 1)
                {
                    attack_type_damage = ref_data.attacked_damage_1;
                }
                else if (ref_bullet.attack_type == 2)
                {
                    attack_type_damage = ref_data.attacked_damage_2;
                }
                else if (ref_bullet.attack_type == 3)
                {
                    attack_type_damage = ref_data.attacked_damage_3;
                }
            }
        }

        // data랜덤, critical
        double damage = info.damage * attack_type_damage * (1 + Random.Range(-0.05f, 0.05f));
        // Damage is the hit times the type multiplier times a ±5% spread: 100 with multiplier 1.5
        // lands between 142.5 and 157.5 before this subtraction.
        monster_info.health -= damage;

        HUDDamage hud_damage = FastPoolManager.GetPool(RSC.Get("HUD_damage"), true).FastInstantiate(null).GetComponent<HUDDamage>();
        // Weapon index 0 marks damage over time, shown as DOT one unit higher; otherwise the label
        // shows whether the multiplier weakened, strengthened or left the hit unchanged.
        if (info.weapon_idx == 0)
        {
            hud_damage.show(HUDDamage.Type.DOT, info.critical, CCurrencyConverter.get_currency_into_string(damage), root_hud_damage.position + new Vector3(0.0f, 1.0f, 0.0f));
        }
        else if(attack_type_damage < 1.0f)
        {
            hud_damage.show(HUDDamage.Type.Less, info.critical, CCurrencyConverter.get_currency_into_string(damage), root_hud_damage.position);
        }
        else if (1.0f < attack_type_damage)
        {
            hud_damage.show(HUDDamage.Type.More, info.critical, CCurrencyConverter.get_currency_into_string(damage), root_hud_damage.position);
        }
        else
        {
            hud_damage.show(HUDDamage.Type.Normal, info.critical, CCurrencyConverter.get_currency_into_string(damage), root_hud_damage.position);
        }

        // death
        if (monster_info.health <= 0.0f)
        {
            // Health is clamped to zero, and death is reached only once, because later hits return
            // early on is_death.
            monster_info.health = 0.0f;
            monster_state = MonsterState.Death;
            death();
        }
        else
        {
            // The hit flash runs only on surviving hits; a killing hit uses the dissolve instead.
            StartCoroutine(hit_interaction.turn_on());

            // knockback
            if (ref_bullet != null)
            {
                // Knockback is bullet knockback minus this type's resistance, floored at 0 and
                // scaled by 0.1: 300 against 100 gives a velocity of 20 along the force direction.
                float knockback = Mathf.Max(ref_bullet.knockback - ref_data.knockback_regist, 0.0f) * 0.1f;
                if (knockback != 0.0f)
                {
                    agent.velocity = info.force_direction * knockback;
                }
            }

            // The gauge takes health as a fraction of max health, so 30 of 120 gives 0.25.
            hud_health.set_health_gauge((float)(monster_info.health / monster_info.max_health));
        }
    }

    public override void on_knockdown()
    {
        if (is_death)
        {
            return;
        }
        // A knockdown already in progress is not restarted or extended.
        if (monster_state == MonsterState.KnockDown)
        {
            return;
        }

        monster_state = MonsterState.KnockDown;
        anim.Play(monster_animations.knockdown);

        // Uses a fixed base of 500 against the resistance and pushes along world +z: resistance
        // 200 gives a speed of 30.
        float knockback = Mathf.Max(500f - ref_data.knockback_regist, 0.0f) * 0.1f;
        if (knockback != 0.0f)
        {
            agent.velocity = Vector3.forward * knockback;
        }

        StopCoroutine("routine_knockdown");
        StartCoroutine("routine_knockdown");
    }

    private IEnumerator routine_knockdown()
    {
        // After knockdown_duration the state returns to Idle, and routine_update resumes moving or
        // attacking.
        yield return new WaitForSeconds(monster_info.knockdown_duration);
        monster_state = MonsterState.Idle;
    }

    protected override void initialize()
    {
        // Regular types get a random speed ratio of 0.75 to 1.25, shared by the run animation and
        // the agent: ratio 0.8 with move_speed 5 gives 4.
        if (monster_type == MONSTER_TYPE.Small || monster_type == MONSTER_TYPE.Medium || monster_type == MONSTER_TYPE.Large)
        {
            my_transform = transform;

            float speed_ratio = Random.Range(0.75f, 1.25f);
            anim[monster_animations.run].speed = speed_ratio;
            agent.speed = monster_info.move_speed * speed_ratio;
            // The destination keeps the zombie's x and sends it to z = 0 at ground height.
            agent.SetDestination(new Vector3(transform.position.x, 0.0f, 0.0f));
        }
        else
        {
            // boss 몬스터 스케일링
            float scale_ratio = 1.0f;
            if (monster_type == MONSTER_TYPE.Boss_Small)
            {
                scale_ratio = 2.4f;
            }
            else if (monster_type == MONSTER_TYPE.Big_Boss_Small)
            {
                scale_ratio = 2.8f;
            }
            else if (monster_type == MONSTER_TYPE.Boss_Medium)
            {
                scale_ratio = 1.8f;
            }
            else if (monster_type == MONSTER_TYPE.Big_Boss_Medium)
            {
                scale_ratio = 2.2f;
            }
            else if (monster_type == MONSTER_TYPE.Boss_Large)
            {
                scale_ratio = 1.4f;
            }
            else if (monster_type == MONSTER_TYPE.Big_Boss_Large)
            {
                scale_ratio = 1.6f;
            }
            // Bosses grow by the ratio and their attack range grows with them; an unlisted type
            // keeps ratio 1.
            transform.localScale *= scale_ratio;
            monster_info.attack_range *= scale_ratio;

            // This model uses different clip names for run and attack, so they are swapped in by
            // the object's name.
            if (anim.name == "zombie_char_small_c")
            {
                monster_animations.run = "zombie_char_small_c_mot003";
                monster_animations.attack = "zombie_char_small_c_mot007";
            }

            my_transform = transform;
            agent.speed = monster_info.move_speed;
            agent.SetDestination(new Vector3(transform.position.x, 0.0f, 0.0f));
        }

        // HUD anchors are child transforms found by name.
        root_hud_damage = transform.Find("HUD_damage");
        root_hud_gold = transform.Find("HUD_gold");
        root_hud_health = transform.Find("HUD_health");
        hud_health = FastPoolManager.GetPool(RSC.Get("HUD_health"), true).FastInstantiate(null).GetComponent<HUDHealth>();
        hud_health.transform.parent = HUDRoot.Instance.transform;
        // The pooled health bar starts hidden.
        hud_health.gameObject.SetActive(false);
    }

    protected override void spawn()
    {
        anim.Play(monster_animations.run);
    }

    protected override void idle()
    {
    }

    protected override void chase()
    {
    }

    protected override void knockdown()
    {
    }

    protected override void attack()
    {
    }

    protected override void death()
    {
        // Stopping the loop first keeps it from playing run or attack over the death animation.
        StopCoroutine("routine_update");
        is_death = true;
        anim.Play(monster_animations.death);
        monster_sound_fx.audio.PlayOneShot(monster_sound_fx.death, GameOption.sound_fx_volume());

        foreach (CPartsOfBody parts in parts_of_body)
        {
            parts.turn_off_collider_detection();
        }

        transform.Find("char_shadow").gameObject.SetActive(false);
        if (hud_health != null)
        {
            FastPoolManager.GetPool(RSC.Get("HUD_health"), true).FastDestroy(hud_health.gameObject);
            hud_health = null;
        }

        cc_burn.turn_off();
        cc_freeze.turn_off();
        agent.Stop();
        // Disabling the agent stops navigation from moving the body during the dissolve.
        agent.enabled = false;
        // 보상획득
        CSingletonMonobehaviour<CDataManager>.Instance.user.add_gold(monster_info.gold);
        StartCoroutine(dissolve.turn_on());

        HUDCoin hud_coin = FastPoolManager.GetPool(RSC.Get("HUD_coin"), true).FastInstantiate(null).GetComponent<HUDCoin>();
        hud_coin.show(CCurrencyConverter.get_currency_into_string(monster_info.gold), root_hud_gold.position);

        // 아이템 드롭
        if (CSingletonMonobehaviour<CGameManager>.Instance.stage_manager.stage_type == StageType.BOSS)
        {
            // On boss stages only a boss death asks for an item drop.
            if (monster_type == MONSTER_TYPE.Boss_Small || monster_type == MONSTER_TYPE.Boss_Medium || monster_type == MONSTER_TYPE.Boss_Large || monster_type == MONSTER_TYPE.Big_Boss_Small || monster_type == MONSTER_TYPE.Big_Boss_Medium || monster_type == MONSTER_TYPE.Big_Boss_Large)
            {
                Debug.Log("boss zombie down");
                CSingletonMonobehaviour<CGameManager>.Instance.game_state_manager.send_state_message(GameStateDefine.MESSAGE.DROP_ITEM, transform.position);
            }
        }
        else
        {
            // The count still includes this zombie because remove_me runs later, so 1 means it is
            // the last one.
            if (CSingletonMonobehaviour<CGameManager>.Instance.spawn_manager.get_monster_count() == 1)
            {
                Debug.Log("last zombie down");
                CSingletonMonobehaviour<CGameManager>.Instance.game_state_manager.send_state_message(GameStateDefine.MESSAGE.DROP_ITEM, transform.position);
            }
        }
        // 몬스터 관리
        CSingletonMonobehaviour<CGameManager>.Instance.refresh_zombie_kill_count(1);
        CSingletonMonobehaviour<CGameManager>.Instance.spawn_manager.remove_me(this);
        // Started by name, with destroy_time as its argument.
        StartCoroutine("destroy_object", destroy_time);
    }

    private IEnumerator destroy_object(float delay)
    {
        // Turns the corpse to a random yaw within 50 degrees before it is destroyed.
        transform.localEulerAngles = new Vector3(0.0f, Random.Range(-50f, 50f), 0.0f);
        yield return new WaitForSeconds(delay);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Removes the zombie at once, with no gold, drop or kill count.
    /// </summary>
    public void deactive()
    {
        StopCoroutine("routine_update");
        monster_state = MonsterState.Wait;
        agent.Stop();

        if (hud_health != null)
        {
            FastPoolManager.GetPool(RSC.Get("HUD_health"), true).FastDestroy(hud_health.gameObject);
            hud_health = null;
        }

        Destroy(this.gameObject);
    }

    public void gameover_action()
    {
        StopCoroutine("routine_update");
        monster_state = MonsterState.Wait;
        agent.Stop();
        anim.PlayQueued(monster_animations.run);


        float speed = monster_info.move_speed * Random.Range(0.9f, 1.1f);
        // After 0.5 seconds, tweens local z linearly to minus the randomised speed over 5 seconds.
        transform.DOLocalMoveZ(-speed, 5.0f, false).SetEase(Ease.Linear).SetDelay(0.5f);

        if (hud_health != null)
        {
            FastPoolManager.GetPool(RSC.Get("HUD_health"), true).FastDestroy(hud_health.gameObject);
            hud_health = null;
        }
    }

    //----- animation event
    public void on_footstep()
    {
        // Footstep sounds use the run clip and are skipped when effects are muted.
        if (!GameOption.is_mute_sound_fx())
        {
            monster_sound_fx.audio.PlayOneShot(monster_sound_fx.run, GameOption.sound_fx_volume());
        }
    }

    /// <summary>
    /// Called from the attack clip. damage_ratio scales the base damage, which gets the same ±5%
    /// spread, and the hit lands on the wall at this zombie's x.
    /// </summary>
    public void on_attack(float damage_ratio)
    {
        if (is_death)
        {
            return;
        }

        double damage = monster_info.damage * (1 + Random.Range(-0.05f, 0.05f)) * damage_ratio;
        CSingletonMonobehaviour<CGameManager>.Instance.wall.on_damage(damage, transform.position.x);
        CSingletonMonobehaviour<CGameManager>.Instance.wall.shake();
        // Only boss types also shake the camera.
        if (monster_type == MONSTER_TYPE.Boss_Small || monster_type == MONSTER_TYPE.Boss_Medium || monster_type == MONSTER_TYPE.Boss_Large || monster_type == MONSTER_TYPE.Big_Boss_Small || monster_type == MONSTER_TYPE.Big_Boss_Medium || monster_type == MONSTER_TYPE.Big_Boss_Large)
        {
            CCameraShake.Instance.shake();
        }

        if (!GameOption.is_mute_sound_fx())
        {
            monster_sound_fx.audio.PlayOneShot(monster_sound_fx.attack, GameOption.sound_fx_volume());
        }
    }
}
