namespace GameServer.Models.Account {
    /// <summary>
    /// One mail of the mailbox; a mailbox_idx of 0 means there is none.
    /// </summary>
    [System.Serializable]
    public class MailBoxInfoAck {
        public long mailbox_idx;
        public MailBoxDefine.REASON reason;
        public MailBoxDefine.REWARD_TYPE reward_type;
        public int reward_idx;
        public int quantity;
    }
}
