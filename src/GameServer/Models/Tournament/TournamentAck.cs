namespace GameServer.Models.Tournament {
    /// <summary>
    /// The tournament running now; a tournament_idx of 0 or less means none.
    /// </summary>
    [System.Serializable]
    public class TournamentAck {
        public long tournament_idx;
        public int left_to_join;
        public int left_to_end;
        public TournamentJoinedInfo joined_info;
    }
}
