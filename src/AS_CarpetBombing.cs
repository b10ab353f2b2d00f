/*
 * Drops a series of projectiles from above onto points just ahead of the first spawned enemy, and
 * shows a world shadow while the run lasts. turn_on stops any running volley before starting a new
 * one, so re-triggering never overlaps two volleys. turn_off stops the volley and hides the
 * shadow. on_duration_finished only hides the shadow and does not stop the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class AS_CarpetBombing : ActiveSkill
{
    [SerializeField] GameObject projectile;
    [SerializeField] GameObject world_shadow;
    /// <summary>
    /// There is a 0.3 s wait after each shot, so the default 15 shots fire over 4.2 s and the loop
    /// ends at 4.5 s.
    /// </summary>
    [SerializeField] int fire_count = 15;
    private void Awake()
    {
        ref_hero = RefHero.find(3);
        ref_skill = RefSkillList.get_skill(10101);

        world_shadow.SetActive(false);
    }

    public override void turn_on(bool no_cooltime)
    {
        base.turn_on(no_cooltime);
        Debug.Log("AS_CarpetBombing - turn_on");

        StopAllCoroutines();
        StartCoroutine(routine_action());

        world_shadow.SetActive(true);
    }

    public override void turn_off()
    {
        base.turn_off();
        StopAllCoroutines();
        world_shadow.SetActive(false);
    }

    public override void on_duration_finished()
    {
        base.on_duration_finished();
        world_shadow.SetActive(false);
    }

    IEnumerator routine_action()
    {
        for (int i = 0; i < fire_count; ++i)
        {
            // Fallback aim point, used when no enemy is spawned.
            Vector3 target_pos = new Vector3(0, 0, 65);

            var target = CSingletonMonobehaviour<CGameManager>.Instance.spawn_manager.get_first_spawn;
            if (target != null)
            {
                float speed = target.agent.speed * 1f;
                // Leads the target by its agent speed along z: an enemy at z 30 with speed 3 gives
                // an aim z of 27. The result is then clamped.
                target_pos = target.transform.position - new Vector3(0, 0, speed);
                CCoreSettings.clamp_target_point(4, ref target_pos);
            }

            // Scatters each shot by up to 2.5 units on x and z, so a volley lands within a 5 by 5
            // square around the aim point.
            target_pos += new Vector3(Random.Range(-2.5f, 2.5f), 0, Random.Range(-2.5f, 2.5f));

            double hero_damage = CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data(3).character.damage;
            float ammo_damage = CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data(3).equip_ammo.damage;
            float accessory_damage = CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data(3).equip_accessory.damage;

            float initial_value = ref_skill.damage;
            var skill = CSingletonMonobehaviour<CDataManager>.Instance.user.skill_inven.find_in_active_skill(ref_skill.idx);
            // A skill missing from the inventory is treated as level 1.
            int current_level = skill != null ? skill.level : 1;
            float skill_damage = CCoreSettings.get_skill_value(initial_value, current_level);

            float buff_damage = CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data().buff.damage;

            // Each bonus multiplies as one plus its value. For example, hero 100, ammo 0.2,
            // accessory 0, skill 0.5 and buff 0.1 give 100 × 1.2 × 1 × 1.5 × 1.1 = 198.
            double damage = hero_damage * (1 + ammo_damage) * (1 + accessory_damage) * (1 + skill_damage) * (1 + buff_damage); //실제 대미지

            Vector3 shoot_point = target_pos;
            // Spawns the projectile 80 units above the aim point. The tween below brings it
            // straight down to y 0 over 1.25 s at constant speed.
            shoot_point.y = 80;

            GameObject new_projectile = FastPoolManager.GetPool(RSC.Get(projectile.name), true).FastInstantiate();
            new_projectile.transform.position = shoot_point;
            new_projectile.transform.rotation = Quaternion.identity;
            new_projectile.GetComponent<CProjectile>().initialize(new DamageInfo(damage), projectile.name);
            new_projectile.transform.DOMoveY(0f, 1.25f).SetEase(Ease.Linear).OnComplete(() =>
            {
                // With DontRequireReceiver, a projectile without an explosion handler raises no
                // error.
                new_projectile.SendMessage("explosion", SendMessageOptions.DontRequireReceiver);
            });

            yield return new WaitForSeconds(0.3f);
        }
    }

}
