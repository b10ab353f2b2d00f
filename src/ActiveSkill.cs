/*
 * Base component for timed skills. turn_on sets a duration and a cooldown from the skill's
 * reference data. Update counts the duration down first and only then the cooldown, calling
 * on_duration_finished or on_cooltime_finished as each reaches zero. Subclasses override these
 * hooks, and OnRefreshSkillInfo is invoked on every frame a timer runs. When buff_type is set,
 * CCoreManager's public skill data is recomputed at both start and end.
 */
using UnityEngine;

public class ActiveSkill : MonoBehaviour
{
    public delegate void ActiveSkillUpdateDelegate();
    public ActiveSkillUpdateDelegate OnRefreshSkillInfo;

    public RefHero ref_hero;
    public RefSkillList ref_skill;

    public string buff_type;
    public float buff_value;

    public float duration_time;
    /// <summary>
    /// Holds the starting duration so add_duration_time and is_duration_percent have the full
    /// length to work from.
    /// </summary>
    private float duration_time_max;
    public float cooltime;
    private float cooltime_max;

    public bool is_execute;

    public bool is_enough_mana()
    {
        // True when the cost is at most the wall's current mana, so a cost of 30 with 30 mana
        // passes, or when the public buff data flags unlimited mana.
        return ref_skill.mp_use <= CWall.get_current_mana()
            || CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data().buff.mp_unlimited
        ? true : false;
    }

    public void use_mana()
    {
        CWall.use_mana(ref_skill.mp_use);

        if (CWallManager.OnRefreshWallMana != null)
        {
            CWallManager.OnRefreshWallMana();
        }
    }

    public void add_duration_time()
    {
        // Extends the remaining time by one full duration: with 5 s left of a 10 s skill, 15 s
        // remain afterwards.
        duration_time += duration_time_max;
    }

    public virtual void turn_on(bool no_cooltime)
    {
        Debug.Log("turn_on : " + ref_skill.ToString());

        duration_time = ref_skill.duration_time;
        duration_time_max = duration_time;
        if (no_cooltime)
        {
            cooltime = 0f;
            cooltime_max = 0f;
        }
        else
        {
            // The hero's cooltime_down fraction shortens the cooldown: 20 s with 0.25 gives 20 ×
            // 0.75 = 15 s.
            cooltime = ref_skill.cooltime * (1f - CSingletonMonobehaviour<CCoreManager>.Instance.get_hero_data(ref_hero.idx).cooltime_down);
            cooltime_max = cooltime;
        }
        is_execute = false;

        // Skills without a buff_type skip the recompute of shared skill data.
        if (!string.IsNullOrEmpty(buff_type))
        {
            StartCoroutine(CSingletonMonobehaviour<CCoreManager>.Instance.refresh_public_data_active_skill());
            StartCoroutine(CSingletonMonobehaviour<CCoreManager>.Instance.refresh_public_data_lab_skill());
        }
    }

    public virtual void turn_off()
    {
        Debug.Log("turn_off " + ref_skill.ToString());

        duration_time = 0f;
        duration_time_max = 0f;
        cooltime = 0f;
        cooltime_max = 0f;

        // Zeroing the timers stops Update from counting either one down. on_duration_finished is
        // still called, so subclass cleanup runs even after a manual stop.
        on_duration_finished();

        if (OnRefreshSkillInfo != null)
        {
            OnRefreshSkillInfo();
        }
    }

    public virtual void on_duration_finished()
    {
        Debug.Log("ActiveSkill - on_duration_finished");

        if(!string.IsNullOrEmpty(buff_type))
        {
            StartCoroutine(CSingletonMonobehaviour<CCoreManager>.Instance.refresh_public_data_active_skill());
            StartCoroutine(CSingletonMonobehaviour<CCoreManager>.Instance.refresh_public_data_lab_skill());
        }
    }
    public virtual void on_cooltime_finished()
    {
        Debug.Log("ActiveSkill - on_cooltime_finished");
    }
    public virtual void refresh_skill_effect()
    {
        Debug.Log("refresh_skill_effect");
    }

    void Update()
    {
        // The duration takes priority. The cooldown set in turn_on only starts counting once the
        // duration reaches zero, so a 10 s duration and a 15 s cooldown end 25 s after turn_on.
        if (is_duration())
        {
            duration_time -= Time.deltaTime;
            if (duration_time <= 0f)
            {
                // Clamping removes the overshoot of the last frame. From the next frame
                // is_duration is false, so on_duration_finished fires once per run.
                duration_time = 0f;
                on_duration_finished();
            }
            if (OnRefreshSkillInfo != null)
            {
                OnRefreshSkillInfo();
            }
        }
        else if (is_cooltime())
        {
            cooltime -= Time.deltaTime;
            if (cooltime <= 0f)
            {
                cooltime = 0f;
                on_cooltime_finished();
            }
            if (OnRefreshSkillInfo != null)
            {
                OnRefreshSkillInfo();
            }
        }
    }

    public bool is_duration()
    {
        return 0f < duration_time ? true : false;
    }
    public bool is_cooltime()
    {
        return 0f < cooltime ? true : false;
    }

    /// <summary>
    /// Falls from 1 toward 0. After add_duration_time it can exceed 1, because duration_time_max is
    /// not raised.
    /// </summary>
    public float is_duration_percent()
    {
        return duration_time / duration_time_max;
    }
    public float is_cooltime_percent()
    {
        return cooltime / cooltime_max;
    }
}
