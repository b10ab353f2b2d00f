/*
 * Holds one row of the skill list table: display texts and icon, grouping and growth settings,
 * preceding skills, costs and timings, and float modifiers, all parsed from a Hashtable row. Three
 * static helpers query the loaded skill_list by id: contains_key tests presence, get_skill indexes
 * directly and find returns null for an unknown id.
 */
using UnityEngine;
using System.Collections;
using System;
using GameServer.Models.userdata;

[System.Serializable]
public class RefSkillList
{
    public int idx { get; private set; }
	public string name { get; private set; }
	public string description_name { get; private set; }
	public string description_text { get; private set; }
	public string icon_name { get; private set; }
	public int skill_group { get; private set; }
	public int skill_type { get; private set; }
    public int growth_type{ get; private set; }
	public int growth_max_lv{ get; private set; }
	public int precede_skill_1{ get; private set; }
	public int precede_skill_2{ get; private set; }
	public int mp_use{ get; private set; }
	public int cooltime{ get; private set; }
	public int duration_time{ get; private set; }
	/// <summary>
	/// auto_attack and mp_unlimited are stored as bytes, so their cells must hold whole numbers
	/// from 0 to 255 or byte.Parse throws.
	/// </summary>
	public byte auto_attack{ get; private set; }
	public byte mp_unlimited{ get; private set; }
	public float damage{ get; private set; }
	public float range{ get; private set; }
	public float ammo{ get; private set; }
	public float attack_count{ get; private set; }
	public float reload_count{ get; private set; }
	public float accuracy{ get; private set; }
	public float critical_chance{ get; private set; }
	public float cooltime_down{ get; private set; }
	public float hp_regen{ get; private set; }
	public float mp_renge{ get; private set; }
	public float gold_chance{ get; private set; }
	public float item_chance{ get; private set; }
	public float npc_auto_speed{ get; private set; }

	/// <summary>
	/// Most properties read the column of the same name, but icon_name reads "icon", duration_time
	/// reads "durationtime" and mp_renge reads "mp_regen", so renaming a property does not change
	/// which column it loads.
	/// </summary>
	public RefSkillList(Hashtable row)
	{
        this.idx = int.Parse(CTableManager.get_data(row, "idx").ToString());
        this.name = CTableManager.get_data (row, "name").ToString ();
		this.description_name = CTableManager.get_data (row, "description_name").ToString ();
		this.description_text = CTableManager.get_data (row, "description_text").ToString ();
		this.icon_name = CTableManager.get_data (row, "icon").ToString ();
		// Group, type, growth, preceding skill, mp cost and timing columns go through int.Parse,
		// so a fractional value in any of them throws.
		this.skill_group = int.Parse(CTableManager.get_data(row, "skill_group").ToString());
		this.skill_type = int.Parse(CTableManager.get_data(row, "skill_type").ToString());
        this.growth_type = int.Parse (CTableManager.get_data (row, "growth_type").ToString ());
		this.growth_max_lv = int.Parse (CTableManager.get_data (row, "growth_max_lv").ToString ());
        this.precede_skill_1 = int.Parse (CTableManager.get_data (row, "precede_skill_1").ToString ());
		this.precede_skill_2 = int.Parse (CTableManager.get_data (row, "precede_skill_2").ToString ());
		this.mp_use = int.Parse (CTableManager.get_data (row, "mp_use").ToString ());
		this.cooltime = int.Parse (CTableManager.get_data (row, "cooltime").ToString ());
		this.duration_time = int.Parse (CTableManager.get_data (row, "durationtime").ToString ());
		this.auto_attack = byte.Parse (CTableManager.get_data (row, "auto_attack").ToString ());
		this.mp_unlimited = byte.Parse (CTableManager.get_data (row, "mp_unlimited").ToString ());
		// The remaining numeric columns parse as floats, so they may hold fractions even where the
		// name reads like a count, such as ammo or attack_count.
		this.damage = float.Parse (CTableManager.get_data (row, "damage").ToString ());
		this.range = float.Parse (CTableManager.get_data (row, "range").ToString ());
		this.ammo = float.Parse (CTableManager.get_data (row, "ammo").ToString ());
		this.attack_count = float.Parse (CTableManager.get_data (row, "attack_count").ToString ());
		this.reload_count = float.Parse (CTableManager.get_data (row, "reload_count").ToString ());
		this.accuracy = float.Parse (CTableManager.get_data (row, "accuracy").ToString ());
		this.critical_chance = float.Parse (CTableManager.get_data (row, "critical_chance").ToString ());
		this.cooltime_down = float.Parse (CTableManager.get_data (row, "cooltime_down").ToString ());
		this.hp_regen = float.Parse (CTableManager.get_data (row, "hp_regen").ToString ());
		this.mp_renge = float.Parse (CTableManager.get_data (row, "mp_regen").ToString ());
		this.gold_chance = float.Parse (CTableManager.get_data (row, "gold_chance").ToString ());
		this.item_chance = float.Parse (CTableManager.get_data (row, "item_chance").ToString ());
		this.npc_auto_speed = float.Parse (CTableManager.get_data (row, "npc_auto_speed").ToString ());
	}

    /// <summary>
    /// Prints all 29 properties in declaration order; a property added to the class needs both a
    /// new placeholder with the next index, {29}, and a matching argument.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[RefSkillList: idx={0}, name={1}, description_name={2}, description_text={3}, icon_name={4}, skill_group={5}, skill_type={6}, growth_type={7}, growth_max_lv={8}, precede_skill_1={9}, precede_skill_2={10}, mp_use={11}, cooltime={12}, duration_time={13}, auto_attack={14}, mp_unlimited={15}, damage={16}, range={17}, ammo={18}, attack_count={19}, reload_count={20}, accuracy={21}, critical_chance={22}, cooltime_down={23}, hp_regen={24}, mp_renge={25}, gold_chance={26}, item_chance={27}, npc_auto_speed={28}]",
            idx, name, description_name, description_text, icon_name, skill_group,
            skill_type, growth_type, growth_max_lv, precede_skill_1, precede_skill_2,
            mp_use, cooltime, duration_time, auto_attack, mp_unlimited, damage,
            range, ammo, attack_count, reload_count, accuracy, critical_chance,
            cooltime_down, hp_regen, mp_renge, gold_chance, item_chance, npc_auto_speed);
    }

	/// <summary>
	/// Lets a caller test an id before calling get_skill, which indexes without a check.
	/// </summary>
	public static bool contains_key(int skill_idx)
	{
		return CTableManager.Instance.skill_list.ContainsKey (skill_idx);
	}

    /// <summary>
    /// Indexes skill_list directly, so it suits ids already known to exist; find is the variant
    /// that returns null.
    /// </summary>
    public static RefSkillList get_skill(int skill_idx)
    {
        return CTableManager.Instance.skill_list[skill_idx];
    }

    /// <summary>
    /// Costs two lookups, ContainsKey then the indexer, and returns null for an id that is not
    /// loaded.
    /// </summary>
    public static RefSkillList find(int idx)
    {
        if(!CTableManager.Instance.skill_list.ContainsKey(idx))
        {
            return null;
        }

        return CTableManager.Instance.skill_list[idx];
    }
}
