using System.Collections.Generic;

namespace GameServer.Models.Account {
    using GameServer.Models.userdata;

    /// <summary>
    /// Event rewards given for the stage saved.
    /// </summary>
    [System.Serializable]
    public class StageClearAck {
        public double gold;
        public List<Item> items;
    }
}
