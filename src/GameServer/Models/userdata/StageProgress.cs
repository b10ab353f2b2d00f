using System;

namespace GameServer.Models.userdata {
    /// <summary>
    /// Where the classic run stands: the stage (day), the wave inside it and the map it is played
    /// on.
    /// </summary>
    [System.Serializable]
    public class StageProgress {
        public int stage;
        public int wave;
        public byte map_idx;

        public void update_map(byte map_idx) {
            this.map_idx = map_idx;
        }

        /// <summary>
        /// After a reset, play resumes at the stage after the best survival stage cleared, from
        /// its first wave. Example: 30 cleared gives stage 31; none cleared gives stage 1.
        /// </summary>
        public void reset_stage(int cleared_stage) {
            stage = cleared_stage + 1;
            wave = 1;
        }

        /// <summary>
        /// Goes back the given number of stages after a game over, never below stage 1.
        /// </summary>
        public void decrease_stage(int count) {
            stage = Math.Max(stage - count, 1);
        }
    }
}
