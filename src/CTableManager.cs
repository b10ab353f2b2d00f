/*
 * Reads every JSON table under Resources/tables into in-memory collections that the rest of the
 * game looks up by key. initialize creates each collection anew and then runs one loader per table
 * in a fixed order. Each loader loads a TextAsset, decodes it with MiniJSON into an ArrayList of
 * Hashtable rows, and skips rows whose key cell is missing or empty. It then builds the matching
 * Ref object from the row and stores it. Every loader relies on the static helpers at the end:
 * get_data turns a missing or null cell into an empty string, is_invalid tests for that, and
 * find_matched_type turns a cell's text into an enum member. The collections are null until
 * initialize runs, and each call replaces them with new instances, so references taken earlier
 * keep the old contents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every design table read from Resources/tables as JSON. Each table is keyed by its idx
/// column, except animation, which has two keys, gacha_group and gacha_group_chance, which have no
/// unique column and are keyed by row number, and national_flags, which is a list. The maps are
/// filled only by initialize and are read-only to other classes through their private setters.
/// </summary>
public class CTableManager : CSingletonMonobehaviour<CTableManager>
{
    /// <summary>
    /// Each map's key is the idx property of the Ref object that the loader builds, not the raw
    /// JSON cell. A key is present only if its row passed the is_invalid check.
    /// </summary>
    public Dictionary<int, RefItemList> item_list { get; private set; }
    public Dictionary<int, RefItemType> item_type { get; private set; }
    public Dictionary<int, RefItemTypeOption> item_type_option { get; private set; }
    public Dictionary<int, RefItemRarity> item_rarity { get; private set; }
    public Dictionary<int, RefBulletType> bullet_type { get; private set; }
    public Dictionary<int, RefHero> hero { get; private set; }
    public Dictionary<int, RefHeroSkin> hero_skin { get; private set; }
    public Dictionary<int, RefMonsterType> monster_type { get; private set; }
    public Dictionary<int, RefMonsterWave> monster_wave { get; private set; }

    /// <summary>
    /// The outer key is the row's idx and the inner key is its weapon_type. For example, rows (idx
    /// 3, weapon_type 1) and (idx 3, weapon_type 2) give animation[3] with two entries.
    /// </summary>
    public Dictionary<int, Dictionary<int, RefAnimation> > animation{ get; private set; }

    public Dictionary<int, RefSkillGrowthType> skill_growth_type { get; private set; }
    public Dictionary<int, RefSkillList> skill_list { get; private set; }


    public Dictionary<int, RefExpeditionGrade> expedition_grade { get; private set; }
    public Dictionary<int, RefExpeditionRewardJoin> expedition_reward_join { get; private set; }
    public Dictionary<int, RefExpeditionRewardRanking> expedition_reward_ranking { get; private set; }

    public Dictionary<int, RefGacha> gacha { get; private set; }
    /// <summary>
    /// The key is the row's position in the JSON array, counting skipped rows. If the row at
    /// position 2 is skipped, the keys run 0, 1, 3 with a gap. Callers should not assume the keys
    /// are contiguous.
    /// </summary>
    public Dictionary<int, RefGachaGroup> gacha_group { get; private set; }
    public Dictionary<int, RefGachaGroupChance> gacha_group_chance { get; private set; }

    public Dictionary<int, RefStoreInapp> store_inapp { get; private set; }
    public Dictionary<int, RefStoreList> store_list { get; private set; }


    /// <summary>
    /// This is the only idx-keyed map whose loader checks for a repeated idx before adding it.
    /// </summary>
    public Dictionary<int, RefAchievement> achievement { get; private set; }
    public Dictionary<int, RefAdvertising> advertising { get; private set; }
    public Dictionary<int, RefLighting> lighting { get; private set; }
    public Dictionary<int, RefLoginBonusReward> login_bonus_reward { get; private set; }

    


    public Dictionary<int, RefCountry> countries { get; private set; }
    /// <summary>
    /// The list keeps the file's row order, minus skipped rows. Repeated idx values are all kept,
    /// because nothing checks for duplicates.
    /// </summary>
    public List<RefNationalFlag> national_flags { get; private set; }


    public Dictionary<int, RefLaboratory> laboratory { get; private set; }


    /// <summary>
    /// Each collection is allocated before any loader runs, so every loader adds into an empty map
    /// and a repeat call rebuilds everything from the files. A loader that calls Dictionary.Add
    /// with an idx already present throws ArgumentException. That exception leaves initialize at
    /// once, so every table after it stays empty and the completion log is not written.
    /// </summary>
    public void initialize()
    {
        item_list = new Dictionary<int, RefItemList>();
        item_type = new Dictionary<int, RefItemType>();
        item_type_option = new Dictionary<int, RefItemTypeOption>();
        item_rarity = new Dictionary<int, RefItemRarity>();
        bullet_type = new Dictionary<int, RefBulletType>();
        hero = new Dictionary<int, RefHero>();
        hero_skin = new Dictionary<int, RefHeroSkin>();
        monster_type = new Dictionary<int, RefMonsterType>();
        monster_wave = new Dictionary<int, RefMonsterWave>();
        animation = new Dictionary<int, Dictionary<int, RefAnimation>>();
        skill_growth_type = new Dictionary<int, RefSkillGrowthType>();
        skill_list = new Dictionary<int, RefSkillList>();
        expedition_grade = new Dictionary<int, RefExpeditionGrade>();
        expedition_reward_join = new Dictionary<int, RefExpeditionRewardJoin>();
        expedition_reward_ranking = new Dictionary<int, RefExpeditionRewardRanking>();
        gacha = new Dictionary<int, RefGacha>();
        gacha_group = new Dictionary<int, RefGachaGroup>();
        gacha_group_chance = new Dictionary<int, RefGachaGroupChance>();
        store_inapp = new Dictionary<int, RefStoreInapp>();
        store_list = new Dictionary<int, RefStoreList>();
        achievement = new Dictionary<int, RefAchievement>();
        advertising = new Dictionary<int, RefAdvertising>();
        lighting = new Dictionary<int, RefLighting>();
        login_bonus_reward = new Dictionary<int, RefLoginBonusReward>();
        countries = new Dictionary<int, RefCountry>();
        national_flags = new List<RefNationalFlag>();
        laboratory = new Dictionary<int, RefLaboratory>();

	    // In the shown code no loader reads another table's map, so this order only decides which
	    // tables are already filled if a loader throws.
	    load_item_list();
        load_item_type();
        load_item_type_option();
        load_item_rarity();
        load_bullet_type();
        load_hero();
        load_hero_skin();
        load_monster_type();
        load_monster_wave();
        load_animation();
        load_skill_growth_type();
        load_skill_list();
        load_expedition_grade();
        load_expedition_reward_join();
        load_expedition_reward_ranking();
        load_gacha();
        load_gacha_group();
        load_gacha_group_chance();
        load_store_inapp();
        load_store_list();
        load_achievement();
        load_advertising();
        load_lighting();
        load_login_bonus_reward();

        load_country();
        load_flags();

        load_laboratory();

        // Reached only when every loader has returned without throwing.
        Debug.Log("initialize completed.");
    }

    /// <summary>
    /// Every loader follows this pattern. Resources.Load returns null for a missing asset, and
    /// reading .text on null throws NullReferenceException. If the top-level JSON value is not an
    /// array, the "as ArrayList" cast yields null and jsonArray.Count throws.
    /// </summary>
    private void load_item_list()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/item_list");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        // The row count is read once into max; the loop never changes the array.
        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            // A row that is not a JSON object becomes null through the "as" cast. is_invalid then
            // indexes a null Hashtable and throws.
            Hashtable tableData = jsonArray[i] as Hashtable;
            // A row is skipped when idx is absent, JSON null or an empty string. A row with idx 0
            // is kept, because 0.ToString() is "0", which has length 1.
            if (is_invalid(tableData, "idx"))
                continue;

            // The key comes from rf.idx, so whatever conversion the RefItemList constructor
            // applies to the cell decides the key. Two rows that convert to the same idx make Add
            // throw.
            RefItemList rf = new RefItemList(tableData);
            item_list.Add(rf.idx, rf);
        }
    }

    

    private void load_item_type()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/item_type");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefItemType rf = new RefItemType(tableData);
            item_type.Add(rf.idx, rf);
        }
    }

    private void load_item_type_option()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/item_type_option");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefItemTypeOption rf = new RefItemTypeOption(tableData);
            item_type_option.Add(rf.idx, rf);
        }
    }

    private void load_item_rarity()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/item_rarity");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefItemRarity rf = new RefItemRarity(tableData);
            item_rarity.Add(rf.idx, rf);
        }
    }

    private void load_bullet_type()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/bullet_type");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefBulletType rf = new RefBulletType(tableData);
            bullet_type.Add(rf.idx, rf);
        }
    }


    /// <summary>
    /// Same steps as load_item_list, reading tables/hero into hero.
    /// </summary>
    private void load_hero()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/hero");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefHero rf = new RefHero(tableData);
            hero.Add(rf.idx, rf);
        }
    }

    private void load_hero_skin()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/hero_skin");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefHeroSkin rf = new RefHeroSkin(tableData);
            hero_skin.Add(rf.idx, rf);
        }
    }

    private void load_monster_type()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/monster_type");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefMonsterType rf = new RefMonsterType(tableData);
            monster_type.Add(rf.idx, rf);
        }
    }

    private void load_monster_wave()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/monster_wave");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;
        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;
            RefMonsterWave rf = new RefMonsterWave(tableData);
            monster_wave.Add(rf.idx, rf);
        }
    }

    /// <summary>
    /// Rows are grouped under their idx rather than stored one per key, so several rows can share
    /// an idx.
    /// </summary>
    private void load_animation()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/animation");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefAnimation rf = new RefAnimation(tableData);
            // The inner map is created the first time an idx appears; later rows with that idx
            // reuse it.
            if( !animation.ContainsKey(rf.idx))
                animation[rf.idx] = new Dictionary<int, RefAnimation>();

            // This uses indexer assignment rather than Add, so a repeated (idx, weapon_type) pair
            // does not throw. The later row replaces the earlier one: the last row in the file
            // wins.
            animation[rf.idx][rf.weapon_type] = rf;
        }
    }

    private void load_skill_growth_type()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/skill_growth_type");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefSkillGrowthType rf = new RefSkillGrowthType(tableData);
            skill_growth_type.Add(rf.idx, rf);
        }
    }


    private void load_skill_list()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/skill_list");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefSkillList rf = new RefSkillList(tableData);
            skill_list.Add(rf.idx, rf);
        }
    }

    private void load_expedition_grade()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/expedition_grade");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefExpeditionGrade rf = new RefExpeditionGrade(tableData);
            expedition_grade.Add(rf.idx, rf);
        }
    }

    private void load_expedition_reward_join()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/expedition_reward_join");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefExpeditionRewardJoin rf = new RefExpeditionRewardJoin(tableData);
            expedition_reward_join.Add(rf.idx, rf);
        }
    }

    private void load_expedition_reward_ranking()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/expedition_reward_ranking");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefExpeditionRewardRanking rf = new RefExpeditionRewardRanking(tableData);
            expedition_reward_ranking.Add(rf.idx, rf);
        }
    }


    /// <summary>
    /// Same steps as load_item_list, reading tables/gacha into gacha keyed by idx.
    /// </summary>
    private void load_gacha()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/gacha");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefGacha rf = new RefGacha(tableData);
            gacha.Add(rf.idx, rf);
        }
    }

    private void load_gacha_group()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/gacha_group");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            // This table's rows are checked for gacha_id rather than idx, and kept by row number,
            // since a gacha_id repeats over its groups.
            if (is_invalid(tableData, "gacha_id"))
                continue;

            RefGachaGroup rf = new RefGachaGroup(tableData);
            // Because the loop counter i is unique for each row, this Add cannot hit a duplicate
            // key however often gacha_id repeats.
            gacha_group.Add(i, rf);
        }
    }

    private void load_gacha_group_chance()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/gacha_group_chance");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            // This table's rows are checked for gacha_group_id rather than idx, and kept by row
            // number, since a gacha_group_id repeats over its items.
            if (is_invalid(tableData, "gacha_group_id"))
                continue;

            RefGachaGroupChance rf = new RefGachaGroupChance(tableData);
            // As in load_gacha_group, the key is the loop counter i. Keys stay unique, and skipped
            // rows leave gaps.
            gacha_group_chance.Add(i, rf);
        }
    }


    private void load_store_inapp()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/store_inapp");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefStoreInapp rf = new RefStoreInapp(tableData);
            store_inapp.Add(rf.idx, rf);
        }
    }

    private void load_store_list()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/store_list");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefStoreList rf = new RefStoreList(tableData);
            store_list.Add(rf.idx, rf);
        }
    }

    /// <summary>
    /// The file name is plural ("achievements") while the property and method names are singular.
    /// </summary>
    private void load_achievement()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/achievements");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefAchievement rf = new RefAchievement(tableData);
            // On a repeated idx this logs an error naming the idx and skips the row, so the first
            // row with that idx is kept and loading continues. For example, rows with idx 5, 7, 5
            // leave keys 5 and 7, with the first row 5 kept.
            if( achievement.ContainsKey(rf.idx))
            {
                Debug.LogErrorFormat("same achievement idx!!  {0}", rf.idx);
                continue;
            }
            achievement.Add(rf.idx, rf);
        }
    }

    private void load_advertising()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/advertising");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefAdvertising rf = new RefAdvertising(tableData);
            advertising.Add(rf.idx, rf);
        }
    }

    private void load_lighting()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/lighting");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefLighting rf = new RefLighting(tableData);
            lighting.Add(rf.idx, rf);
        }
    }

    private void load_login_bonus_reward()
    {
        // The asset path here is "loginbonus_reward", which differs from the method and property
        // spelling.
        TextAsset jsonText = Resources.Load<TextAsset>("tables/loginbonus_reward");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefLoginBonusReward rf = new RefLoginBonusReward(tableData);
            login_bonus_reward.Add(rf.idx, rf);
        }
    }

    /// <summary>
    /// Reads tables/country into countries, keyed by idx. A repeated idx throws from Add.
    /// </summary>
    private void load_country()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/country");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefCountry rf = new RefCountry(tableData);
            countries.Add(rf.idx, rf);

        }
    }

    /// <summary>
    /// Reads tables/national_flag into a list rather than a map. idx is still required for a row to
    /// be kept.
    /// </summary>
    private void load_flags()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/national_flag");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefNationalFlag rf = new RefNationalFlag(tableData);
            // The row is appended with no key, so a caller can only reach an entry by position or
            // by searching the list.
            national_flags.Add(rf);

        }
    }


    /// <summary>
    /// Reads tables/laboratory into laboratory, keyed by idx. This is the last loader initialize
    /// calls.
    /// </summary>
    private void load_laboratory()
    {
        TextAsset jsonText = Resources.Load<TextAsset>("tables/laboratory");
        ArrayList jsonArray = XUtil.MiniJSON.jsonDecode(jsonText.text) as ArrayList;

        for (int i = 0, max = jsonArray.Count; i < max; ++i)
        {
            Hashtable tableData = jsonArray[i] as Hashtable;
            if (is_invalid(tableData, "idx"))
                continue;

            RefLaboratory rf = new RefLaboratory(tableData);
            laboratory.Add(rf.idx, rf);

        }
    }

    // Static Methods
    public static bool is_invalid(Hashtable table, string key)
    {
        // Returns true when the cell's text is empty, including when the cell is missing or JSON
        // null, because get_data has already mapped those to string.Empty. Any value whose
        // ToString is non-empty counts as valid. For example, idx 12 gives "12", which has length
        // 2, so the result is false. A null table throws here, because get_data indexes it.
        return get_data(table, key).ToString().Length <= 0;
    }

    public static object get_data(Hashtable table, string key)
    {
        // Hashtable's indexer returns null both for a key that is absent and for a key whose value
        // is JSON null. Both cases become string.Empty, so callers never receive null as long as
        // the table itself is not null.
        if (table[key] == null)
            return string.Empty;

        return table[key];
    }

    /// <summary>
    /// Searches the enum type of default_type for a member whose name equals the cell's text
    /// exactly, case included. A missing or empty cell returns default_type without looking at its
    /// type. For example, for an enum with members A and B, the cell "B" returns B, while "b" or a
    /// missing cell returns default_type. A numeric cell such as 1 gives "1", which can never equal
    /// a member name, since names cannot start with a digit.
    /// </summary>
    public static System.Enum find_matched_type(Hashtable table, string key, System.Enum default_type)
    {
        string val = get_data(table, key).ToString();
        if (val.Length <= 0)
            return default_type;

        // Enum.GetValues lists the defined members, and v.ToString() gives each member's name. The
        // comparison is therefore by name, never by underlying number.
        foreach (System.Enum v in System.Enum.GetValues(default_type.GetType()))
        {
            if (v.ToString() == val)
                return v;
        }

        // Reached when the text matches no member name. The caller gets back the same default_type
        // it passed in.
        return default_type;
    }
}
