/*
 * Holds one row of the monster wave table and finds wave rows for a stage. The public
 * get_wave_info swaps in the expedition day when an expedition is on, then the private overload
 * maps the stage to a pattern number for the Basic or Add group and returns the first matching
 * row. get_drop_gold_by_stageprogress uses both groups to sum the health of each monster in a wave
 * and turns that total into gold through CCoreSettings.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameServer.Models.userdata;

[System.Serializable]
public class RefMonsterWave
{
    public int idx { get; private set; }
	public string name { get; private set; }
    public int wave_group { get; private set; }
    public int pattern_num { get; private set; }
    public int monster_count_101 { get; private set; }
    public int monster_count_102 { get; private set; }
    public int monster_count_103 { get; private set; }
    public int boss_type { get; private set; }


	public RefMonsterWave(Hashtable row)
	{
		this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		this.name = CTableManager.get_data (row, "name").ToString ();
        this.wave_group = int.Parse(CTableManager.get_data(row, "wave_group").ToString());
        this.pattern_num = int.Parse(CTableManager.get_data(row, "pattern_num").ToString());
        this.monster_count_101 = int.Parse (CTableManager.get_data (row, "monster_count_101").ToString ());
		this.monster_count_102 = int.Parse (CTableManager.get_data (row, "monster_count_102").ToString ());
		this.monster_count_103 = int.Parse (CTableManager.get_data (row, "monster_count_103").ToString ());
        this.boss_type = int.Parse(CTableManager.get_data(row, "boss_type").ToString());
	}

    /// <summary>
    /// During an expedition the stage_num argument is ignored and expedition_monster_day is used
    /// instead; a day of zero or less throws, so expedition callers rely on that day being set.
    /// </summary>
    public static RefMonsterWave get_wave_info(UserAccount user, WAVE_GROUP wave_group, int stage_num)
    {
        if (user.expedition_now == (byte)Account.EXPEDITION_STATE.ON)
        {
            stage_num = user.expedition_monster_day;
            if (stage_num <= 0)
                throw new System.Exception("expedition_monster_day is zero!!");
        }
        return get_wave_info(wave_group, stage_num);
    }
    
    /// <summary>
    /// Basic cycles every 12 stages and Add every 7: stage 25 gives Basic pattern 1 (25 % 12) and
    /// Add pattern 4 (25 % 7). For any other WAVE_GROUP both check values stay 0.
    /// </summary>
    private static RefMonsterWave get_wave_info(WAVE_GROUP wave_group, int stage_num)
    {
        int check_wave_group = 0;
        int pattern_num = 0;

        switch(wave_group)
        {
            case WAVE_GROUP.Basic:
                check_wave_group = (int)WAVE_GROUP.Basic;
                pattern_num = stage_num % 12;
                break;
            case WAVE_GROUP.Add:
                check_wave_group = (int)WAVE_GROUP.Add;
                pattern_num = stage_num % 7;
                break;
        }

        RefMonsterWave result = null;

        // The loop stops at the first row matching both group and pattern, so enumeration order
        // settles duplicates, and with no match the result is null.
        foreach (KeyValuePair<int, RefMonsterWave> pair in CTableManager.Instance.monster_wave)
        {
            var iter = pair.Value;

            if (iter.wave_group != check_wave_group)
                continue;

            if (iter.pattern_num != pattern_num)
                continue;

            result = iter;
            break;
        }

        return result;
    }

    /// <summary>
    /// Each of the three count columns adds that many get_monster_health calls with its type's
    /// status for this stage and wave; a Basic row with counts 3, 2 and 0 adds five health values.
    /// </summary>
    public static double get_drop_gold_by_stageprogress(int stage_num, int wave_num)
    {
        double total_health = 0f;

        // The expedition swap applies here too, so during an expedition the wave makeup follows
        // expedition_monster_day while health still uses the stage_num passed in.
        UserAccount user = CDataManager.Instance.user.account;

        RefMonsterWave basic = RefMonsterWave.get_wave_info(user, WAVE_GROUP.Basic, stage_num);
        for (int i = 0; i < basic.monster_count_101; i++)
        {
            // Each count column pairs with the monster type row of the same number, 101, 102 or
            // 103.
            RefMonsterType ref_monster_type = CTableManager.Instance.monster_type[101];
            MONSTER_TYPE monster_type = (MONSTER_TYPE)ref_monster_type.idx;

            double health = CCoreSettings.get_monster_health(stage_num, wave_num, ref_monster_type.status);
            total_health += health;
        }
        for (int i = 0; i < basic.monster_count_102; i++)
        {
            RefMonsterType ref_monster_type = CTableManager.Instance.monster_type[102];
            MONSTER_TYPE monster_type = (MONSTER_TYPE)ref_monster_type.idx;

            double health = CCoreSettings.get_monster_health(stage_num, wave_num, ref_monster_type.status);
            total_health += health;
        }
        for (int i = 0; i < basic.monster_count_103; i++)
        {
            RefMonsterType ref_monster_type = CTableManager.Instance.monster_type[103];
            MONSTER_TYPE monster_type = (MONSTER_TYPE)ref_monster_type.idx;

            double health = CCoreSettings.get_monster_health(stage_num, wave_num, ref_monster_type.status);
            total_health += health;
        }

        // From stage 11 on the Add group's monsters are summed on top of the Basic wave, so stage
        // 10 sums one row and stage 11 sums two.
        if (11 <= stage_num)
        {
            RefMonsterWave add = RefMonsterWave.get_wave_info(CDataManager.Instance.user.account, WAVE_GROUP.Add, stage_num);
            for (int i = 0; i < add.monster_count_101; i++)
            {
                RefMonsterType ref_monster_type = CTableManager.Instance.monster_type[101];
                MONSTER_TYPE monster_type = (MONSTER_TYPE)ref_monster_type.idx;

                double health = CCoreSettings.get_monster_health(stage_num, wave_num, ref_monster_type.status);
                total_health += health;
            }
            for (int i = 0; i < add.monster_count_102; i++)
            {
                RefMonsterType ref_monster_type = CTableManager.Instance.monster_type[102];
                MONSTER_TYPE monster_type = (MONSTER_TYPE)ref_monster_type.idx;

                double health = CCoreSettings.get_monster_health(stage_num, wave_num, ref_monster_type.status);
                total_health += health;
            }
            for (int i = 0; i < add.monster_count_103; i++)
            {
                RefMonsterType ref_monster_type = CTableManager.Instance.monster_type[103];
                MONSTER_TYPE monster_type = (MONSTER_TYPE)ref_monster_type.idx;

                double health = CCoreSettings.get_monster_health(stage_num, wave_num, ref_monster_type.status);
                total_health += health;
            }
        }

        // Gold is derived once from the whole wave's health rather than per monster.
        double gold = CCoreSettings.get_monster_gold(total_health);
        return gold;
    }

    public override string ToString()
    {
        return string.Format("[RefMonsterWave: idx={0}, name={1}, wave_group={2}, pattern_num={3}, monster_count_101={4}, monster_count_102={5}, monster_count_103={6}, boss_type={7}]", new object[]
        {
            this.idx,
            this.name,
            this.wave_group,
            this.pattern_num,
            this.monster_count_101,
            this.monster_count_102,
            this.monster_count_103,
            this.boss_type
        });
    }
}
