using System.Collections.Generic;

namespace GameServer.Models.Account {
    /// <summary>
    /// The ids of the friends the user has invited and not yet been rewarded for.
    /// </summary>
    [System.Serializable]
    public class InviteListAck {
        public List<string> list;

        public void remove(string target_id) {
            list.Remove(target_id);
        }
    }
}
