/*
 * Holds one row of the login bonus reward table, parsing the idx, cash, skill, gacha id and gacha
 * count columns of a Hashtable row as integers, with ToString listing them for logs.
 */
using UnityEngine;
using System.Collections;
using System;
using GameServer.Models.userdata;

[Serializable()]
public class RefLoginBonusReward
{
    public int idx { get; private set; }
    public int cash { get; private set; }
    public int skill_id { get; private set; }
    public int gacha_id { get; private set; }
    public int gacha_count { get; private set; }

    public RefLoginBonusReward(Hashtable row)
    {
        // Every column goes through int.Parse, so a non-numeric cell throws during construction
        // rather than defaulting to zero.
        this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
        this.cash = int.Parse(CTableManager.get_data(row, "cash").ToString());
        this.skill_id = int.Parse(CTableManager.get_data(row, "skill_id").ToString());
        this.gacha_id = int.Parse(CTableManager.get_data(row, "gacha_id").ToString());
        this.gacha_count = int.Parse(CTableManager.get_data(row, "gacha_count").ToString());
    }

    public override string ToString()
    {
        return string.Format("[RefLoginBonusReward: idx={0}, cash={1}, skill_id={2}, gacha_id={3}, gacha_count={4}]",
            idx, cash, skill_id, gacha_id, gacha_count);
    }
}
