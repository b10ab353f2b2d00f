/*
 * After a delay, spawns one pooled bomb effect at the world origin and hits every spawned monster
 * with a knockdown and a single computed damage value. A shadow effect is shown from turn_on until
 * turn_off or the end of the duration. turn_on stops any pending strike before scheduling a new
 * one. turn_off cancels a strike that has not landed yet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AS_MissileBombing : ActiveSkill
{
    [SerializeField] GameObject bomb_object;
    [SerializeField] GameObject bomb_shadow_effect;
    /// <summary>
    /// Seconds between turn_on and the strike; turning off within this time cancels the hit
    /// entirely.
    /// </summary>
    float delay = 1.5f;

    private void Awake()
    {
        ref_hero = RefHero.find(7);
        ref_skill = RefSkillList.get_skill(10103);
        bomb_shadow_effect.SetActive(false);
    }
    public override void turn_on(bool no_cooltime)
    {
        base.turn_on(no_cooltime);
        Debug.Log("AS_MissileBombing - turn_on");
        
        StopAllCoroutines();
        StartCoroutine(routine_action());

        bomb_shadow_effect.SetActive(true);
    }

    public override void turn_off()
    {
        base.turn_off();
        StopAllCoroutines();
        bomb_shadow_effect.SetActive(false);
    }

    public override void on_duration_finished()
    {
        base.on_duration_finished();
        bomb_shadow_effect.SetActive(false);
    }

    IEnumerator routine_action()
    {
        yield return new WaitForSeconds(delay);

        GameObject effect = FastPoolManager.GetPool(RSC.Get(bomb_object.name), true).FastInstantiate();
        // The effect always appears at the world origin. Damage does not depend on its position.
        effect.transform.position = Vector3.zero;
        effect.transform.rotation = Quaternion.identity;

        double hero_damage = CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data(7).character.damage;
        float ammo_damage = CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data(7).equip_ammo.damage;
        float accessory_damage = CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data(7).equip_accessory.damage;

        float initial_value = ref_skill.damage;
        var skill = CSingletonMonobehaviour<CDataManager>.Instance.user.skill_inven.find_in_active_skill(ref_skill.idx);
        // A skill missing from the inventory counts as level 1.
        int current_level = skill != null ? skill.level : 1;
        float skill_damage = CCoreSettings.get_skill_value(initial_value, current_level);

        float buff_damage = CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data().buff.damage;

        // Each bonus multiplies as one plus its value. For example, hero 50, ammo 0.5, accessory
        // 0.2, skill 1 and buff 0 give 50 × 1.5 × 1.2 × 2 × 1 = 180.
        var damage = hero_damage * (1 + ammo_damage) * (1 + accessory_damage) * (1 + skill_damage) * (1 + buff_damage); //실제 대미지

        //이팩트와 함께 넉백
        foreach (var iter in CSingletonMonobehaviour<CGameManager>.Instance.spawn_manager.get_monster_all())
        {
            // Every monster is knocked down before it takes damage. The list is read once at
            // strike time, so monsters that spawn later are not hit.
            iter.on_knockdown();
            iter.on_damage(new DamageInfo(damage));
        }

        yield return null;
    }
}
