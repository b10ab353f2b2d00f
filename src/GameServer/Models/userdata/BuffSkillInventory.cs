using System.Collections.Generic;

namespace GameServer.Models.userdata {
    [System.Serializable]
    public class BuffSkillInventory {
        public List<BuffSkill> skills;

        public BuffSkillInventory() {
            skills = new List<BuffSkill>();
        }

        /// <summary>
        /// One buff per type: a buff of a type already held replaces it, since the server sends the
        /// buff with its whole remaining time.
        /// </summary>
        public void add_skill(BuffSkill skill) {
            int index = skills.FindIndex(x => x.buff_type == skill.buff_type);
            if (index >= 0) {
                skills[index] = skill;
                return;
            }
            skills.Add(skill);
        }

        public BuffSkill find(string buff_type) {
            return skills.Find(x => x.buff_type == buff_type);
        }
    }
}
