namespace GameServer.Models.userdata {
    /// <summary>
    /// The supply drone: remain_sec until it appears, and the advertising row its box offers.
    /// </summary>
    [System.Serializable]
    public class DroneBox {
        public int ref_adv_idx;
        public int remain_sec;
    }
}
