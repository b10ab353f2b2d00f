namespace GameServer.Models.Ranking {
    /// <summary>
    /// One player's row in a ranking: percentage is the player's place as a top percentage (12.5
    /// means the top 12.5 percent); rank_first to rank_third count the player's past first, second
    /// and third places.
    /// </summary>
    [System.Serializable]
    public class UserRankingInfo {
        public long user_idx;
        public string nickname;
        public int language_idx;
        public int flag;
        public int rank;
        public float percentage;
        public long score;
        public byte grade;
        public int rank_first;
        public int rank_second;
        public int rank_third;
    }
}
