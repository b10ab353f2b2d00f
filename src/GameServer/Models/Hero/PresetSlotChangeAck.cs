namespace GameServer.Models.Hero {
    /// <summary>
    /// The two slots after the exchange: each hero with its new slot number.
    /// </summary>
    [System.Serializable]
    public class PresetSlotChangeAck {
        public byte preset_number_01;
        public byte slot_number_01;
        public int ref_char_idx_01;
        public byte slot_number_02;
        public int ref_char_idx_02;
    }
}
