namespace GameServer.Models.userdata {
    /// <summary>
    /// One learned skill of one hero. buff_value is the skill's base value from the skill table
    /// (the level 1 value), sent by the server with the skill.
    /// </summary>
    [System.Serializable]
    public class Skill {
        public long hero_idx;
        public int ref_char_idx;
        public int ref_skill_idx;
        public int level;
        public int skill_group;
        public float buff_value;
    }
}
