using System.Collections.Generic;
using GameServer.Models.Hero;

namespace GameServer.Models.userdata {
    /// <summary>
    /// What the client keeps for the server: the stage progress, the wall, the game data string
    /// (gold and tutorial) and every hero's level, taken from the user when it is made.
    /// </summary>
    [System.Serializable]
    public class ClientData {
        public StageProgress stage_progress;
        public Wall wall;
        public string game_data;
        public List<HeroLevelInfo> heroes;

        public ClientData() {
            heroes = new List<HeroLevelInfo>();
        }

        public ClientData(User user) {
            stage_progress = user.stage_progress;
            wall = user.wall;
            game_data = user.make_gamedata();
            heroes = new List<HeroLevelInfo>();
            for (int i = 0; i < user.heroes.get_count(); ++i) {
                heroes.Add(new HeroLevelInfo(user.heroes.get_at(i)));
            }
        }
    }
}
