using System;
using GameServer.Models.userdata;
using Xunit;

// The number rules the battle rests on, through the game's classes as the login joins them.
public class RuleTests
{
    static User start()
    {
        World.fresh();
        CTableManager.Instance.initialize();
        User server = World.login();
        CDataManager.Instance.initialize();
        CDataManager.Instance.update_from_server(server);
        return CDataManager.Instance.user;
    }

    static void close(double expected, double actual) =>
        Assert.True(Math.Abs(expected - actual) <= 1e-5 * Math.Abs(expected), $"expected {expected}, got {actual}");

    [Fact]
    public void Refresh_gives_a_hero_the_damage_range_and_ammo_of_its_level_equipment_and_passive_skills()
    {
        User user = start();
        Character hero = user.heroes.elements[0];
        TeamSlot slot = TeamPresetInventory.get_team_preset(user.get_active_preset_number()).find_slot(hero.ref_char_idx);
        RefItemList weapon = RefItemList.get_item(slot.equip_items[0].ref_item_idx);
        Assert.InRange(weapon.type, 101, 103); // a light weapon: passive A counts, light ammo and a scope fit
        CCoreManager core = CCoreManager.Instance;
        core.refresh();
        CCoreManager.HeroData data = core.get_hero_data(hero.ref_char_idx);

        // 7% more damage per level: ten levels give 1.07^10.
        double damage = data.damage;
        hero.level += 10;
        core.refresh();
        close(damage * Math.Pow(1.07, 10), data.damage);

        // A passive A damage skill at level L adds its table damage times L to the (1 + passive) factor.
        Skill passive = user.skill_inven.skills.Find(s => s.ref_char_idx == hero.ref_char_idx
            && RefSkillList.get_skill(s.ref_skill_idx).skill_type == (int)SKILL_TYPE.Passive_A_Type
            && RefSkillList.get_skill(s.ref_skill_idx).damage > 0);
        float per_level = RefSkillList.get_skill(passive.ref_skill_idx).damage;
        damage = data.damage;
        passive.level += 2;
        core.refresh();
        close(damage * (1 + per_level * passive.level) / (1 + per_level * (passive.level - 2)), data.damage);

        // Light ammo adds its ammo share of the weapon's magazine, a scope its flat range, and
        // both multiply damage by (1 + their damage).
        RefItemList light_ammo = RefItemList.get_item(20101001), scope = RefItemList.get_item(30101001);
        damage = data.damage;
        float range = data.range, ammo = data.ammo;
        slot.update_equip_items(EQUIP_GROUP.Ammo, 0, light_ammo.idx);
        slot.update_equip_items(EQUIP_GROUP.Accessory, 0, scope.idx);
        core.refresh();
        close(ammo + weapon.ammo * light_ammo.ammo, data.ammo);
        close(range + scope.range, data.range);
        close(damage * (1 + light_ammo.damage) * (1 + scope.damage), data.damage);

        // On a grenade launcher the scope does not fit: its range is not added.
        RefItemList launcher = RefItemList.get_item(10700001);
        slot.update_equip_items(EQUIP_GROUP.Weapon, 0, launcher.idx);
        core.refresh();
        close(launcher.range, data.range);
    }

    [Fact]
    public void The_gold_of_a_wave_grows_with_the_stage_and_the_wave()
    {
        start();
        // Health grows 10% a stage and 20% a wave after the first. Stages 11 and 95 draw the same
        // basic (stage % 12) and add (stage % 7) patterns.
        double first = RefMonsterWave.get_drop_gold_by_stageprogress(11, 1);
        Assert.True(first > 0, "a wave at stage 11 pays gold");
        close(first * Math.Pow(1.1, 84), RefMonsterWave.get_drop_gold_by_stageprogress(95, 1));
        close(first * 1.4, RefMonsterWave.get_drop_gold_by_stageprogress(11, 3));
        // From stage 11 the add wave joins the basic one: stage 13 has stage 1's basic pattern and more.
        Assert.True(RefMonsterWave.get_drop_gold_by_stageprogress(13, 1) > RefMonsterWave.get_drop_gold_by_stageprogress(1, 1) * Math.Pow(1.1, 12));
    }

    [Fact]
    public void An_increase_past_short_MaxValue_stops_at_short_MaxValue()
    {
        Assert.Equal(short.MaxValue, CMirotraUtility.increase_value((short)32000, (short)1000));
    }
}
