/*
 * Holds one laboratory row with names, texts, icon, group, maximum growth level, skill point and
 * cash costs, and a float value, and find looks rows up by index. calculate_wave derives a wave
 * count from a default, the current day and a laboratory value that is subtracted.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class RefLaboratory {
    public RefLaboratory(Hashtable row) {
        idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
        name = CTableManager.get_data(row, "name").ToString();
        description_name = CTableManager.get_data(row, "description_name").ToString();
        description_text = CTableManager.get_data(row, "description_text").ToString();
        icon_name = CTableManager.get_data(row, "icon").ToString();
        laboratory_group = int.Parse(CTableManager.get_data(row, "laboratory_group").ToString());
        growth_max_lv = int.Parse(CTableManager.get_data(row, "growth_max_lv").ToString());
        skillpoint_cost = int.Parse(CTableManager.get_data(row, "skillpoint_cost").ToString());
        cash_cost = int.Parse(CTableManager.get_data(row, "cash_cost").ToString());
        // value_amount reads the column named value and accepts fractions.
        value_amount = float.Parse(CTableManager.get_data(row, "value").ToString());
    }
    public int idx { get; private set; } // from m_laboratory.idx
    public string name { get; private set; } // from m_laboratory.name
    public string description_name { get; private set; } // from m_laboratory.description_name
    public string description_text { get; private set; } // from m_laboratory.description_text
    public string icon_name { get; private set; } // from m_laboratory.icon
    public int laboratory_group { get; private set; } // from m_laboratory.laboratory_group
    public int growth_max_lv { get; private set; } // from m_laboratory.growth_max_lv
    public int skillpoint_cost { get; private set; } // from m_laboratory.skillpoint_cost
    public int cash_cost { get; private set; } // from m_laboratory.cash_cost
    public float value_amount { get; private set; } // from m_laboratory.value

    public override string ToString() {
        return string.Format("[RefLaboratory: idx={0}, name={1}, description_name={2}, description_text={3}, icon_name={4}, laboratory_group={5}, growth_max_lv={6}, skillpoint_cost={7}, cash_cost={8}, value_amount={9}]", idx, name, description_name, description_text, icon_name, laboratory_group, growth_max_lv, skillpoint_cost, cash_cost, value_amount);
    }

    /// <summary>
    /// Returns null when idx is not in CTableManager.laboratory.
    /// </summary>
    public static RefLaboratory find(int idx) {
        if(!CSingletonMonobehaviour<CTableManager>.Instance.laboratory.ContainsKey(idx)) { 
            return null;
        }
        
        return CSingletonMonobehaviour<CTableManager>.Instance.laboratory[idx];
    } // end public static RefLaboratory find

    /// <summary>
    /// Example: default_wave 5, current_day 601 and lab_wave_value 4 give 5 + 600 / 200 - 4 = 4.
    /// The day term only grows, so it can offset the subtraction, but with the cap below it never
    /// lifts the result above default_wave.
    /// </summary>
    public static int calculate_wave(int default_wave, int current_day, int lab_wave_value) {
        // Days below 1 count as day 1, so the day term is never negative.
        if (current_day < 1) {
            current_day = 1;
		}

        // The cast truncates the float toward zero, and Mathf.Max then keeps at least 1 wave even
        // when lab_wave_value outweighs everything else.
        int calculated = Mathf.Max(1, (int)(default_wave + ((current_day -1) / 200f) - lab_wave_value));

        if (calculated > default_wave) {
            calculated = default_wave;
        }

        return calculated;
    }

    /// <summary>
    /// static readonly, so the value is shared across instances and cannot be reassigned after type
    /// initialization.
    /// </summary>
    public static readonly int COLD_SLEEP = 2001;
} // end public class RefLaboratory
