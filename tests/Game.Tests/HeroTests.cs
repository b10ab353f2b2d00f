/*
 * Drives the booted game through the hero menu, skill tree, costume shop, gate slot and team
 * presets, and checks the UI, the client user data and, where saving matters, the server copy from
 * World.server_user. Each test starts with World.boot, either directly or through open_hero_list,
 * and sets the gold or cash it needs. It then clicks or presses UI paths and advances the engine
 * with run_frames, run_seconds or run_until before asserting, because hires, purchases, skill
 * upgrades and swaps finish only after the server answers. The helpers share the static user and
 * heroes shortcuts, and later helpers assume the screen the earlier ones leave open.
 */
using GameServer.Models.userdata;
using UnityEngine;
using Xunit;

// Heroes, skill trees, costumes, the gate and team presets, from the start's menu.
public class HeroTests
{
    /// <summary>
    /// Expression-bodied, so each access reads the singleton again and stays valid after every
    /// World.boot replaces the game state.
    /// </summary>
    static User user => CDataManager.Instance.user;
    static CHeroManager heroes => CGameManager.Instance.hero_manager;

    // Boots to the battle and opens the hero list (menu button_hero) with the gold given.
    static CMainListHero open_hero_list(double gold)
    {
        World.boot();
        // Adding the difference sets the balance to exactly gold whatever the boot left: with 30
        // held, open_hero_list(100) adds 70 and open_hero_list(0) adds -30.
        user.add_gold(gold - user.gold);
        World.click("button_hero");
        // Two frames let the list build its slots before find_slot looks them up.
        EngineLoop.run_frames(2);
        return CUIManager.Instance.get_component<CMainList>().hero;
    }

    // --- Hire a hero ---

    [Fact]
    public void Hiring_Mirana_pays_her_open_cost_puts_her_in_every_preset_with_her_basic_weapon_and_spawns_her()
    {
        CMainListHero list = open_hero_list(100);
        double cost = heroes.get_hero_open_cost(2);
        // With 100 gold the hire tutorial on Mirana's slot (hero 2) is expected to be showing
        // before the click.
        Assert.True(list.find_slot(2).Find("b_hire").GetComponent<CTutorialHire>().is_visible());

        World.click("b_hire");
        // The hire completes only when the reply adds hero 2 to user.heroes; the two frames after
        // it let the slot redraw.
        World.run_until(() => user.heroes.exists(x => x.ref_char_idx == 2));
        EngineLoop.run_frames(2);

        // An upper bound rather than equality, since up to 20 gold picked up during the wait is
        // tolerated.
        Assert.True(user.gold <= 100 - cost + 20);   // a zombie may have dropped some gold meanwhile
        RefHero mirana = CTableManager.Instance.hero[2];
        // Every preset, not just the active one, must get hero 2 with the table's basic weapon in
        // its first equip slot.
        for (int i = 0; i < user.team_presets.get_count(); i++)
            Assert.Equal(mirana.basic_item_id, user.team_presets.get_at(i).find_slot(2).equip_items[0].ref_item_idx);
        CHeroManager.CCharacterInfo info = heroes.get_hero_info(2);
        Assert.NotNull(info.character.weapon);
        Assert.True(CCoreManager.Instance.get_hero_data(2).damage > 0);
        Transform slot = list.find_slot(2);
        // Which level-up button shows depends on whether the remaining gold covers the next
        // upgrade, so either one proves the slot switched to its hired state.
        Assert.True(slot.Find("b_levelup").gameObject.activeSelf || slot.Find("b_levelup_gray").gameObject.activeSelf);
        Assert.False(slot.Find("b_hire").gameObject.activeSelf);
        Assert.StartsWith("Lv.", slot.Find("info1").GetComponent<UILabel>().text);
        Assert.True(user.tutorial_state.is_completed(TutorialState.TYPE.hire));
    }

    [Fact]
    public void Hiring_without_the_gold_leaves_the_gold_the_heroes_and_the_slot_as_they_were()
    {
        // Zero gold leaves only the gray hire button active.
        CMainListHero list = open_hero_list(0);
        Transform slot = list.find_slot(2);
        Assert.True(slot.Find("b_hire_gray").gameObject.activeSelf);

        // SendMessage calls the slot's on_hire handler directly, so the refusal is tested in the
        // hire logic itself and not only by the gray button; the second of running lets any
        // request settle.
        slot.SendMessage("on_hire");
        EngineLoop.run_seconds(1);

        Assert.False(user.heroes.exists(x => x.ref_char_idx == 2));
        Assert.Null(heroes.get_hero_info(2));
        Assert.True(slot.Find("b_hire_gray").gameObject.activeSelf);
        // The first preset gains no slot for the hero that was not hired.
        Assert.Null(user.team_presets.get_at(0).find_slot(2));
    }

    // --- Level up a hero ---

    [Fact]
    public void Holding_level_up_repeats_spends_the_upgrade_costs_raises_the_damage_and_shows_the_milestone_at_20()
    {
        CMainListHero list = open_hero_list(10000);
        Transform slot = list.find_slot(1);
        double damage = CCoreManager.Instance.get_hero_data(1).damage;
        double cost = heroes.get_hero_upgrade_cost(1);
        Assert.True(slot.Find("b_levelup").GetComponent<CTutorialUpgrade>().is_visible());

        // Holding for 1.6 s makes the button repeat; grid object names run one above find_slot's
        // index, so slot02 is hero 1 and slot01 is the gate at index 0.
        World.press("main_list/hero/Scroll view/UIGrid/slot02(Clone)/b_levelup", 1.6f);

        int level = user.heroes.find(x => x.ref_char_idx == 1).level;
        Assert.True(level >= 20, "level " + level);
        // Each repeat costs at least the first upgrade cost, so from level 1 to level 20 at least
        // 19 costs have been spent and gold ends below 10000 minus 19 times cost.
        Assert.True(user.gold < 10000 - cost * (level - 1));
        Assert.True(slot.Find("up").gameObject.activeSelf);
        // The level label wraps the number in the colour markup CCoreSettings gives for that
        // level, closed by [-].
        Assert.Equal(string.Format("Lv.[{0}]{1}[-]", CCoreSettings.get_hero_level_color(level), level), slot.Find("info1").GetComponent<UILabel>().text);
        // The "up" milestone marker is asserted shown at once, and after 1.1 s it is expected
        // hidden again; the damage is compared only after that wait.
        EngineLoop.run_seconds(1.1f);
        Assert.True(CCoreManager.Instance.get_hero_data(1).damage > damage);
        Assert.False(slot.Find("up").gameObject.activeSelf);
        Assert.True(user.tutorial_state.is_completed(TutorialState.TYPE.upgrade));
    }

    // --- Hero detail ---

    [Fact]
    public void The_hero_icon_opens_the_detail_with_the_heros_level_stats_skill_passives_and_weapon()
    {
        open_hero_list(0);
        // The icon of slot02 belongs to hero 1, Nelson.
        World.click("slot02(Clone)/icon#1");

        Transform popup = CUIManager.Instance.get_object(UI_STATE.POPUP_CHARACTER).transform;
        CCoreManager.HeroData data = CCoreManager.Instance.get_hero_data(1);
        // Local helper reading the text of a label at a path under the popup; it throws if the
        // path is absent, since Transform.Find then returns null.
        string text(string path) => popup.Find(path).GetComponent<UILabel>().text;
        Assert.True(popup.gameObject.activeSelf);
        // Each expected label is built from the same localized format the popup uses, filled with
        // the hero's own values.
        Assert.Equal(string.Format(Localization.Get("popup_character/character/name"), "Nelson", 1), text("character/name"));
        Assert.Equal(string.Format(Localization.Get("popup_character/character/info2"), CCurrencyConverter.get_currency_into_string(data.damage), data.attack_count), text("character/info2"));
        Assert.Equal(string.Format(Localization.Get("popup_character/character/info5"), data.range), text("character/info5"));
        Assert.Equal("Lv.1", text("skill/lv"));
        Assert.Equal("1", text("passive1/img/no"));
        // The first equip slot shows the icon of the hero's basic weapon from the item list.
        Assert.Equal(RefItemList.get_item(CTableManager.Instance.hero[1].basic_item_id).icon_name, popup.Find("equip1/item").GetComponent<UISprite>().spriteName);
    }

    // --- Skill tree ---

    // Opens Nelson's skill tree from his slot's b_skill, with the skill points the shop's pack gives.
    static Transform open_skill_tree(bool with_points)
    {
        open_hero_list(0);
        // Without points, bought starts true and the wait ends at once; otherwise it waits for the
        // store reply, after which the tests see 50 skill points and cash lowered by 100.
        bool bought = !with_points;
        if (with_points) CMirotraApiSender.buy_store_item(20001, ack => bought = true);
        World.run_until(() => bought);
        World.click("b_skill");
        return CUIManager.Instance.get_object(UI_STATE.POPUP_SKILLTREE).transform;
    }

    /// <summary>
    /// Waits for the skill-point count to change, so it only suits clicks that spend points; the
    /// caller passes the count read before the click.
    /// </summary>
    static void click_and_wait(string path, int skill_point_before)
    {
        World.click(path);
        World.run_until(() => user.account.skill_point != skill_point_before);
    }

    [Fact]
    public void Opening_and_upgrading_passives_of_any_tree_and_the_active_skill_spends_skill_points_and_raises_the_heros_stats()
    {
        Transform tree = open_skill_tree(true);
        Assert.Equal(50, user.account.skill_point);
        double damage = CCoreManager.Instance.get_hero_data(1).damage;

        // Opening node a2 costs 1 point (50 to 49) and creates skill 21102 at level 1.
        World.click("popup_skilltree/skill1/a2");
        click_and_wait("character/upgrade/b_skillpoint", 50);
        Assert.Equal(1, user.skill_inven.find(1, 21102).level);
        Assert.Equal(49, user.account.skill_point);

        World.click("popup_skilltree/skill1/a1");
        // Node a1 already exists, so this click raises it from level 1 to 2 for 2 points (49 to
        // 47).
        click_and_wait("character/upgrade/b_skillpoint", 49);
        Assert.Equal(2, user.skill_inven.find(1, 21101).level);
        Assert.Equal(47, user.account.skill_point);
        Assert.Equal("Lv.2", tree.Find("character/info/txt1").GetComponent<UILabel>().text);

        // The active skill 10201 reaching level 2 costs 20 points (47 to 27), and the tree's
        // skillpoint label follows.
        click_and_wait("popup_skilltree/character/b_levelup", 47);
        Assert.Equal(2, user.skill_inven.find(1, 10201).level);
        Assert.Equal(27, user.account.skill_point);
        Assert.Equal("27", tree.Find("skillpoint").GetComponent<UILabel>().text);

        World.click("popup_skilltree/skill2/a1");      // another tree than Nelson's own
        click_and_wait("character/upgrade/b_skillpoint", 27);
        Assert.Equal(1, user.skill_inven.find(1, 22101).level);

        // refresh recomputes the hero data so the damage reflects the new skill levels before it
        // is compared.
        CCoreManager.Instance.refresh();
        Assert.True(CCoreManager.Instance.get_hero_data(1).damage > damage);
    }

    [Fact]
    public void A_node_without_the_points_or_with_a_preceding_skill_too_low_is_refused_through_on_error()
    {
        // No points are bought, so the count stays at 0 throughout.
        Transform tree = open_skill_tree(false);
        string log = World.logged(() =>
        {
            // a2 is refused for lacking points, and a4 for a preceding skill whose level is too
            // low; on_passive_skill_upgrade is sent directly to the tree.
            World.click("popup_skilltree/skill1/a2");
            tree.SendMessage("on_passive_skill_upgrade");
            EngineLoop.run_seconds(1);
            World.click("popup_skilltree/skill1/a4");
            tree.SendMessage("on_passive_skill_upgrade");
            EngineLoop.run_seconds(1);
        });

        // Refusals are seen only in the on_error log line, which carries the numeric code, its
        // name and the request name skillopen.
        Assert.Contains("on_error : " + (int)GameServer.Models.ErrorCode.NotenoughSkillPoint + ", NotenoughSkillPoint, skillopen", log);
        Assert.Contains("on_error : " + (int)GameServer.Models.ErrorCode.NotEnoughSkillLevel + ", NotEnoughSkillLevel, skillopen", log);
        Assert.Null(user.skill_inven.find(1, 21102));
        Assert.Null(user.skill_inven.find(1, 21201));
        Assert.Equal(0, user.account.skill_point);
    }

    // --- Costumes ---

    // Opens the dress shop from the shop list and picks Nelson's Commander costume (skin 102, 300 cash).
    static Transform open_dress_shop_on_the_commander()
    {
        // Each click is followed by two frames so the next panel exists before it is clicked.
        World.click("button_shop");
        EngineLoop.run_frames(2);
        World.click("b_dressshop");
        EngineLoop.run_frames(2);
        World.click("dress/Scroll view/UIGrid/slot01(Clone)#2");
        return CUIManager.Instance.get_object(UI_STATE.POPUP_DRESS_SHOP).transform;
    }

    [Fact]
    public void Buying_a_costume_with_cash_and_wearing_it_respawns_the_hero_in_it()
    {
        World.boot();
        Transform shop = open_dress_shop_on_the_commander();
        // The boot starts the account with 300 cash, exactly the costume's price.
        Assert.Equal(300, user.account.cash);

        World.click("popup_dressshop/b_buy");
        // The purchase completes when skin 102 appears in the inventory; cash drops to 0 and the
        // purchase count to 1.
        World.run_until(() => user.hero_skin_inventory.list.Exists(x => x.ref_skin_idx == 102));
        Assert.Equal(0, user.account.cash);
        Assert.Equal(1, user.hero_skin_inventory.purchase_count);

        // The costume is selected again and worn with b_ok, which finishes when hero 1's skin
        // index becomes 102.
        World.click("dress/Scroll view/UIGrid/slot01(Clone)#2");
        World.click("popup_dressshop/b_ok");
        World.run_until(() => HeroSkinInventory.get_hero_skin_idx(1) == 102);
        EngineLoop.run_frames(2);

        // The respawned hero object's name starts with the skin's prefix, which shows the
        // character was rebuilt in the costume.
        Assert.StartsWith("hero_1_skin2", heroes.get_hero_info(1).character.name);
        // Once the costume is worn, only the gray wear button is active.
        Assert.True(shop.Find("b_ok_gray").gameObject.activeSelf);
        Assert.Equal("icon_hero_1_skin2", CUIManager.Instance.get_component<CMainList>().hero.find_slot(1).Find("icon").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void Buying_a_costume_without_the_cash_offers_the_in_app_shop_and_leaves_the_costume_unowned()
    {
        World.boot();
        bool bought = false;
        // Buying store item 20001 first lowers the cash from 300 to 200, below the costume's
        // price.
        CMirotraApiSender.buy_store_item(20001, ack => bought = true);   // 100 of the 300 cash
        World.run_until(() => bought);
        open_dress_shop_on_the_commander();

        World.click("popup_dressshop/b_buy");
        GameObject box = CUIManager.Instance.get_object(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON);
        // The lack-of-cash box opens only after the refusal comes back, hence the wait on it.
        World.run_until(() => box.activeSelf);
        Assert.Equal(Localization.Get("popup_twobutton/title@lack_cash"), box.transform.Find("title").GetComponent<UILabel>().text);
        Assert.False(user.hero_skin_inventory.list.Exists(x => x.ref_skin_idx == 102));
        Assert.Equal(200, user.account.cash);

        // Accepting the box closes the dress shop and shows the main list's shop instead.
        World.click("popup_twobutton/b_ok");
        EngineLoop.run_seconds(1);
        Assert.False(CUIManager.Instance.get_object(UI_STATE.POPUP_DRESS_SHOP).activeSelf);
        Assert.True(CUIManager.Instance.get_component<CMainList>().shop.gameObject.activeSelf);
    }

    // --- The gate ---

    [Fact]
    public void The_gates_level_up_spends_gold_raises_its_health_and_mana_and_the_stage_save_sends_the_wall()
    {
        CMainListHero list = open_hero_list(10000);
        Transform slot = list.find_slot(0);
        // The gate's health and its first upgrade cost are read before pressing, for the
        // comparisons after it.
        double health = CWall.health, cost = CGameManager.Instance.wall_manager.get_wall_upgrade_cost();

        // A 0.5 s hold on the gate's button, slot01 at find_slot index 0, repeats the upgrade.
        World.press("main_list/hero/Scroll view/UIGrid/slot01(Clone)/button", 0.5f);

        int level = user.wall.level;
        Assert.True(level > 2, "level " + level);
        Assert.True(user.gold < 10000 - cost * (level - 1));
        // The maximum health and mana are set from CCoreSettings for the new level, and current
        // health rises with them.
        Assert.Equal(CCoreSettings.get_wall_health(level), CWall.max_health);
        Assert.Equal(CCoreSettings.get_wall_mana(level), CWall.max_mana);
        Assert.True(CWall.health > health);
        // Unlike the heroes' label, the gate's level colour is fixed.
        Assert.Equal(string.Format("Lv.[ffc000]{0}[-]", level), slot.Find("info1").GetComponent<UILabel>().text);
        Assert.Equal(CCurrencyConverter.get_currency_into_string(CWall.max_health), slot.Find("info2").GetComponent<UILabel>().text);

        // Reaching a stage triggers the save, after which the server's user holds the same wall
        // level.
        CGameEventNotifier.Instance.on_reach_stage(2);
        EngineLoop.run_seconds(1);
        Assert.Equal(level, World.server_user().user.wall.level);

        // Level 9999 is the cap, whatever the gold.
        user.wall.level = 9999;
        // Adding exactly one upgrade cost proves the refusal at 9999 is the cap and not a lack of
        // gold.
        user.add_gold(CGameManager.Instance.wall_manager.get_wall_upgrade_cost());
        Assert.False(CGameManager.Instance.wall_manager.can_upgrade());
    }

    // --- Team presets ---

    static void hire_mirana()
    {
        // It expects gold already covering the hire and the hero list closed; it closes the list
        // again with b_exit afterwards.
        World.click("button_hero");
        World.click("b_hire");
        World.run_until(() => user.heroes.exists(x => x.ref_char_idx == 2));
        World.click("main_list/hero/b_exit");
    }

    static CMainListTeam open_team()
    {
        World.click("button_team");
        EngineLoop.run_frames(2);
        return CUIManager.Instance.get_component<CMainList>().team;
    }

    // An empty preset's button asks whether to copy the active team: b_ok copies it, b_no makes it from every hero.
    static void add_preset(int number, string answer)
    {
        // Clicking an empty preset's page opens a three-button box; the wait ends when that preset
        // number exists in user.team_presets.
        World.click("b_page" + number);
        World.click("popup_threebutton/" + answer);
        World.run_until(() => user.team_presets.find(x => x.preset_number == number) != null);
        EngineLoop.run_frames(2);
    }

    [Fact]
    public void Presets_made_from_a_copy_and_from_nothing_then_a_hired_hero_joins_every_one_on_both_sides()
    {
        World.boot();
        // 100 gold lets hire_mirana afford the hire later on.
        user.add_gold(100);
        open_team();
        add_preset(2, "b_ok");
        // Each preset added becomes the active one, first 2 and then 3.
        Assert.Equal(2, user.get_active_preset_number());
        add_preset(3, "b_no");
        Assert.Equal(3, user.get_active_preset_number());
        World.click("main_list/team/b_exit");

        hire_mirana();

        User server = World.server_user().user;
        // The same checks run against the client user and the server's copy.
        foreach (User side in new[] { user, server })
        {
            Assert.Equal(3, side.team_presets.get_count());
            for (int i = 0; i < 3; i++)
            {
                TeamPreset preset = side.team_presets.get_at(i);
                // Hero 2, hired after presets 2 and 3 were made, still joins all three with the
                // basic weapon, next to hero 1.
                Assert.Equal(CTableManager.Instance.hero[1].basic_item_id, preset.find_slot(1).equip_items[0].ref_item_idx);
                Assert.Equal(CTableManager.Instance.hero[2].basic_item_id, preset.find_slot(2).equip_items[0].ref_item_idx);
            }
        }
    }

    [Fact]
    public void Selecting_two_slots_swaps_their_heroes_and_switching_presets_changes_who_fights_where()
    {
        // Opening the list with 100 gold and closing it only sets the gold that hire_mirana needs.
        open_hero_list(100);
        World.click("main_list/hero/b_exit");
        hire_mirana();
        open_team();
        // Preset 2 is copied before the swap, so it keeps the original order; b_page1 then makes
        // preset 1 active again.
        add_preset(2, "b_ok");
        World.click("b_page1");
        EngineLoop.run_frames(2);
        Assert.Equal(1, user.get_active_preset_number());

        // Selecting the second slot and switching swaps its hero with the first; the swap is done
        // when hero 2's slot_num in the first preset becomes 1.
        World.click("b_select#1");
        World.click("b_switch");
        World.run_until(() => user.team_presets.get_at(0).find_slot(2).slot_num == 1);
        EngineLoop.run_frames(2);

        // On the field, hero 2 now fights in the first place, parented to spawn point 0, and hero
        // 1 in the second.
        Assert.Equal(2, heroes.characters[0].hero_idx);
        Assert.Equal(1, heroes.characters[1].hero_idx);
        Assert.Same(heroes.characters[0].character.transform.parent, CSpawnPointHero.Instance.hero_spawn_point[0]);
        Assert.True(user.tutorial_state.is_completed(TutorialState.TYPE.team));
        Assert.Equal(1, World.server_user().user.team_presets.find(x => x.preset_number == 1).find_slot(2).slot_num);

        // Activating preset 2 puts back its unswapped order on the field.
        World.click("b_page2");
        EngineLoop.run_frames(2);
        Assert.Equal(1, heroes.characters[0].hero_idx);
        Assert.Equal(2, heroes.characters[1].hero_idx);

        // A preset hero with no entry on the field leaves the others where they stand.
        heroes.destroy_hero(2);
        // After hero 2 is destroyed, refreshing the positions keeps hero 1 first and at spawn
        // point 0.
        heroes.refresh_hero_position_all();
        Assert.Equal(1, heroes.characters[0].hero_idx);
        Assert.Same(heroes.characters[0].character.transform.parent, CSpawnPointHero.Instance.hero_spawn_point[0]);
    }
}
