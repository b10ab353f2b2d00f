namespace GameServer.Models.Item {
    /// <summary>
    /// A box that drops in a wave of the stage, from the gacha ref_gacha_idx.
    /// </summary>
    [System.Serializable]
    public class ItemDropInfo {
        public enum MONSTER_TYPE : byte {
            NORMAL,
            BOSS,
            BIGBOSS,
        }

        public long drop_item_idx;
        public int wave_number;
        public int ref_gacha_idx;
        public MONSTER_TYPE monster_type;
    }
}
