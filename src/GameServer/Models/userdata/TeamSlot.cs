using System.Collections.Generic;

namespace GameServer.Models.userdata {
    /// <summary>
    /// One hero's place in a preset. equip_items holds one entry per equip group, indexed by the
    /// group value minus one: 0 weapon, 1 ammo, 2 accessory.
    /// </summary>
    [System.Serializable]
    public class TeamSlot {
        public int ref_char_idx;
        public int slot_num;
        public List<EquipmentItems> equip_items;

        public TeamSlot() {
            equip_items = new List<EquipmentItems>();
        }

        /// <summary>
        /// Starts the slot for a hero with the three equip groups empty.
        /// </summary>
        public void initialize(int ref_char_idx) {
            this.ref_char_idx = ref_char_idx;
            equip_items = new List<EquipmentItems>();
            for (int i = 0; i < 3; ++i) {
                equip_items.Add(new EquipmentItems());
            }
        }

        public void update_slot_number(int slot_num) {
            this.slot_num = slot_num;
        }

        public void update_equip_items(EQUIP_GROUP group, long item_idx, int ref_item_idx) {
            EquipmentItems equip = equip_items[(int)group - 1];
            equip.item_idx = item_idx;
            equip.ref_item_idx = ref_item_idx;
        }

        /// <summary>
        /// The ammo and accessory that must come off when this weapon goes on because they do not
        /// fit it, by group, 0 for a group that stays. Any item other than a weapon takes nothing
        /// off.
        /// </summary>
        public Dictionary<EQUIP_GROUP, long> find_auto_takeoff_items(RefItemList weapon) {
            Dictionary<EQUIP_GROUP, long> takeoff_items = new Dictionary<EQUIP_GROUP, long>();
            takeoff_items[EQUIP_GROUP.Ammo] = 0;
            takeoff_items[EQUIP_GROUP.Accessory] = 0;

            if (weapon.equip_group != (int)EQUIP_GROUP.Weapon) return takeoff_items;

            foreach (EQUIP_GROUP group in new EQUIP_GROUP[] { EQUIP_GROUP.Ammo, EQUIP_GROUP.Accessory }) {
                EquipmentItems equip = equip_items[(int)group - 1];
                if (equip.ref_item_idx == 0) continue;
                if (!fits_weapon(RefItemList.get_item(equip.ref_item_idx), weapon))
                    takeoff_items[group] = equip.item_idx;
            }
            return takeoff_items;
        }

        /// <summary>
        /// An ammo or accessory fits a weapon when its type's equip table has a non-zero entry for
        /// the weapon's type.
        /// </summary>
        internal static bool fits_weapon(RefItemList item, RefItemList weapon) {
            return RefItemType.get_item_type(item.type).equip[weapon.type] != 0;
        }

        /// <summary>
        /// Deep copy, so later edits to the source slot's equipment do not reach this one.
        /// </summary>
        public void overwrite(TeamSlot slot) {
            ref_char_idx = slot.ref_char_idx;
            slot_num = slot.slot_num;
            equip_items = new List<EquipmentItems>();
            foreach (EquipmentItems equip in slot.equip_items) {
                EquipmentItems copy = new EquipmentItems();
                copy.item_idx = equip.item_idx;
                copy.ref_item_idx = equip.ref_item_idx;
                equip_items.Add(copy);
            }
        }

        public bool exist(long item_idx) {
            return equip_items.Exists(x => x.item_idx == item_idx);
        }
    }
}
