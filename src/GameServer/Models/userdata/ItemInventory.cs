using System;
using System.Collections.Generic;

namespace GameServer.Models.userdata {
    [System.Serializable]
    public class ItemInventory : Inventory<Item> {
        public ItemInventory() {
            this.elements = new List<Item>();
            this.capacity = 0;
        }

        public void update_capacity(int capacity) {
            this.capacity = capacity;
        }

        public void remove(Item item) {
            elements.Remove(item);
        }

        public List<Item> find_all(Predicate<Item> match) {
            return elements.FindAll(match);
        }

        /// <summary>
        /// Whether the hero's slot in the active preset could take an item of this group; false
        /// when the hero has no slot there.
        /// </summary>
        public bool exist_any_item_to_equip(EQUIP_GROUP group, int ref_char_idx) {
            TeamPreset preset = TeamPresetInventory.get_team_preset(CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number());
            TeamSlot slot = preset.find_slot(ref_char_idx);
            if (slot == null) return false;
            return exist_any_item_to_equip_v2(group, slot);
        }

        /// <summary>
        /// Whether some owned item could be put in this group of the slot, by the rules of the
        /// equip list: the item belongs to the group, is not being repaired, is not worn in the
        /// active preset, and, for ammo and accessories, fits the slot's weapon.
        /// </summary>
        public bool exist_any_item_to_equip_v2(EQUIP_GROUP group, TeamSlot slot) {
            int weapon_idx = slot.equip_items[(int)EQUIP_GROUP.Weapon - 1].ref_item_idx;

            return elements.Exists(item => {
                RefItemList ref_item = RefItemList.get_item(item.ref_item_idx);
                if (ref_item.equip_group != (int)group) return false;
                if (item.state == Item.ITEM_STATE.REPAIR) return false;
                if (TeamPresetInventory.wearing_this_item_in_current_preset(item.item_idx)) return false;
                if (group == EQUIP_GROUP.Weapon) return true;
                // With no weapon in the slot there is nothing for ammo or an accessory to fit.
                return weapon_idx != 0 && TeamSlot.fits_weapon(ref_item, RefItemList.get_item(weapon_idx));
            });
        }

        /// <summary>
        /// The broken item of the lowest rarity, the first in inventory order among equals; null
        /// when nothing is broken.
        /// </summary>
        public Item find_lowest_rarity_broken_item() {
            Item lowest = null;
            int lowest_rarity = int.MaxValue;
            foreach (Item item in elements) {
                if (item.get_item_state() != Item.ITEM_STATE.BROKEN) continue;

                int rarity = RefItemList.get_item(item.ref_item_idx).rarity;
                if (rarity < lowest_rarity) {
                    lowest = item;
                    lowest_rarity = rarity;
                }
            }
            return lowest;
        }

        /// <summary>
        /// "Disassemble all" of a rarity takes every broken item of that rarity that no preset
        /// wears; it is offered when that is more than the one item at hand.
        /// </summary>
        public bool can_disassemble_all(int rarity) {
            List<Item> targets = elements.FindAll(item =>
                item.get_item_state() == Item.ITEM_STATE.BROKEN &&
                RefItemList.get_item(item.ref_item_idx).rarity == rarity &&
                !TeamPresetInventory.wearing_this_item(item.item_idx));
            return targets.Count >= 2;
        }
    }
}
