namespace GameServer.Models.Account {
    using GameServer.Models.userdata;

    [System.Serializable]
    public class BuyLabSkillAck {
        public LabSkill skill;
        public int skill_point;
        public long cash;
        /// <summary>
        /// True when the purchase resets the run, so the client data is wiped and the game
        /// goes back to the login page.
        /// </summary>
        public bool need_reset;
    }
}
