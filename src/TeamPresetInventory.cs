/*
 * An inventory of team presets, plus static helpers that act on the data manager singleton's
 * current user. The helpers look up a preset by number, check for or strip an equipped item, count
 * slots by slot-number range, and build a preset from all owned heroes. find and add come from the
 * Inventory base.
 */
using UnityEngine;
using System.Collections.Generic;
using GameServer.Models.userdata;

[System.Serializable]
public class TeamPresetInventory : Inventory<TeamPreset> {
	public TeamPresetInventory() {
		this.elements = new List<TeamPreset>();
		this.capacity = 0;
	}

	public TeamPresetInventory(int capacity) {
		this.elements = new List<TeamPreset>();
		this.capacity = capacity;
	}

	public static TeamPreset get_team_preset(int presets_num) {
		TeamPreset preset = null;
		preset = CSingletonMonobehaviour<CDataManager>.Instance.user.team_presets.find(x => x.preset_number == presets_num);

		// A missing preset throws instead of returning null, so callers get a usable preset or an
		// exception.
		if (preset == null) throw new System.Exception(string.Format("Cannot find preset. num : {0}", presets_num));

		return preset;
	}
	
	public static bool wearing_this_item_in_current_preset(long instance_id)
	{
		// Checks only the active preset. The loop keeps scanning after a match, which leaves the
		// result unchanged.
		TeamPreset preset = TeamPresetInventory.get_team_preset(CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number());
		bool return_value = false;
		foreach (TeamSlot slot in preset.slots)
		{
			foreach (EquipmentItems equip_item in slot.equip_items)
			{
				if (equip_item.item_idx == instance_id) return_value = true;
			}
		}
		return return_value;
	}

	public static bool wearing_this_item(long instance_id)
	{
		bool return_value = false;
		// Checks every preset, not only the active one.
		foreach (TeamPreset preset in CSingletonMonobehaviour<CDataManager>.Instance.user.team_presets.elements)
		{
			foreach (TeamSlot slot in preset.slots)
			{
				foreach (EquipmentItems equip_item in slot.equip_items)
				{
					if (equip_item.item_idx == instance_id) return_value = true;
				}
			}
		}
		return return_value;

	}


	public static void take_off_this_item(long instance_id, int ref_item_idx)
	{
		// The reference item's equip group decides the replacement. A weapon slot is given the
		// hero's basic item id from the table manager; any other group is set to 0. Every matching
		// slot in every preset is changed.
		RefItemList item = RefItemList.get_item(ref_item_idx);
		EQUIP_GROUP equip_group = (EQUIP_GROUP)item.equip_group;
		foreach (TeamPreset preset in CSingletonMonobehaviour<CDataManager>.Instance.user.team_presets.elements)
		{
			foreach (TeamSlot slot in preset.slots)
			{
				foreach (EquipmentItems equip_item in slot.equip_items)
				{
					if (equip_item.item_idx == instance_id)
					{
						if (equip_group == EQUIP_GROUP.Weapon)
						{
							slot.update_equip_items(equip_group, 0, CSingletonMonobehaviour<CTableManager>.Instance.hero[slot.ref_char_idx].basic_item_id);
						}
						else
						{
							slot.update_equip_items(equip_group, 0, 0);
						}
					}
				}
			}
		}
	}

	public static int get_sortie_count(TeamPreset preset)
	{
		int count = 0;

		foreach (TeamSlot slot in preset.slots)
		{
			// Slots numbered 3 or less are counted here, and get_current_support_count counts
			// those above 3. Slots 1, 2 and 5 give 2 here and 1 there.
			if (slot.slot_num <= 3) count++;
		}

		return count;
	}

	public static int get_current_support_count()
	{
		int support_count = 0;

		int preset_num = CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number();

		var slots = CSingletonMonobehaviour<CDataManager>.Instance.user.team_presets.find(x => x.preset_number == preset_num).slots;

		foreach (TeamSlot slot in slots)
		{
			if (3 < slot.slot_num) support_count++;
		}

		return support_count;
	}

	/// <summary>
	/// Builds one slot per owned hero, numbered from 1 in hero order, each with its basic weapon.
	/// The new preset is appended, even if a preset with the same number already exists.
	/// </summary>
	public static void make_presets_by_hero(User user, byte preset_number) {
		TeamPreset new_preset = new TeamPreset();
		new_preset.preset_number = preset_number;
		
		for (int i=0; i<user.heroes.elements.Count; ++i) {
			Character chr = user.heroes.get_at(i);
				
			TeamSlot temp_slot = new TeamSlot();
			temp_slot.initialize(chr.ref_char_idx);
			temp_slot.update_slot_number(i+1);
			int basic_weapon = RefHero.find(chr.ref_char_idx).basic_item_id;
			temp_slot.update_equip_items(EQUIP_GROUP.Weapon, 0, basic_weapon);
			new_preset.add (temp_slot);
		}
		user.team_presets.add(new_preset);
	}
	

	public bool is_equip_currently(long item_idx) {
		for (int i=0; i<this.elements.Count; ++i) {
			TeamPreset preset = this.elements[i];
			if(preset.exist(item_idx)) return true;
		}
		return false;
	}
	
}
