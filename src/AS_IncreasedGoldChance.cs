/*
 * Attaches a gold-buff effect to every hero character present when the skill turns on, and
 * destroys those effects when the duration finishes. The buff type and value are read from the
 * skill index. Copies are cloned from a single inactive template and listed in cache_effect until
 * routine_clear destroys them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class AS_IncreasedGoldChance : ActiveSkill
{
    GameObject effect;
    List<GameObject> cache_effect;
    private void Awake()
    {
        ref_hero = RefHero.find(2);
        ref_skill = RefSkillList.get_skill(10205);
        buff_type = CCoreSettings.get_buff_type_by_skill_idx(10205);
        buff_value = CCoreSettings.get_buff_value_by_skill_idx(10205);
        // The template lives inactive under this skill object and is never shown itself.
        effect = Instantiate(Resources.Load("prefab/effect/ef_buff_gold_re") as GameObject);
        effect.transform.SetParent(transform);
        effect.SetActive(false);
        cache_effect = new List<GameObject>();
    }
    public override void turn_on(bool no_cooltime)
    {
        base.turn_on(no_cooltime);
        Debug.Log("AS_IncreasedGoldChance - turn_on");
        StartCoroutine(routine_action());
    }

    public override void on_duration_finished()
    {
        base.on_duration_finished();
        StartCoroutine(routine_clear());
    }

    IEnumerator routine_action()
    {
        // The hero list is read only at activation; heroes added later get no effect until
        // refresh_skill_effect runs.
        foreach (var iter in CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.characters)
        {
            if (iter == null)
                continue;
            if (iter.character == null)
                continue;
            var e = Instantiate(effect);
            e.transform.SetParent(iter.character.foot_point);
            // The template's world position serves as the offset relative to foot_point.
            e.transform.localPosition = effect.transform.position;
            e.SetActive(true);
            cache_effect.Add(e);
        }
        yield return null;
    }

    IEnumerator routine_clear()
    {
        foreach (var iter in cache_effect) { Destroy(iter); }
        cache_effect.Clear();
        yield return null;
    }

    public override void refresh_skill_effect()
    {
        // Destroys the current copies and then re-creates one per present hero. The clear step
        // finishes synchronously first, so the new copies survive.
        StartCoroutine(routine_clear());
        StartCoroutine(routine_action());
    }
}
