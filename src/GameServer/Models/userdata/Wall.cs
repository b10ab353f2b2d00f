/*
 * Wall state: hit points and a level that starts at 1 and can be reset to 1.
 */
namespace GameServer.Models.userdata {
    [System.Serializable]
    public class Wall {
        public int hp;
        public int level;
        public Wall() {
            level = 1;
        }

        public void reset_level() {
            this.level = 1;
        }
    }
}
