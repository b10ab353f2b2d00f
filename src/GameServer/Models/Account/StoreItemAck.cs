namespace GameServer.Models.Account {
    using GameServer.Models.userdata;

    /// <summary>
    /// What a store product gave; each part is null or 0 when the product does not give it.
    /// </summary>
    [System.Serializable]
    public class StoreItemAck {
        public long user_cash;
        public BuffSkill buffskill;
        public Item item;
        public int skill_point;
    }
}
