namespace GameServer.Models.userdata {
    /// <summary>
    /// The account's on/off settings as byte values.
    /// </summary>
    public class Account {
        public enum ALARM_STATE : byte {
            OFF = 0,
            ON = 1,
        }

        /// <summary>
        /// UserAccount.expedition_now holds this: 1 while the player is on an expedition.
        /// </summary>
        public enum EXPEDITION_STATE : byte {
            OFF = 0,
            ON = 1,
        }
    }
}
