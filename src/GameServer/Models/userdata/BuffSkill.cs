namespace GameServer.Models.userdata {
    /// <summary>
    /// A bought or rewarded buff: buff_value applies while apply_remain_time (seconds) is left.
    /// </summary>
    [System.Serializable]
    public class BuffSkill {
        public int ref_skill_idx;
        public string buff_type;
        public float buff_value;
        public int apply_remain_time;

        public bool is_duration() {
            return apply_remain_time > 0;
        }
    }
}
