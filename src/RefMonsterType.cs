/*
 * Holds one row of the monster type table: an id, a name, a status value, three attacked-damage
 * factors and a knockback byte, each parsed from a Hashtable row. RefMonsterWave reads status when
 * it sums the health of a wave.
 */
using UnityEngine;
using System;
using System.Collections;
using GameServer.Models.userdata;

[System.Serializable]
public class RefMonsterType
{
    public int idx { get; private set; }
	public string name { get; private set; }
    public float status { get; private set; }
    public float attacked_damage_1 { get; private set; }
    public float attacked_damage_2 { get; private set; }
    public float attacked_damage_3 { get; private set; }

    public byte knockback_regist { get; private set; }

	public RefMonsterType(Hashtable row)
	{
		this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		this.name = CTableManager.get_data (row, "name").ToString ();
        this.status = float.Parse(CTableManager.get_data(row, "status").ToString());
        this.attacked_damage_1 = float.Parse (CTableManager.get_data (row, "attacked_damage_1").ToString ());
		this.attacked_damage_2 = float.Parse (CTableManager.get_data (row, "attacked_damage_2").ToString ());
		this.attacked_damage_3 = float.Parse (CTableManager.get_data (row, "attacked_damage_3").ToString ());
		// knockback_regist is parsed as a byte, so a cell outside 0 to 255 throws an
		// OverflowException.
		this.knockback_regist  = byte.Parse (CTableManager.get_data (row, "knockback_regist").ToString ());
	}
}
