using System.Collections.Generic;

namespace GameServer.Models.userdata.laboratory {
    [System.Serializable]
    public class LabSkillInventory {
        public List<LabSkill> skills;

        public LabSkillInventory() {
            skills = new List<LabSkill>();
        }

        /// <summary>
        /// A bought lab skill already held is replaced by the new one, which carries its new
        /// level.
        /// </summary>
        public void add(LabSkill skill) {
            int index = skills.FindIndex(x => x.ref_lab_idx == skill.ref_lab_idx);
            if (index >= 0) {
                skills[index] = skill;
                return;
            }
            skills.Add(skill);
        }

        public LabSkill find(int ref_lab_idx) {
            return skills.Find(x => x.ref_lab_idx == ref_lab_idx);
        }
    }
}
