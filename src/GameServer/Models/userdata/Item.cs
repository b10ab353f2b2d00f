namespace GameServer.Models.userdata {
    [System.Serializable]
    public class Item {
        public enum ITEM_STATE {
            NORMAL,
            EQUIP,
            BROKEN,
            REPAIR,
        }

        public long item_idx;
        public int ref_item_idx;
        public int quantity;
        public int level;
        public ITEM_STATE state;
        public int repair_remain_time;
        public int remain_ad_time;
        /// <summary>
        /// Skill points the server pays back when the item is disassembled in its normal state;
        /// also the base of the upgrade cost.
        /// </summary>
        public int normal_payback;
        /// <summary>
        /// Skill points the server pays back when the item is disassembled while broken.
        /// </summary>
        public int broken_payback;

        /// <summary>
        /// The item's condition: a worn item (EQUIP) is in working order, so it reads as NORMAL;
        /// BROKEN and REPAIR read as they are.
        /// </summary>
        public ITEM_STATE get_item_state() {
            if (state == ITEM_STATE.EQUIP)
                return ITEM_STATE.NORMAL;
            return state;
        }

        /// <summary>
        /// Skill points disassembling the item gives now: the broken payback while it is broken,
        /// otherwise the normal payback.
        /// </summary>
        public int calculate_disassemble_reward_skillpoint() {
            if (get_item_state() == ITEM_STATE.BROKEN)
                return broken_payback;
            return normal_payback;
        }
    }
}
