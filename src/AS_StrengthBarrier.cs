/*
 * Loads one effect prefab at Awake and keeps it as a hidden child template. Each activation clones
 * that template, shows the clone and records it. When the duration ends, every clone recorded so
 * far is destroyed. The base class handles timing, mana and buff refresh; this class only adds and
 * removes the visuals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AS_StrengthBarrier : ActiveSkill
{
    private GameObject effect;
    private List<GameObject> cache_effect;

    public AS_StrengthBarrier()
    {

    }

    private void Awake()
    {
        ref_hero = RefHero.find(4);
        ref_skill = RefSkillList.get_skill(10203);
        buff_type = CCoreSettings.get_buff_type_by_skill_idx(10203);
        buff_value = CCoreSettings.get_buff_value_by_skill_idx(10203);
        // The prefab is instantiated once and kept inactive; routine_action clones this template
        // on each activation instead of loading the resource again.
        effect = Instantiate(Resources.Load("prefab/effect/ef_buff_door") as GameObject);
        effect.transform.SetParent(transform);
        effect.SetActive(false);

        cache_effect = new List<GameObject>();
    }

    public override void turn_on(bool no_cooltime)
    {
        base.turn_on(no_cooltime);

        Debug.Log("AS_StrengthBarrier - turn_on");
        StartCoroutine(routine_action());
    }

    public override void on_duration_finished()
    {
        base.on_duration_finished();

        StartCoroutine(routine_clear());
    }

    private IEnumerator routine_action()
    {
        GameObject buff = Instantiate(effect);
        buff.SetActive(true);
        // Each clone is recorded so routine_clear can destroy it later; calling turn_on again
        // before the duration ends adds another clone to the list.
        cache_effect.Add(buff);
        yield return null;
    }

    IEnumerator routine_clear()
    {
        foreach (GameObject remove_buff in cache_effect)
        {
            // Destroying every entry and then clearing the list lets the next activation start
            // from an empty list.
            Destroy(remove_buff);
        }
        cache_effect.Clear();
        yield return null;
    }
}
