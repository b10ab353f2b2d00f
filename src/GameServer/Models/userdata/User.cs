/*
 * The client-side user model, merged from server replies. update_from_server takes the server's
 * sections, rebuilds client-only data from game_data, and then re-applies skill data to each hero.
 * game_data is a JSON string holding gold and completed tutorials, and make_gamedata produces it.
 * update merges a locally held user back in. The class also reports whether any hero has an item
 * to equip and computes the maximum wave.
 */
using System.Collections;
using GameServer.Models.userdata.laboratory;
using JsonFx.Json;
using UnityEngine;

namespace GameServer.Models.userdata
{
    [System.Serializable]
    public class User
    {
        public UserAccount account;
        public CharacterInventory heroes;
        public ItemInventory items;
        public SkillInventory skill_inven;
        public BuffSkillInventory buffskill_inven;
        public StageProgress stage_progress;
        public Wall wall;

        public TeamPresetInventory team_presets;
        public SurvivalState survival_state;
        public HeroSkinInventory hero_skin_inventory;
        public LabSkillInventory lab_skill_inventory;
        public double gold;
        public TutorialState tutorial_state;

        /// <summary>
        /// Only these sections are allocated here. heroes, stage_progress, wall, team_presets and
        /// the other sections stay null until update_from_server assigns them.
        /// </summary>
        public User()
        {
            account = new UserAccount();
            items = new ItemInventory();
            skill_inven = new SkillInventory();
            buffskill_inven = new BuffSkillInventory();
            tutorial_state = new TutorialState();
        }

        public string game_data { get; set; }

        public void initialize_client_data()
        {
            gold = 0;
        }

        public void update_from_server(User user)
        {
            account = user.account;
            // A banned account takes only the account section; no other section is replaced and
            // none of the later steps run.
            if (account.ban_remain_time > 0f) return;

            account.achievement_manager.refresh();
            account.achievement_manager.register_events();
            heroes = user.heroes;
            items = user.items;
            skill_inven = user.skill_inven;
            buffskill_inven = user.buffskill_inven;
            // stage_progress and wall are replaced only when the server values are positive.
            // Otherwise the current objects are kept, and on a newly constructed User those are
            // still null.
            if(user.stage_progress.stage > 0) stage_progress = user.stage_progress;
            if (user.wall.level > 0)
                wall = user.wall;
            team_presets = user.team_presets;
            // Presets are sorted right after assignment, so each preset's slot list is in slot_num
            // order for later readers.
            foreach (TeamPreset preset in team_presets.elements)
            {
                preset.sort();
            }
            items.update_capacity(account.item_inven);
            game_data = user.game_data;
            survival_state = user.survival_state;
            hero_skin_inventory = user.hero_skin_inventory;
            lab_skill_inventory = user.lab_skill_inventory;
            // Restoring must follow the game_data assignment. post_update_server must follow the
            // replacement of both heroes and skill_inven.
            restore_gamedata();
            post_update_server();
        }

        void post_update_server()
        {
            foreach(var hero in heroes.elements)
            {
                hero.overwrite_matched_skills(skill_inven.skills);
            }
        }

        public byte get_active_preset_number()
        {
            return account.presets_num;
        }

        public void set_active_preset_number(byte preset_number)
        {
            account.presets_num = preset_number;
        }


        public string make_gamedata()
        {
            Hashtable data = new Hashtable();
            // The "r" round-trip format lets double.Parse in restore_gamedata recover exactly the
            // same value.
            data.Add("gold", gold.ToString("r"));
            data.Add("tutorial", tutorial_state.completed_list);
            return JsonWriter.Serialize(data);
        }

        public void restore_gamedata()
        {
            if (string.IsNullOrEmpty(game_data)) return;

            var table = JsonReader.Deserialize<Hashtable>(game_data);

            if (table.ContainsKey("gold"))
            {
                gold = double.Parse(table["gold"].ToString());
            }

            if(table.ContainsKey("tutorial"))
            {
                // The as cast gives null when the stored value is not a string array, and
                // TutorialState then starts empty.
                tutorial_state = new TutorialState(table["tutorial"] as string[]);
            }
        }
          
        public void add_gold(double add)
        {
            gold += add;
        }

        public void reset_gold()
        {
            gold = 0;
        }

        /// <summary>
        /// Merge rule: gold and the active preset number always come from the local user. The
        /// tutorial state is taken only when the local user has more completed entries, so 3 here
        /// against 5 locally takes the local state. A banned account skips the whole merge.
        /// </summary>
        public void update(User local_user)
        {
            if (account.ban_remain_time > 0f) return;

            gold = local_user.gold;
            set_active_preset_number(local_user.get_active_preset_number());

            if(tutorial_state.completed_list.Count < local_user.tutorial_state.completed_list.Count)
            {
                tutorial_state = local_user.tutorial_state;
            }
        }

        public bool exist_any_item_to_equip()
        {
            // Returns true at the first hero that has any weapon, ammo or accessory available to
            // equip.
            for (int i = 0; i < heroes.get_count(); ++i)
            {
                Character chr = heroes.get_at(i);
                if (items.exist_any_item_to_equip(EQUIP_GROUP.Weapon, chr.ref_char_idx))
                    return true;
                if (items.exist_any_item_to_equip(EQUIP_GROUP.Ammo, chr.ref_char_idx))
                    return true;
                if (items.exist_any_item_to_equip(EQUIP_GROUP.Accessory, chr.ref_char_idx))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns 5 when the COLD_SLEEP lab skill or its reference row is missing. Otherwise
        /// plus_wave is level times value_amount, truncated, so level 3 with 1.5 gives 4. That
        /// value is passed with 5 and the current stage to RefLaboratory.calculate_wave.
        /// </summary>
        public int calculate_max_wave()
        {
            LabSkill skill = lab_skill_inventory.find(RefLaboratory.COLD_SLEEP);

            if(skill == null) return 5;

            RefLaboratory lab_info = RefLaboratory.find(skill.ref_lab_idx);

            if (lab_info == null) return 5;

            int plus_wave = (int)(skill.level * lab_info.value_amount);

            int max_wave_count = RefLaboratory.calculate_wave(5, stage_progress.stage, plus_wave);

            return max_wave_count;
        }
    }
}
