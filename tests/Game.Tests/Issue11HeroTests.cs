using System.Linq;
using GameServer.Models.userdata;
using UnityEngine;
using Xunit;

// Issue 11: heroes, skill trees, costumes, the gate and team presets, from the start's menu.
public class Issue11HeroTests
{
    static User user => CDataManager.Instance.user;
    static CHeroManager heroes => CGameManager.Instance.hero_manager;

    // Boots to the battle and opens the hero list (menu button_hero) with the gold given.
    static CMainListHero open_hero_list(double gold)
    {
        World.boot();
        user.add_gold(gold - user.gold);
        Program.run("click button_hero");
        EngineLoop.run_frames(2);
        return CUIManager.Instance.get_component<CMainList>().hero;
    }

    static void press(GameObject go, float seconds)
    {
        go.SendMessage("OnPress", true);
        EngineLoop.run_seconds(seconds);
        go.SendMessage("OnPress", false);
    }

    // --- 1. Hire a hero ---

    [Fact]
    public void Hiring_Mirana_pays_her_open_cost_puts_her_in_every_preset_with_her_basic_weapon_and_spawns_her()
    {
        CMainListHero list = open_hero_list(100);
        double cost = heroes.get_hero_open_cost(2);

        Program.run("click b_hire");
        World.run_until(() => user.heroes.exists(x => x.ref_char_idx == 2));
        EngineLoop.run_frames(2);

        Assert.True(user.gold <= 100 - cost + 20);   // a zombie may have dropped some gold meanwhile
        RefHero mirana = CTableManager.Instance.hero[2];
        for (int i = 0; i < user.team_presets.get_count(); i++)
            Assert.Equal(mirana.basic_item_id, user.team_presets.get_at(i).find_slot(2).equip_items[0].ref_item_idx);
        CHeroManager.CCharacterInfo info = heroes.get_hero_info(2);
        Assert.NotNull(info.character.weapon);
        Assert.True(CCoreManager.Instance.get_hero_data(2).damage > 0);
        Transform slot = list.find_slot(2);
        Assert.True(slot.Find("b_levelup").gameObject.activeSelf || slot.Find("b_levelup_gray").gameObject.activeSelf);
        Assert.False(slot.Find("b_hire").gameObject.activeSelf);
        Assert.StartsWith("Lv.", slot.Find("info1").GetComponent<UILabel>().text);
    }

    [Fact]
    public void Hiring_without_the_gold_leaves_the_gold_the_heroes_and_the_slot_as_they_were()
    {
        CMainListHero list = open_hero_list(0);
        Transform slot = list.find_slot(2);
        Assert.True(slot.Find("b_hire_gray").gameObject.activeSelf);

        slot.SendMessage("on_hire");
        EngineLoop.run_seconds(1);

        Assert.False(user.heroes.exists(x => x.ref_char_idx == 2));
        Assert.Null(heroes.get_hero_info(2));
        Assert.True(slot.Find("b_hire_gray").gameObject.activeSelf);
        Assert.Null(user.team_presets.get_at(0).find_slot(2));
    }

    // --- 2. Level up a hero ---

    [Fact]
    public void Holding_level_up_repeats_spends_the_upgrade_costs_raises_the_damage_and_shows_the_milestone_at_20()
    {
        CMainListHero list = open_hero_list(10000);
        Transform slot = list.find_slot(1);
        double damage = CCoreManager.Instance.get_hero_data(1).damage;
        double cost = heroes.get_hero_upgrade_cost(1);

        press(slot.Find("b_levelup").gameObject, 1.6f);

        int level = user.heroes.find(x => x.ref_char_idx == 1).level;
        Assert.True(level >= 20, "level " + level);
        Assert.True(user.gold < 10000 - cost * (level - 1));
        Assert.True(slot.Find("up").gameObject.activeSelf);
        Assert.Equal(string.Format("Lv.[{0}]{1}[-]", CCoreSettings.get_hero_level_color(level), level), slot.Find("info1").GetComponent<UILabel>().text);
        EngineLoop.run_seconds(1.1f);
        Assert.True(CCoreManager.Instance.get_hero_data(1).damage > damage);
        Assert.False(slot.Find("up").gameObject.activeSelf);
    }
}
