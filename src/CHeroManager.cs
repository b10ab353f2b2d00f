/*
 * Spawns, tracks, rearranges and removes hero characters at the hero spawn points, and works out
 * hero damage, hire and upgrade costs and whether the user can afford them, from the hero table
 * and user data. The characters array holds one CCharacterInfo per spawn point, indexed by a team
 * slot's slot_num minus one. The reload, game-over, lookup, destroy and reposition methods all
 * walk that array. initialize must run before the rest, since it creates the array. Spawning,
 * reloading and repositioning each end by scheduling the main UI's bullet and skill info updates.
 */
using UnityEngine;
using System.Linq;
using Definitions;
using GameServer.Models.userdata;

public class CHeroManager : CSubManager
{
    public CCharacterInfo[] characters { get; private set; }

    public override void initialize()
    {
        // Only the first child of each spawn point that has children is destroyed, clearing heroes
        // left under the points.
        foreach (Transform spawn_point in CSpawnPointHero.Instance.hero_spawn_point)
        {
            if (0 < spawn_point.childCount)
                Object.Destroy(spawn_point.GetChild(0).gameObject);
        }

        // Nine empty entries; since index is slot_num - 1, slot numbers 1 to 9 fit. Every method
        // that walks the array skips null entries.
        characters = new CCharacterInfo[9];
    }

    public void reload_all_hero()
    {
        // Entries with no character or no weapon are skipped, so only armed heroes reload and play
        // the shot animation.
        foreach (CCharacterInfo character_info in characters)
        {
            if (character_info == null)
                continue;

            if (character_info.character == null)
                continue;

            if (character_info.character.weapon == null)
                continue;

            character_info.character.weapon.reload();
            character_info.character.animation.play(ANIMATION_TYPE.SHOT);
        }

        // Unity's Invoke calls the named CMain method after 0.01 seconds rather than at once.
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().Invoke("update_bullet_info", .01f);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().Invoke("update_skill_info", .01f);
    }

    public void gameover_action_all()
    {
        foreach (CCharacterInfo character_info in characters)
        {
            if (character_info == null)
                continue;

            if (character_info.character == null)
                continue;

              character_info.character.gameover_action();
        }
    }

    /// <summary>
    /// Looks the hero up in the active preset's slot and builds it at that slot's spawn point. If
    /// the character index is missing from the hero table, nothing is spawned, but the UI updates
    /// are still scheduled.
    /// </summary>
    public void spawn(int hero_idx)
    {
        Debug.Log("spawn : " + hero_idx);

        int active_preset_number = CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number();
        TeamSlot slot = TeamPresetInventory.get_team_preset(active_preset_number).find_slot(hero_idx);
        // slot_num is 1-based; for example slot 4 goes to spawn point and array index 3.
        int spawn_idx = slot.slot_num - 1;
		int char_idx = slot.ref_char_idx;

        if (CSingletonMonobehaviour<CTableManager>.Instance.hero.ContainsKey(char_idx))
        {
            RefHero ref_hero = CSingletonMonobehaviour<CTableManager>.Instance.hero[char_idx];
            RefHeroSkin ref_hero_skin = RefHeroSkin.find(HeroSkinInventory.get_hero_skin_idx(char_idx));
            // The prefab comes from the user's chosen skin for this hero, not from the hero record
            // itself.
            string res_path = "prefab/hero/" + ref_hero_skin.prefab_name;
            GameObject go = Resources.Load<GameObject>(res_path);
            CCharacter character = Object.Instantiate(go).GetComponent<CCharacter>();

            // After parenting, the local transform is reset so the hero sits exactly on the spawn
            // point with no rotation and unit scale.
            character.transform.parent = CSpawnPointHero.Instance.hero_spawn_point[spawn_idx];
            character.transform.localPosition = Vector3.zero;
            character.transform.localEulerAngles = Vector3.zero;
            character.transform.localScale = Vector3.one;

            character.initialize(ref_hero);

            // The first three equip entries are passed, in that order, as weapon, ammo and
            // accessory indices.
            int weapon_idx = slot.equip_items[0].ref_item_idx;
            int ammo_idx = slot.equip_items[1].ref_item_idx;
            int accessory_idx = slot.equip_items[2].ref_item_idx;
            character.refresh_equip_items(weapon_idx, ammo_idx, accessory_idx);

            // Slots 1 to 3 are player controlled and slots 4 and up act on their own;
            // refresh_hero_position_all applies the same rule.
            character.input_type = ((slot.slot_num <= 3) ? CharacterInputType.Manual : CharacterInputType.Automatic);

            // Any entry already at this index is replaced by the new one.
            characters[spawn_idx] = new CCharacterInfo(char_idx, character);
        }

        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().Invoke("update_bullet_info", .01f);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().Invoke("update_skill_info", .01f);
    }

    public void spawn_all()
    {
        Debug.Log("spawn_all");
        // Clearing first leaves each old entry with hero_idx 0 and no character, so slots that
        // fail the table check below keep an empty entry.
        destroy_hero_all();

        int active_preset_number = CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number();
        foreach (TeamSlot slot in TeamPresetInventory.get_team_preset(active_preset_number).slots)
        {
            int spawn_idx = slot.slot_num - 1;
            int char_idx = slot.ref_char_idx;

            if (CSingletonMonobehaviour<CTableManager>.Instance.hero.ContainsKey(char_idx))
            {
                RefHero ref_hero = CSingletonMonobehaviour<CTableManager>.Instance.hero[char_idx];
                RefHeroSkin ref_hero_skin = RefHeroSkin.find(HeroSkinInventory.get_hero_skin_idx(char_idx));
                string res_path = "prefab/hero/" + ref_hero_skin.prefab_name;
                GameObject go = Resources.Load<GameObject>(res_path);
                GameObject instance_go = Object.Instantiate(go);
                CCharacter character = instance_go.GetComponent<CCharacter>();

                character.transform.parent = CSpawnPointHero.Instance.hero_spawn_point[spawn_idx];
                character.transform.localPosition = Vector3.zero;
                character.transform.localEulerAngles = Vector3.zero;
                character.transform.localScale = Vector3.one;

                character.initialize(ref_hero);

                int weapon_idx = slot.equip_items[0].ref_item_idx;
                int ammo_idx = slot.equip_items[1].ref_item_idx;
                int accessory_idx = slot.equip_items[2].ref_item_idx;
                character.refresh_equip_items(weapon_idx, ammo_idx, accessory_idx);

                character.input_type = ((slot.slot_num <= 3) ? CharacterInputType.Manual : CharacterInputType.Automatic);

                characters[spawn_idx] = new CCharacterInfo(char_idx, character);
            }
        }

        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().Invoke("update_bullet_info", .01f);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().Invoke("update_skill_info", .01f);
    }

    /// <summary>
    /// Only the first entry with a matching hero_idx is destroyed. The entry stays in the array,
    /// reset to hero_idx 0 and no character.
    /// </summary>
    public void destroy_hero(int hero_idx)
    {
        Debug.Log("destroy_hero : " + hero_idx);
        foreach (CCharacterInfo character_data in characters)
        {
            if (character_data == null)
                continue;

            if (character_data.hero_idx == hero_idx)
            {
                character_data.destroy();
                break;
            }
        }
    }

    public void destroy_hero_all()
    {
        Debug.Log("destroy_hero_all");
        foreach (CCharacterInfo character_data in characters)
        {
            if (character_data == null)
                continue;

            // Entries already destroyed have no character and are skipped, so their game objects
            // are not destroyed again.
            if (character_data.character != null)
            {
                Debug.Log("data : " + character_data.hero_idx);
                character_data.destroy();
            }
        }
    }

    /// <summary>
    /// Moves live heroes to match the active preset by swapping array entries rather than
    /// respawning. For example, if hero 7 sits at index 4 and its slot_num is 2, entries 1 and 4
    /// swap and hero 7 is moved under spawn point 1. The entry moved to index 4 is only reparented
    /// when its own slot comes up. Only position and input type are reset; rotation and scale are
    /// kept.
    /// </summary>
    public void refresh_hero_position_all()
    {
        Debug.Log("refresh_hero_position_all");
        int active_preset_number = CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number();
        foreach (TeamSlot slot in TeamPresetInventory.get_team_preset(active_preset_number).slots)
        {
            int spawn_idx = slot.slot_num - 1;
            int char_idx = slot.ref_char_idx;
            CCharacterInfo temp = new CCharacterInfo();

            // A hero that no entry holds has nothing to move, so its slot is skipped.
            int char_info_index = get_hero_info_index(char_idx);
            if (char_info_index < 0)
                continue;

            //배치가 바뀌는것들 교체
            temp = characters[spawn_idx];
            characters[spawn_idx] = characters[char_info_index];
            characters[char_info_index] = temp;

            // The swapped-in entry is the one that holds this hero, so its character is live.
            characters[spawn_idx].character.transform.parent = CSpawnPointHero.Instance.hero_spawn_point[spawn_idx];
            characters[spawn_idx].character.transform.localPosition = Vector3.zero;
            characters[spawn_idx].character.input_type = ((slot.slot_num <= 3) ? CharacterInputType.Manual : CharacterInputType.Automatic);
        }
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().Invoke("update_bullet_info", .01f);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>().Invoke("update_skill_info", .01f);
    }

    /// <summary>
    /// Scans all entries and keeps the last match, so it returns null when no entry holds the hero.
    /// </summary>
    public CCharacterInfo get_hero_info(int hero_idx)
    {
        Debug.Log("get_hero_info : " + hero_idx);
        CCharacterInfo ret = null;
        foreach (CCharacterInfo character_data in characters)
        {
            if (character_data == null)
                continue;

            if (character_data.hero_idx == hero_idx)
                ret = character_data;
        }

        return ret;
    }

    /// <summary>
    /// Returns the last matching index, or -1 when no entry holds the hero.
    /// </summary>
    public int get_hero_info_index(int hero_idx)
    {
        Debug.Log("get_hero_info_index" + hero_idx);
        int ret = -1;
        for(int i = 0; i <  characters.Length; i++)
        {
            if (characters[i] == null)
                continue;

            if (characters[i].hero_idx == hero_idx)
                ret = i;
        }

       return ret;
    }

    /// <summary>
    /// Damage depends only on the hero's level in the user's hero list. A hero index missing from
    /// the table yields 1.
    /// </summary>
    public double get_hero_damage(int hero_idx)
    {
        double ret = 1;
        if (CSingletonMonobehaviour<CTableManager>.Instance.hero.ContainsKey(hero_idx))
        {
            RefHero ref_hero = CSingletonMonobehaviour<CTableManager>.Instance.hero[hero_idx];
            int lv = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.find(x => x.ref_char_idx == hero_idx).level;
            ret = CCoreSettings.get_hero_damage(lv);
        }
        return ret;
    }

    public double get_hero_damage_per_levelup(int hero_idx)
    {
        double ret = 1;
        if (CSingletonMonobehaviour<CTableManager>.Instance.hero.ContainsKey(hero_idx))
        {
            RefHero ref_hero = CSingletonMonobehaviour<CTableManager>.Instance.hero[hero_idx];
            int lv = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.find(x => x.ref_char_idx == hero_idx).level;
            // Level is capped at 9999, the same cap can_upgrade uses. For example, at level 5 the
            // result is damage(6) - damage(5), and at 9999 it is 0.
            int levelUpLv = Mathf.Min(lv + 1, 9999);

            ret = CCoreSettings.get_hero_damage(levelUpLv) - CCoreSettings.get_hero_damage(lv);
        }
        return ret;
    }

    /// <summary>
    /// Hire cost comes from the table's start_lv. An index missing from the table costs 0.
    /// </summary>
    public double get_hero_open_cost(int hero_idx)
    {
        double ret = 0;
        if (CSingletonMonobehaviour<CTableManager>.Instance.hero.ContainsKey(hero_idx))
        {
            RefHero ref_hero = CSingletonMonobehaviour<CTableManager>.Instance.hero[hero_idx];
            ret = CCoreSettings.get_hire_cost(ref_hero.start_lv);
        }
        return ret;
    }

    /// <summary>
    /// Unlike the damage and hire methods, this reads the user's hero level with no table check.
    /// </summary>
    public double get_hero_upgrade_cost(int hero_idx)
    {
        double ret = 0;
        int lv = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.find(x => x.ref_char_idx == hero_idx).level;
        ret = CCoreSettings.get_hero_upgrade_cost(lv);

        return ret;
    }

    public bool can_hire(int hero_idx)
    {        
        bool ret = true;
        // A nonzero unlock_order is the character index of another hero the user must already own
        // before this one can be hired.
        int unlock_order = CSingletonMonobehaviour<CTableManager>.Instance.hero[hero_idx].unlock_order;
		if(unlock_order != 0 )
		{
			Character character = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.find(x => x.ref_char_idx == unlock_order);
			if(character == null )
			{
				ret = false;
			}
		}
        // Both conditions must hold; once either sets ret to false it stays false.
        double cost = get_hero_open_cost(hero_idx);
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.gold < cost)
            ret = false;

        return ret;
    }

    public bool can_upgrade(int hero_idx)
    {
        bool ret = false;
        // Upgrades stop at level 9999, and the current upgrade cost must not exceed the user's
        // gold.
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.find(x => x.ref_char_idx == hero_idx).level < 9999)
        {
            double cost = get_hero_upgrade_cost(hero_idx);
            if (cost <= CSingletonMonobehaviour<CDataManager>.Instance.user.gold)
                ret = true;
        }
        return ret;
    }

    /// <summary>
    /// Checks neither the level cap nor gold; can_upgrade holds those checks. The cost is read
    /// before the level goes up, so the user pays the cost of the current level.
    /// </summary>
    public void upgrade(int hero_idx)
    {
        double cost = get_hero_upgrade_cost(hero_idx);
        CSingletonMonobehaviour<CDataManager>.Instance.user.add_gold(-cost);
        CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.find(x => x.ref_char_idx == hero_idx).level++;
    }

    /// <summary>
    /// Pairs a hero's character index with its spawned character; an entry with hero_idx 0 and no
    /// character is the empty state.
    /// </summary>
    [System.Serializable]
    public class CCharacterInfo
    {
        public int hero_idx;
        public CCharacter character;

        public CCharacterInfo()
        {
            hero_idx = 0;
            character = null;
        }

        public CCharacterInfo(int hero_idx, CCharacter character)
        {
            this.hero_idx = hero_idx;
            this.character = character;
        }

        public void refresh(int hero_idx, CCharacter character)
        {
            Debug.Log(string.Format("refresh. hero_idx {0}, character {1}", hero_idx, character));
            this.hero_idx = hero_idx;
            this.character = character;
        }

        /// <summary>
        /// Unity destroys the game object at the end of the frame, but the entry is reset to the
        /// empty state at once.
        /// </summary>
        public void destroy()
        {
            GameObject.Destroy(character.gameObject);
            this.hero_idx = 0;
            character = null;
        }
    }
}
