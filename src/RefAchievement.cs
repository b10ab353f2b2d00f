/*
 * One achievement row parsed from a table row, plus static lookups over CTableManager's
 * achievement dictionary. Rows share a group_id across tiers, and each row has a condition
 * threshold. The lookups scan in dictionary enumeration order, so the progress lookups give
 * tier-ordered answers only when a group's entries enumerate in rising condition order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class RefAchievement
{
	public enum Type
	{
		NONE,
		REACH_STAGE,				// 스테이지 도달
		REACH_TOTAL_HERO_LEVEL,		// 모든 영웅의 레벨합 도달
		KILL_BOSSES,				// 보스 몬스터를 잡은 횟수
		TAPS,						// 백신 분사 횟수
		SKILLS,						// 백신 분사 스킬 사용 횟수
		JOIN_EXPEDITION,			// 원정 카운트
		REACH_EXPEDITION_RANK,		// 원정 순위
		COLLECT_GOLD,				// 골드 획득
		COLLECT_ITEM,				// 아이템 획득 횟수
		UPGRADE_ITEM,				// 아이템 강화 횟수
		SUPPLY_BOX					// 보급상자 개봉 횟수
	}

	/// <summary>
	/// int, byte and long Parse throw on a value that is not a number or is out of range for the
	/// type; for example, a tier_level above 255.
	/// </summary>
	public RefAchievement (Hashtable row)
	{
		this.idx = int.Parse     (CTableManager.get_data (row, "idx"            ).ToString ());
		this.name = CTableManager.get_data (row, "name"            ).ToString ();
		this.description_name = CTableManager.get_data (row, "description_name" ).ToString ();
		this.description_text = CTableManager.get_data (row, "description_text" ).ToString ();
		this.icon_name        = CTableManager.get_data (row, "icon"             ).ToString ();
		this.group       = int.Parse     (CTableManager.get_data (row, "group_id"       ).ToString ());
		this.type        = (Type)CTableManager.find_matched_type (row, "type", Type.NONE);
		this.tier_level      = byte.Parse    (CTableManager.get_data (row, "tier_level"     ).ToString ());
		this.condition       = long.Parse    (CTableManager.get_data (row, "condition"      ).ToString ());
		this.reward = int.Parse     (CTableManager.get_data (row, "reward_cash"    ).ToString ());
	}

	public int    idx           { get; private set; }
	public string name          { get; private set; }
	public string description_name    { get; private set; }
	public string description_text    { get; private set; }
	public string icon_name { get; private set; }
	public int    group         { get; private set; }
	public Type   type          { get; private set; }
	public byte   tier_level        { get; private set; }
	public long   condition     { get; private set; }
	public int    reward        { get; private set; }

	public override string ToString ()
	{
		return string.Format ("[RefAchievement: idx={0}, name={1}, description_name={2}, description_text={3}, icon_name={4}, group={5}, type={6}, tier_level={7}, condition={8}, reward={9}]", 
			this.idx, this.name, this.description_name, 
			this.description_text, this.icon_name,this.group, 
			this.type, this.tier_level, this.condition,
			this.reward);
	}

	/// <summary>
	/// Returns the first match in enumeration order, or null.
	/// </summary>
	public static RefAchievement find (int group_id, int tier_level)
	{
		foreach (KeyValuePair<int, RefAchievement> pair in CSingletonMonobehaviour<CTableManager>.Instance.achievement)
		{
			if (pair.Value.group == group_id && 
				pair.Value.tier_level == tier_level)
				return pair.Value;
		}

		return null;
	}

	/// <summary>
	/// Returns only the first entry of that type, so later tiers with the same type are never
	/// returned.
	/// </summary>
	public static RefAchievement find (Type type)
	{
		foreach (KeyValuePair<int, RefAchievement> pair in CSingletonMonobehaviour<CTableManager>.Instance.achievement)
		{
			if (pair.Value.type == type)
				return pair.Value;
		}
		
		return null;
	}

	/// <summary>
	/// Counts the entries sharing group_id, that is, how many tiers the group has; it is 0 for an
	/// unknown group.
	/// </summary>
	public static int calculate_total_count_in_group (int group_id)
	{
		int count = 0;

		foreach (KeyValuePair<int, RefAchievement> pair in CSingletonMonobehaviour<CTableManager>.Instance.achievement)
		{
			if (pair.Value.group == group_id)
				count++;
		}

		return count;
	}

	/// <summary>
	/// Keeps the last entry whose condition progress has reached. With conditions 10, 50 and 100,
	/// progress 60 gives the 50 entry, and progress 5 gives null.
	/// </summary>
	public static RefAchievement find_latest_by_progress (int group_id, long progress)
	{
		RefAchievement slot = null;

		foreach (KeyValuePair<int, RefAchievement> pair in CSingletonMonobehaviour<CTableManager>.Instance.achievement)
		{
			if (pair.Value.group != group_id)
				continue;

			RefAchievement data = pair.Value;

			if (progress >= data.condition)
				slot = data;
		}

		return slot;
	}

	/// <summary>
	/// Returns the first entry whose condition progress has not reached yet. With conditions 10, 50
	/// and 100, progress 60 gives the 100 entry; progress 150 falls through to the last entry in
	/// the group; an unknown group gives null.
	/// </summary>
	public static RefAchievement find_current_by_progress (int group_id, long progress)
	{
		RefAchievement slot = null;

		foreach (KeyValuePair<int, RefAchievement> pair in CSingletonMonobehaviour<CTableManager>.Instance.achievement)
		{
			if (pair.Value.group != group_id)
				continue;

			slot = pair.Value;

			if (progress < slot.condition)
				return slot;
		}

		return slot;
	}
}
