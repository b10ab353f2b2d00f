/*
 * Holds ranking reward rows. Each row maps a percent range to cash, a gacha reward and a grade_up
 * value, and find returns the row for a given whole-number percent.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class RefExpeditionRewardRanking {
    public RefExpeditionRewardRanking(Hashtable row) {
        idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
        // Stored percents are scaled by 100 at load, so a table value of 0.1 becomes 10 and
        // compares directly against integer percents such as 10.
        percent_min = float.Parse(CTableManager.get_data(row, "percent_min").ToString()) * 100f;
        percent_max = float.Parse(CTableManager.get_data(row, "percent_max").ToString()) * 100f;
        cash = int.Parse(CTableManager.get_data(row, "cash").ToString());
        gacha_id = int.Parse(CTableManager.get_data(row, "gacha_id").ToString());
        gacha_count = int.Parse(CTableManager.get_data(row, "gacha_count").ToString());
        // grade_up is parsed as byte, so values outside 0 to 255 throw.
        grade_up = byte.Parse(CTableManager.get_data(row, "grade_up").ToString());
    }
    public int idx { get; private set; } // from m_expedition_reward_ranking.idx
    public float percent_min { get; private set; } // from m_expedition_reward_ranking.percent_min
    public float percent_max { get; private set; } // from m_expedition_reward_ranking.percent_max
    public int cash { get; private set; } // from m_expedition_reward_ranking.cash
    public int gacha_id { get; private set; } // from m_expedition_reward_ranking.gacha_id
    public int gacha_count { get; private set; } // from m_expedition_reward_ranking.gacha_count
    public byte grade_up { get; private set; }


    /// <summary>
    /// Both bounds are inclusive. Percent 10 therefore matches a row spanning 0 to 10 and also one
    /// spanning 10 to 20, and the int is compared as a float.
    /// </summary>
    public bool is_contains(int percent) {
        return percent >= percent_min && percent <= percent_max;
    }

    /// <summary>
    /// Returns null when idx is absent instead of throwing.
    /// </summary>
    public static RefExpeditionRewardRanking find_by_idx(int idx) {
        if (!CSingletonMonobehaviour<CTableManager>.Instance.expedition_reward_ranking.ContainsKey(idx)) {
            return null;
        }

        return CSingletonMonobehaviour<CTableManager>.Instance.expedition_reward_ranking[idx];
    } // end public static RefExpeditionRewardRanking find_by_idx(int idx)

    /// <summary>
    /// Returns the first containing row in enumeration order. If none contains percent, the last
    /// enumerated row is returned, so only an empty table reaches the throw.
    /// </summary>
    public static RefExpeditionRewardRanking find(int percent) {
        RefExpeditionRewardRanking last_row = null;

        foreach (var v in CSingletonMonobehaviour<CTableManager>.Instance.expedition_reward_ranking) {
            last_row = v.Value;

            if (v.Value.is_contains(percent))
                return v.Value;
        }

        if (last_row == null) {
            throw new Exception (string.Format ("Cannot find expedition reward ranking!!  percent {0}", percent));
		}

        return last_row;
    }

    public override string ToString() {
        return string.Format("[RefExpeditionRewardRanking: idx={0}, percent_min={1}, percent_max={2}, cash={3}, gacha_id={4}, gacha_count={5}, grade_up={6}]", idx, percent_min, percent_max, cash, gacha_id, gacha_count, grade_up);
    }
} // end public class RefExpeditionRewardRanking
