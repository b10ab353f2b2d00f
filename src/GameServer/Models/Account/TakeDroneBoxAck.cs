using System.Collections.Generic;

namespace GameServer.Models.Account {
    using GameServer.Models.userdata;

    [System.Serializable]
    public class TakeDroneBoxAck {
        public MailBoxDefine.REWARD_TYPE reward_type;
        public long user_cash;
        public List<Item> received_items;
        public double gold;
        public BuffSkill received_skill;
        /// <summary>
        /// The active skill granted when a skill reward is not a buff (received_skill null).
        /// </summary>
        public int refskill_idx;
        public int remain_ad_skip_count;
    }
}
