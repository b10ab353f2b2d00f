namespace GameServer.Models.userdata {
    /// <summary>
    /// What a team slot wears in one equip group: the owned item's index (0 for none or for the
    /// hero's basic weapon) and the item table index (0 for an empty group).
    /// </summary>
    [System.Serializable]
    public class EquipmentItems {
        public long item_idx;
        public int ref_item_idx;
    }
}
