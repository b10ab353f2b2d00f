namespace GameServer.Models.userdata {
    /// <summary>
    /// Survival tickets and the refill timer: while tickets are below max_ticket, remain_time
    /// counts the seconds to the next ticket.
    /// </summary>
    [System.Serializable]
    public class SurvivalState {
        public int ticket;
        public int max_ticket;
        public int remain_time;
        public int cleared_stage;

        /// <summary>
        /// One second off the refill timer; it stops at 0.
        /// </summary>
        public void decrease_time() {
            if (remain_time > 0)
                remain_time -= 1;
        }

        public bool is_time_end() {
            return remain_time <= 0;
        }

        public bool has_ticket() {
            return ticket > 0;
        }

        public bool has_max_ticket() {
            return ticket >= max_ticket;
        }

        public void update_remain_time(int remain_time) {
            this.remain_time = remain_time;
        }

        public void update_stage(int cleared_stage) {
            this.cleared_stage = cleared_stage;
        }
    }
}
