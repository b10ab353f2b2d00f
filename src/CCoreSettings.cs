using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using GameServer.Models.userdata;

/// <summary>
/// The game's number rules: monster, hero, item, skill and wall values by level, stage and wave,
/// the chance rolls of a shot, and the time and damage texts the panels show.
/// </summary>
public static class CCoreSettings
{
    //========== [몬스터]
    /// <summary>
    /// Health grows 10% per stage and 20% per wave after the first, times the monster table's
    /// status. Example: status 2 on stage 3, wave 2 gives 10 × 2 × 1.21 × 1.2 = 29.04.
    /// </summary>
    public static double get_monster_health(int stage_num, int wave_num, float status)
    {
        return 10.0 * status * stage_growth(stage_num) * wave_growth(wave_num);
    }

    /// <summary>
    /// Damage follows the same stage and wave growth from a base of 1: status 2 on stage 3, wave 2
    /// hits for 2 × 1.21 × 1.2 = 2.904.
    /// </summary>
    public static double get_monster_damage(int stage_num, int wave_num, float status)
    {
        return 1.0 * status * stage_growth(stage_num) * wave_growth(wave_num);
    }

    /// <summary>
    /// Gold is a tenth of the health, so tougher monsters pay more, raised by the gold skill and
    /// gold buff running at the time: 29.04 health gives 2.904, or 4.356 under a +50% gold skill.
    /// </summary>
    public static double get_monster_gold(double health)
    {
        CCoreManager.PublicData public_data = CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data();
        return health * 0.1 * (1.0 + public_data.active_skill.gold_chance + public_data.buff.gold_chance);
    }

    private static double stage_growth(int stage_num)
    {
        return Math.Pow(1.1, Math.Max(stage_num, 1) - 1);
    }

    private static double wave_growth(int wave_num)
    {
        return 1.0 + 0.2 * (Math.Max(wave_num, 1) - 1);
    }

    /// <summary>
    /// The golden zombie chance is rolled once per wave against the chance given.
    /// </summary>
    public static bool is_golden_zombie_spawn(float chance)
    {
        return roll(chance);
    }
    //==========



    //========== [영웅]
    /// <summary>
    /// The hero's damage coefficient: 1 at level 1, 7% more each level, times the laboratory's hero
    /// damage bonus. Example: level 11 without a bonus gives 1.07^10 = 1.967.
    /// </summary>
    public static double get_hero_damage(int level)
    {
        float lab_bonus = CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data().lab_skill.zombie_damage;
        return level_growth(level) * (1.0 + lab_bonus);
    }

    /// <summary>
    /// Gold for the next level: 5 at level 1, 7% more each level, less the laboratory's upgrade
    /// discount. The wall's upgrade uses the same cost. Example: level 11 with a 0.1 discount
    /// costs 5 × 1.967 × 0.9 = 8.85.
    /// </summary>
    public static double get_hero_upgrade_cost(int level)
    {
        float lab_discount = CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data().lab_skill.hero_upgrade_cost;
        return 5.0 * level_growth(level) * (1.0 - lab_discount);
    }

    /// <summary>
    /// Hiring a hero costs what raising one from level 1 to its start level would: the sum of the
    /// undiscounted upgrade costs of levels 1 to start_lv. Example: start level 10 gives
    /// 5 × (1.07^10 - 1) / 0.07 = 69.08.
    /// </summary>
    public static double get_hire_cost(int start_lv)
    {
        int count = Math.Max(start_lv, 1);
        return 5.0 * (Math.Pow(1.07, count) - 1.0) / 0.07;
    }

    private static double level_growth(int level)
    {
        return Math.Pow(1.07, level - 1);
    }

    /// <summary>
    /// NGUI colour code of a hero level: white below 100, then green, blue, purple and, from 3000,
    /// gold.
    /// </summary>
    public static string get_hero_level_color(int level)
    {
        if (level < 100)
            return "ffffff";
        if (level < 300)
            return "54ff00";
        if (level < 1000)
            return "00c0ff";
        if (level < 3000)
            return "c040ff";
        return "ffc000";
    }

    public static bool is_critical(float chance)
    {
        return roll(chance);
    }

    public static bool is_burn(float chance)
    {
        return roll(chance);
    }

    public static bool is_freeze(float chance)
    {
        return roll(chance);
    }

    public static bool is_piercing(float chance)
    {
        return roll(chance);
    }

    /// <summary>
    /// True with the given probability: 0 or less never, 1 or more always.
    /// </summary>
    private static bool roll(float chance)
    {
        if (chance <= 0f)
            return false;
        if (1f <= chance)
            return true;
        return UnityEngine.Random.Range(0f, 1f) < chance;
    }

    /// <summary>
    /// Keeps an aim point at least min_z away from the wall line (z = 0), so shells aimed ahead of
    /// a zombie never land on the wall or the heroes.
    /// </summary>
    public static void clamp_target_point(float min_z, ref Vector3 point)
    {
        if (point.z < min_z)
        {
            point.z = min_z;
        }
    }
    //==========



    //========== [아이템]
    /// <summary>
    /// Each upgrade level adds 10% of the base, and a broken item or one under repair works at half
    /// of that. Example: base 10 at level 3 gives 13, or 6.5 while broken; ammo 0.2 at level 3
    /// gives 0.26.
    /// </summary>
    public static float get_item_damage(Item.ITEM_STATE state, float default_damage, int level)
    {
        float damage = default_damage * (1f + 0.1f * level);
        if (state == Item.ITEM_STATE.BROKEN || state == Item.ITEM_STATE.REPAIR)
        {
            damage *= 0.5f;
        }
        return damage;
    }

    /// <summary>
    /// The difference the panels show beside the damage: the gain over the base for a working item
    /// (base 10 at level 3: +3), the loss against its working value for a broken one (13 → 6.5:
    /// -6.5).
    /// </summary>
    public static float get_item_add_damage(Item.ITEM_STATE state, float default_damage, int level)
    {
        float working = get_item_damage(Item.ITEM_STATE.NORMAL, default_damage, level);
        if (state == Item.ITEM_STATE.BROKEN || state == Item.ITEM_STATE.REPAIR)
        {
            return working - get_item_damage(state, default_damage, level);
        }
        return working - default_damage;
    }

    /// <summary>
    /// Skill points for the next upgrade: the item's payback times the level it goes to. Example:
    /// payback 3 at level 2 costs 9.
    /// </summary>
    public static int get_item_upgrade_cost(int normal_payback, int level)
    {
        return normal_payback * (level + 1);
    }

    /// <summary>
    /// Diamonds to finish a repair now: one per started minute left. Example: 61 seconds cost 2.
    /// </summary>
    public static int get_repair_finish_cost(int repair_remain_time)
    {
        if (repair_remain_time <= 0)
            return 0;
        return (repair_remain_time + 59) / 60;
    }

    /// <summary>
    /// The first ammo or accessory type (lowest idx of the item_type_option table) that can be
    /// attached to this weapon; 0 when none can.
    /// </summary>
    public static int get_can_attached_to_weapon(int ref_item_idx)
    {
        int weapon_type = RefItemList.get_item(ref_item_idx).type;

        List<int> option_types = new List<int>(CSingletonMonobehaviour<CTableManager>.Instance.item_type_option.Keys);
        option_types.Sort();
        foreach (int option_type in option_types)
        {
            if (CSingletonMonobehaviour<CTableManager>.Instance.item_type_option[option_type].can_add(weapon_type))
            {
                return option_type;
            }
        }
        return 0;
    }

    /// <summary>
    /// One line per stat the ammo or accessory changes besides damage, through the
    /// "popup_equip_info/ability@..." texts. Fractions print as whole percents (0.05 as 5), counts
    /// and distances as they are.
    /// </summary>
    public static string get_item_ability(RefItemList item)
    {
        StringBuilder text = new StringBuilder();
        append_ability(text, "range", item.range, false);
        append_ability(text, "ammo", item.ammo, true);
        append_ability(text, "attack_count", item.attack_count, true);
        append_ability(text, "reload_count", item.reload_count, true);
        append_ability(text, "accuracy", item.accuracy, false);
        append_ability(text, "piercing_chance", item.piercing_chance, true);
        append_ability(text, "critical_chance", item.critical_chance, true);
        append_ability(text, "cooltime_down", item.cooltime_down, true);
        append_ability(text, "burn_chance", item.burn_chance, true);
        append_ability(text, "frozen_chance", item.frozen_chance, true);
        append_ability(text, "grenade_count", item.grenade_count, false);
        append_ability(text, "hp_regen", item.hp_regen, false);
        return text.ToString();
    }

    private static void append_ability(StringBuilder text, string stat, float value, bool percent)
    {
        if (value == 0f)
            return;

        if (text.Length > 0)
            text.Append("\n");

        string shown = percent ? (value * 100f).ToString("F0") : value.ToString("0.##");
        text.Append(string.Format(Localization.Get("popup_equip_info/ability@" + stat), shown));
    }
    //==========



    //========== [스킬]
    /// <summary>
    /// The value at a level, by the same rule as the passive stats in CCoreManager: the level 1
    /// value times the level. Example: 0.3 at level 3 gives 0.9.
    /// </summary>
    public static float get_skill_value(float initial_value, int level)
    {
        return initial_value * (1 + (level - 1));
    }

    /// <summary>
    /// Skill points from the current level to the next: the growth type's cost times the level
    /// reached. Example: cost 2 from level 0 costs 2, from level 3 costs 8.
    /// </summary>
    public static int get_skill_upgrade_cost(int upgrade_cost, int level)
    {
        return upgrade_cost * (level + 1);
    }

    /// <summary>
    /// Active skills (Active_Use, Active_Retain, Active_C) cost twice the passive rule, as their
    /// level raises a whole skill rather than one stat.
    /// </summary>
    public static int get_skill_upgrade_cost(int skill_type, int upgrade_cost, int level)
    {
        int cost = get_skill_upgrade_cost(upgrade_cost, level);
        if (skill_type == (int)SKILL_TYPE.Active_Use ||
            skill_type == (int)SKILL_TYPE.Active_Retain ||
            skill_type == (int)SKILL_TYPE.Active_C)
        {
            cost *= 2;
        }
        return cost;
    }

    /// <summary>
    /// The stat a skill changes, named like the skill table column (and like the buff types that
    /// CCoreManager looks up): the first of its stat columns that is not 0, "" when none is.
    /// </summary>
    public static string get_buff_type_by_skill_idx(int ref_skill_idx)
    {
        KeyValuePair<string, float> buff = find_buff(RefSkillList.get_skill(ref_skill_idx));
        return buff.Key;
    }

    /// <summary>
    /// The level 1 value of that stat, e.g. 0.1 for a skill that speeds reloading by 10%.
    /// </summary>
    public static float get_buff_value_by_skill_idx(int ref_skill_idx)
    {
        KeyValuePair<string, float> buff = find_buff(RefSkillList.get_skill(ref_skill_idx));
        return buff.Value;
    }

    private static KeyValuePair<string, float> find_buff(RefSkillList skill)
    {
        KeyValuePair<string, float>[] columns = new KeyValuePair<string, float>[]
        {
            new KeyValuePair<string, float>("damage", skill.damage),
            new KeyValuePair<string, float>("range", skill.range),
            new KeyValuePair<string, float>("ammo", skill.ammo),
            new KeyValuePair<string, float>("attack_count", skill.attack_count),
            new KeyValuePair<string, float>("reload_count", skill.reload_count),
            new KeyValuePair<string, float>("accuracy", skill.accuracy),
            new KeyValuePair<string, float>("critical_chance", skill.critical_chance),
            new KeyValuePair<string, float>("cooltime_down", skill.cooltime_down),
            new KeyValuePair<string, float>("hp_regen", skill.hp_regen),
            new KeyValuePair<string, float>("mp_regen", skill.mp_renge),
            new KeyValuePair<string, float>("gold_chance", skill.gold_chance),
            new KeyValuePair<string, float>("item_chance", skill.item_chance),
            new KeyValuePair<string, float>("npc_auto_speed", skill.npc_auto_speed),
            new KeyValuePair<string, float>("auto_attack", skill.auto_attack),
            new KeyValuePair<string, float>("mp_unlimited", skill.mp_unlimited),
        };

        foreach (KeyValuePair<string, float> column in columns)
        {
            if (column.Value != 0f)
                return column;
        }
        return new KeyValuePair<string, float>(string.Empty, 0f);
    }

    /// <summary>
    /// Sprite of a buff in the main panel's buff row: "icon_buff_" and the buff type.
    /// </summary>
    public static string buff_type_to_icon_name(string buff_type)
    {
        return "icon_buff_" + buff_type;
    }
    //==========



    //========== [방벽]
    /// <summary>
    /// 100 at level 0, 7% more each level, times the laboratory's gate health bonus. Example:
    /// level 10 without a bonus gives 100 × 1.07^10 = 196.7.
    /// </summary>
    public static double get_wall_health(int level)
    {
        float lab_bonus = CSingletonMonobehaviour<CCoreManager>.Instance.get_public_data().lab_skill.zombie_health;
        return 100.0 * Math.Pow(1.07, level) * (1.0 + lab_bonus);
    }

    /// <summary>
    /// Maximum mana: 30, and one more every 5 levels. Example: level 12 gives 32.
    /// </summary>
    public static int get_wall_mana(int level)
    {
        return 30 + Math.Max(level, 0) / 5;
    }

    /// <summary>
    /// Health back per second, as shares of the maximum health: the heroes' equipment hp_regen is
    /// in percent (a kit's 2 is 2%), the active skill's is a fraction, as the skill panel shows it
    /// times 100 (0.1 is 10%). Example: 1000 health with 2 and 0.1 gives 20 + 100 = 120.
    /// </summary>
    public static double get_wall_health_regen(double max_health, float hero_hp_regen, float active_skill_hp_regen)
    {
        return max_health * (hero_hp_regen * 0.01 + active_skill_hp_regen);
    }
    //==========



    //========== [표시]
    /// <summary>
    /// Repair and buff timers: "mm:ss" under an hour, "h:mm:ss" from an hour. Example: 3725 gives
    /// "1:02:05", 125 gives "02:05". Negative times show as "00:00".
    /// </summary>
    public static string convert_remain_time(long total_sec)
    {
        total_sec = Math.Max(total_sec, 0);
        if (total_sec >= 3600)
        {
            return string.Format("{0}:{1:00}:{2:00}", total_sec / 3600, (total_sec % 3600) / 60, total_sec % 60);
        }
        return string.Format("{0:00}:{1:00}", total_sec / 60, total_sec % 60);
    }

    /// <summary>
    /// The equipment popup always shows hours: 125 gives "00:02:05".
    /// </summary>
    public static string convert_remain_time_equip_info(long total_sec)
    {
        total_sec = Math.Max(total_sec, 0);
        return string.Format("{0:00}:{1:00}:{2:00}", total_sec / 3600, (total_sec % 3600) / 60, total_sec % 60);
    }

    /// <summary>
    /// A skill button counts whole seconds, rounded up: 4.2 gives "5", and "1:05" from a minute.
    /// </summary>
    public static string convert_remain_time_active_skill(float remain_time)
    {
        int total_sec = Mathf.CeilToInt(Math.Max(remain_time, 0f));
        if (total_sec >= 60)
        {
            return string.Format("{0}:{1:00}", total_sec / 60, total_sec % 60);
        }
        return total_sec.ToString();
    }

    /// <summary>
    /// Time until the mana is full, "mm:ss": 95 gives "01:35".
    /// </summary>
    public static string convert_remain_mp_healing_time(int total_sec)
    {
        return convert_remain_time(total_sec);
    }

    /// <summary>
    /// Weapon damage with two decimals: 22.5 gives "22.50".
    /// </summary>
    public static string damage_to_string_F2(float damage)
    {
        return damage.ToString("F2");
    }
    //==========
}
