namespace GameServer.Models.Item {
    using GameServer.Models.userdata;

    /// <summary>
    /// What an opened box gave: an item or gold, as result says.
    /// </summary>
    [System.Serializable]
    public class ItemDropOpenAck {
        public enum RewardResult : byte {
            Item,
            Gold,
        }

        public RewardResult result;
        public Item item;
        public double gold;
    }
}
