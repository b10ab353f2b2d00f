namespace GameServer.Models.Account {
    /// <summary>
    /// One Facebook friend's row; support_remain_time is the seconds until the friend can be
    /// supported again.
    /// </summary>
    [System.Serializable]
    public class FriendScoreSlot {
        public string social_id;
        public string nickname;
        public int rank;
        public long score;
        public int language_idx;
        public int flag;
        public bool is_mine;
        public float support_remain_time;
    }
}
