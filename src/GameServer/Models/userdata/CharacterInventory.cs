using System.Collections.Generic;

namespace GameServer.Models.userdata {
    [System.Serializable]
    public class CharacterInventory : Inventory<Character> {
        public CharacterInventory() {
            this.elements = new List<Character>();
        }

        /// <summary>
        /// Sum of every owned hero's level. Example: heroes at levels 3, 5 and 10 give 18.
        /// </summary>
        public int get_total_hero_level() {
            int total = 0;
            foreach (Character character in elements) {
                total += character.level;
            }
            return total;
        }

        /// <summary>
        /// Upgrades put into one passive type of one hero: the levels of that hero's passive
        /// skills of the type, added up. 0 for a hero the user does not own.
        /// </summary>
        public int get_passive_upgrade_count(int ref_char_idx, SKILL_TYPE skill_type) {
            Character character = find(x => x.ref_char_idx == ref_char_idx);
            if (character == null) return 0;

            int count = 0;
            foreach (Skill skill in character.passive_skills) {
                if (RefSkillList.get_skill(skill.ref_skill_idx).skill_type == (int)skill_type)
                    count += skill.level;
            }
            return count;
        }

        /// <summary>
        /// Every hero goes back to level 1.
        /// </summary>
        public void reset_level() {
            foreach (Character character in elements) {
                character.level = 1;
            }
        }
    }
}
