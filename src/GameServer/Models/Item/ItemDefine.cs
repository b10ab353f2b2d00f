namespace GameServer.Models.Item {
    public class ItemDefine {
        /// <summary>
        /// How a repair is sped up: paid with cash, by watching an ad, or with an ad-skip ticket.
        /// </summary>
        public enum RepairTimeRequestType : byte {
            CASH,
            AD,
            AD_SKIP_TICKET,
        }
    }
}
