using System.Collections.Generic;
using System.Linq;

namespace GameServer.Models.Account {
    [System.Serializable]
    public class FriendScoreAck {
        public List<FriendScoreSlot> list;

        /// <summary>
        /// Highest score first, and each row's rank is its place in that order, from 1. Equal
        /// scores keep the server's order.
        /// </summary>
        public void sort() {
            list = list.OrderByDescending(x => x.score).ToList();
            for (int i = 0; i < list.Count; ++i) {
                list[i].rank = i + 1;
            }
        }
    }
}
