/*
 * Holds one row of the skill growth type table, an id, a name and an upgrade cost, and find looks
 * a row up by id in the loaded table.
 */
using UnityEngine;
using System.Collections;
using System;
using GameServer.Models.userdata;

[System.Serializable()]
public class RefSkillGrowthType
{
	public int idx{ get; private set; }
	public string name{ get; private set; }
	public int upgrade_cost{ get; private set; }

	public RefSkillGrowthType(Hashtable row)
	{
		this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
		this.name = CTableManager.get_data (row, "name").ToString ();
		this.upgrade_cost = int.Parse(CTableManager.get_data(row, "upgrade_cost").ToString());
	}

	public override string ToString()
	{
		return string.Format ("[RefSkillGrowthType: idx={0}, name={1}, upgrade_cost={2}]", 
			idx, name, upgrade_cost);
	}

	/// <summary>
	/// The ContainsKey check means an unknown id yields null instead of reaching the indexer.
	/// </summary>
	public static RefSkillGrowthType find(int idx)
	{
		if(!CTableManager.Instance.skill_growth_type.ContainsKey(idx))
		{
			return null;
		}

		return CTableManager.Instance.skill_growth_type[idx];
	}
}
