using System.Collections.Generic;

namespace GameServer.Models.userdata {
    [System.Serializable]
    public class Character {
        public int ref_char_idx;
        public int level;
        public Skill active_skill;
        public List<Skill> passive_skills;

        public Character() {
            passive_skills = new List<Skill>();
        }

        /// <summary>
        /// Adds a newly opened tree skill; a skill already listed is replaced.
        /// </summary>
        public void add_skill(Skill skill) {
            int index = passive_skills.FindIndex(x => x.ref_skill_idx == skill.ref_skill_idx);
            if (index >= 0) {
                passive_skills[index] = skill;
                return;
            }
            passive_skills.Add(skill);
        }

        /// <summary>
        /// Points the hero's skills at the matching objects of the skill inventory (same hero and
        /// skill), so that an upgrade written to the inventory is seen through the hero as well.
        /// Skills with no match keep their own object.
        /// </summary>
        public void overwrite_matched_skills(List<Skill> skills) {
            for (int i = 0; i < passive_skills.Count; ++i) {
                Skill matched = find_matched(skills, passive_skills[i]);
                if (matched != null) passive_skills[i] = matched;
            }

            if (active_skill != null) {
                Skill matched = find_matched(skills, active_skill);
                if (matched != null) active_skill = matched;
            }
        }

        Skill find_matched(List<Skill> skills, Skill skill) {
            return skills.Find(x => x.ref_char_idx == skill.ref_char_idx && x.ref_skill_idx == skill.ref_skill_idx);
        }
    }
}
