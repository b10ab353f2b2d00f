namespace GameServer.Models.Tournament {
    /// <summary>
    /// The user's entry in a tournament.
    /// </summary>
    [System.Serializable]
    public class TournamentJoinedInfo {
        public long idx;
        public byte grade;
        public bool reward_received;
    }
}
