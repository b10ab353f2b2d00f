/*
 * Holds expedition join reward rows. Each row pairs a stage range with skill point and gacha
 * rewards, and a percent range with a skill point multiplier. find picks a row by stage.
 * calculate_skillpoint scales half the day gain by the multiplier that get_skillpoint_percent
 * picks from the same table by percent.
 */
using System;
using UnityEngine;

[Serializable]
public class RefExpeditionRewardJoin {
    public RefExpeditionRewardJoin(System.Collections.Hashtable row) {
        idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
        stage_min = int.Parse(CTableManager.get_data(row, "stage_min").ToString());
        stage_max = int.Parse(CTableManager.get_data(row, "stage_max").ToString());
        // The skill_point property reads the column spelled skillpoint.
        skill_point = int.Parse(CTableManager.get_data(row, "skillpoint").ToString());
        gacha_id = int.Parse(CTableManager.get_data(row, "gacha_id").ToString());
        gacha_count = int.Parse(CTableManager.get_data(row, "gacha_count").ToString());
        percent_min = float.Parse(CTableManager.get_data(row, "percent_min").ToString());
        percent_max = float.Parse(CTableManager.get_data(row, "percent_max").ToString());
        percent_skillpoint = float.Parse(CTableManager.get_data(row, "percent_skillpoint").ToString());
    }
    public int idx { get; private set; } // from m_expedition_reward_join.idx
    public int stage_min { get; private set; } // from m_expedition_reward_join.stage_min
    public int stage_max { get; private set; } // from m_expedition_reward_join.stage_max
    public int skill_point { get; private set; } // from m_expedition_reward_join.skillpoint
    public int gacha_id { get; private set; } // from m_expedition_reward_join.gacha_id
    public int gacha_count { get; private set; } // from m_expedition_reward_join.gacha_count
    public float percent_min { get; private set; } // from m_expedition_reward_join.percent_min
    public float percent_max { get; private set; } // from m_expedition_reward_join.percent_max
    public float percent_skillpoint { get; private set; } // from m_expedition_reward_join.percent_skillpoint

    /// <summary>
    /// Returns the first row, in enumeration order, whose stage_min to stage_max range holds stage,
    /// with both ends inclusive. If no row matches, the row keyed 1 is returned, so that key has to
    /// exist.
    /// </summary>
    public static RefExpeditionRewardJoin find(int stage) {
        foreach (var v in CSingletonMonobehaviour<CTableManager>.Instance.expedition_reward_join) {
            if (stage >= v.Value.stage_min && stage <= v.Value.stage_max) {
                return v.Value;
            }
        }
        return CSingletonMonobehaviour<CTableManager>.Instance.expedition_reward_join[1];
	}

    public override string ToString() {
        return string.Format("[RefExpeditionRewardJoin: idx={0}, stage_min={1}, stage_max={2}, skill_point={3}, gacha_id={4}, gacha_count={5}]", idx, stage_min, stage_max, skill_point, gacha_id, gacha_count);
    }

    /// <summary>
    /// Example: current_day 30, best_day 40 and survival_best_day 20 give percent 0.75 and
    /// skill_point (30 - 20) / 2 = 5. With a matching percent_skillpoint of 0.5 the result is
    /// (int)2.5 = 2.
    /// </summary>
    public static int calculate_skillpoint(long current_day, long best_day, long survival_best_day) {
        Debug.LogFormat("[calculate_skillpoint] current day : {0},  best day {1},  survival best {2}", current_day, best_day, survival_best_day);
        // Prevents the division by best_day below; any best_day of zero or less yields no points.
        if (best_day <= 0)
            return 0;

        var percent = (float)current_day / (float)best_day;
        var ratio = get_skillpoint_percent(percent);
        // Long integer division truncates, so a day difference of 1 gives 0.
        int skill_point = (int)((current_day - survival_best_day) / 2);

        Debug.LogFormat("[calculate_skillpoint] percent {0},  ratio {1},  skill point {2}", percent, ratio, skill_point);

        // A current_day that is not at least 2 above survival_best_day yields 0 instead of a
        // negative reward.
        if (skill_point <= 0)
            return 0;

        return (int)(skill_point * ratio);
    }

    /// <summary>
    /// percent_min is inclusive and percent_max exclusive, so a percent on a shared boundary picks
    /// the row that starts there. No match gives 0, which makes calculate_skillpoint return 0.
    /// </summary>
    private static float get_skillpoint_percent(float percent) {
        foreach(var v in CSingletonMonobehaviour<CTableManager>.Instance.expedition_reward_join) {
            if (percent >= v.Value.percent_min && percent < v.Value.percent_max) {
                return v.Value.percent_skillpoint;
            }
        }

        return 0f;
    }
} // end public class RefExpeditionRewardJoin
