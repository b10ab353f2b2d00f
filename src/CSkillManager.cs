/*
 * Runs the nine active skills, each an ActiveSkill component found by name among this object's
 * children and keyed by the ACTIVE_SKILL enum. Callers pass an int skill index that is cast
 * straight to that enum, so the enum values are the skill table indices. initialize must run first
 * to fill the dictionary. use_skill marks the skill as executing right away and starts a coroutine
 * that turns it on after a delay. reward_skill either extends a running skill or starts it without
 * cooldown.
 */
using System;
using System.Collections.Generic;
using GameServer.Models.userdata;
using UnityEngine;
using System.Collections;

public class CSkillManager : CSubManager
{
    private Dictionary<ACTIVE_SKILL, ActiveSkill> active_skill;

    [SerializeField]
    private AudioClip skill_sound1;

    [SerializeField]
    private AudioClip skill_sound2;

    public override void initialize()
    {
        Debug.Log("CSkillManager - initialize");
        active_skill = new Dictionary<ACTIVE_SKILL, ActiveSkill>();
        // transform.Find only searches direct children, so each named child must sit right under
        // this object.
        active_skill.Add(ACTIVE_SKILL.CarpetBombing, transform.Find("AS_CarpetBombing").GetComponent<ActiveSkill>());
        active_skill.Add(ACTIVE_SKILL.BunshinMagic, transform.Find("AS_BunshinMagic").GetComponent<ActiveSkill>());
        active_skill.Add(ACTIVE_SKILL.MissileBombing, transform.Find("AS_MissileBombing").GetComponent<ActiveSkill>());
        active_skill.Add(ACTIVE_SKILL.IncreasedReloadSpeed, transform.Find("AS_IncreasedReloadSpeed").GetComponent<ActiveSkill>());
        active_skill.Add(ACTIVE_SKILL.IncreasedNPCAttackSpeed, transform.Find("AS_IncreasedNPCAttackSpeed").GetComponent<ActiveSkill>());
        active_skill.Add(ACTIVE_SKILL.StrengthBarrier, transform.Find("AS_StrengthBarrier").GetComponent<ActiveSkill>());
        active_skill.Add(ACTIVE_SKILL.IncreasedCriticalChance, transform.Find("AS_IncreasedCriticalChance").GetComponent<ActiveSkill>());
        active_skill.Add(ACTIVE_SKILL.IncreasedGoldChance, transform.Find("AS_IncreasedGoldChance").GetComponent<ActiveSkill>());
        active_skill.Add(ACTIVE_SKILL.IncreasedDamage, transform.Find("AS_IncreasedDamage").GetComponent<ActiveSkill>());
    }

    public bool is_enough_mana(int ref_skill_idx)
    {
        // An index with no ACTIVE_SKILL entry makes the dictionary indexer throw
        // KeyNotFoundException; the same holds for use_mana, use_skill and turn_off_skill.
        return active_skill[(ACTIVE_SKILL)ref_skill_idx].is_enough_mana();
    }

    public void use_mana(int ref_skill_idx)
    {
        active_skill[(ACTIVE_SKILL)ref_skill_idx].use_mana();
    }

    public void use_skill(int ref_skill_idx, bool no_cooltime = false)
    {
        Debug.Log(string.Format("[SkillManager - use_skill] ref_skill_idx: {0}", ref_skill_idx));
        // is_execute is set before the delay, so the skill counts as executing during the 0.733
        // second wait.
        active_skill[(ACTIVE_SKILL)ref_skill_idx].is_execute = true;
        StartCoroutine(routine_use_skill(ref_skill_idx, no_cooltime));
    }

    IEnumerator routine_use_skill(int ref_skill_idx, bool no_cooltime)
    {
        // After the wait, the skill-use event fires, then the skill turns on, then a sound plays
        // unless effects are muted, and finally the analytics call is made.
        yield return new WaitForSeconds(0.733f);
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_use_skill.Invoke();
        active_skill[(ACTIVE_SKILL)ref_skill_idx].turn_on(no_cooltime);

        if (!GameOption.is_mute_sound_fx())
        {
            // Skills of type Active_Use play skill_sound1 and Active_Retain skills play
            // skill_sound2; other types play no sound.
            SKILL_TYPE skill_type = (SKILL_TYPE)RefSkillList.get_skill(ref_skill_idx).skill_type;
            if (skill_type == SKILL_TYPE.Active_Use)
                GetComponent<AudioSource>().PlayOneShot(skill_sound1, GameOption.sound_fx_volume());
            else if (skill_type == SKILL_TYPE.Active_Retain)
                GetComponent<AudioSource>().PlayOneShot(skill_sound2, GameOption.sound_fx_volume());
        }

        CAnalyticsManager.v2_use_active_skill(ref_skill_idx);
    }

    /// <summary>
    /// 광고에 의한 스킬 보상 (쿨타임 없이 지속시간 증가)
    /// </summary>
    public void reward_skill(int ref_skill_idx)
    {
        // Index 31005 is not a dictionary skill; it refills CWall mana by max_mana and returns.
        if (ref_skill_idx == 31005)
        {
            CWall.mp_regen(CWall.max_mana);
            return;
        }

        if (active_skill.ContainsKey((ACTIVE_SKILL)ref_skill_idx) == false)
            throw new Exception(string.Format("Not found skill. ref_skill_idx : {0}", ref_skill_idx));

        ActiveSkill skill = active_skill[(ACTIVE_SKILL)ref_skill_idx];
        // A skill still running gets more duration; otherwise it starts with no_cooltime true,
        // through the same delayed path as use_skill.
        if (skill.is_duration())
        {
            skill.add_duration_time();
        }
        else
        {
            use_skill(ref_skill_idx, true);
        }
    }

    /// <summary>
    /// Returns the first skill in dictionary order whose buff_type matches, or null when none does.
    /// </summary>
    public ActiveSkill find_in_active_skill_by_buff_type(string buff_type)
    {
        ActiveSkill result = null;
        foreach(KeyValuePair<ACTIVE_SKILL, ActiveSkill> pair in active_skill)
        {
            if (pair.Value.buff_type == buff_type)
            {
                result = pair.Value;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Matches on the skill's ref_skill.idx rather than the dictionary key, and returns null when
    /// none matches.
    /// </summary>
    public ActiveSkill find_in_active_skill_by_skill_idx(int skill_idx)
    {
        ActiveSkill result = null;
        foreach (KeyValuePair<ACTIVE_SKILL, ActiveSkill> pair in active_skill)
        {
            if (pair.Value.ref_skill.idx == skill_idx)
            {
                result = pair.Value;
                break;
            }
        }
        return result;
    }

    public void turn_off_all_skill()
    {
        foreach (KeyValuePair<ACTIVE_SKILL, ActiveSkill> data in active_skill)
        {
            data.Value.turn_off();
        }
    }

    public void turn_off_skill(int ref_skill_idx)
    {
        Debug.Log(string.Format("[SkillManager - turn_off_skill] ref_skill_idx: {0}", ref_skill_idx));
        active_skill[(ACTIVE_SKILL)ref_skill_idx].turn_off();
    }

    /// <summary>
    /// Only these five buff skills are refreshed, and each only while its duration is running.
    /// </summary>
    public void refresh_active_buff_skill_effect()
    {
        if (active_skill[ACTIVE_SKILL.IncreasedCriticalChance].is_duration())
        {
            active_skill[ACTIVE_SKILL.IncreasedCriticalChance].refresh_skill_effect();
        }

        if (active_skill[ACTIVE_SKILL.IncreasedDamage].is_duration())
        {
            active_skill[ACTIVE_SKILL.IncreasedDamage].refresh_skill_effect();
        }

        if (active_skill[ACTIVE_SKILL.IncreasedGoldChance].is_duration())
        {
            active_skill[ACTIVE_SKILL.IncreasedGoldChance].refresh_skill_effect();
        }

        if (active_skill[ACTIVE_SKILL.IncreasedNPCAttackSpeed].is_duration())
        {
            active_skill[ACTIVE_SKILL.IncreasedNPCAttackSpeed].refresh_skill_effect();
        }

        if (active_skill[ACTIVE_SKILL.IncreasedReloadSpeed].is_duration())
        {
            active_skill[ACTIVE_SKILL.IncreasedReloadSpeed].refresh_skill_effect();
        }
    }
}
