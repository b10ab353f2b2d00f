using System.Collections.Generic;

namespace GameServer.Models.userdata {
    [System.Serializable]
    public class SkillInventory {
        public List<Skill> skills;

        public SkillInventory() {
            skills = new List<Skill>();
        }

        /// <summary>
        /// A skill the hero already has is replaced by the new one, so each hero keeps one entry
        /// per skill even when the same skills arrive again.
        /// </summary>
        public void add_skill(Skill skill) {
            int index = skills.FindIndex(x => x.ref_char_idx == skill.ref_char_idx && x.ref_skill_idx == skill.ref_skill_idx);
            if (index >= 0) {
                skills[index] = skill;
                return;
            }
            skills.Add(skill);
        }

        public Skill find(int ref_char_idx, int ref_skill_idx) {
            return skills.Find(x => x.ref_char_idx == ref_char_idx && x.ref_skill_idx == ref_skill_idx);
        }

        /// <summary>
        /// Active skill indices are unique to their hero, so the skill index alone finds it. Null
        /// when the user has not learned it.
        /// </summary>
        public Skill find_in_active_skill(int ref_skill_idx) {
            return skills.Find(x => x.ref_skill_idx == ref_skill_idx);
        }
    }
}
