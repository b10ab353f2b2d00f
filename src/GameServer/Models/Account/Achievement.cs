namespace GameServer.Models.Account {
    /// <summary>
    /// The user's progress in one achievement group. reward_tier is the last tier whose reward was
    /// taken (0 for none); next_reward_tier is the tier whose reward comes next, or the group's
    /// last tier once every reward is taken.
    /// </summary>
    [System.Serializable]
    public class Achievement {
        public int group_id;
        public long progress;
        public int reward_tier;
        public int next_reward_tier;

        public Achievement() {
        }

        /// <summary>
        /// A fresh entry for a group the server has not sent, starting at the given (first) tier.
        /// </summary>
        public Achievement(RefAchievement ref_achievement) {
            group_id = ref_achievement.group;
            progress = 0;
            reward_tier = 0;
            next_reward_tier = ref_achievement.tier_level;
        }

        public void update(Achievement achievement) {
            progress = achievement.progress;
            reward_tier = achievement.reward_tier;
            next_reward_tier = achievement.next_reward_tier;
        }

        public void update(long progress) {
            this.progress = progress;
        }

        public void increase_one() {
            progress += 1;
        }

        /// <summary>
        /// A tier is reached whose reward has not been taken.
        /// </summary>
        public bool has_remain_reward() {
            RefAchievement reached = RefAchievement.find_latest_by_progress(group_id, progress);
            return reached != null && reached.tier_level > reward_tier;
        }

        /// <summary>
        /// Every tier's reward has been taken.
        /// </summary>
        public bool is_finished() {
            return reward_tier >= RefAchievement.calculate_total_count_in_group(group_id);
        }

        /// <summary>
        /// Progress has reached the condition of the next reward tier. Example: next tier at 1000
        /// gold and 1200 collected gives true.
        /// </summary>
        public bool is_finished_over() {
            RefAchievement next = RefAchievement.find(group_id, next_reward_tier);
            return next != null && progress >= next.condition;
        }
    }
}
