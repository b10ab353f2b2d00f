/*
 * Almost every test boots the game with World.boot, then drives it as a player would, through
 * World.press and World.click on UI paths, and moves game time with EngineLoop or World.run_until.
 * The results are read from the client's CDataManager and the game's managers, from the server's
 * copy through World.server_user, and from label texts below the main UI object. The helpers share
 * that booted world: hero picks the placed hero, tap_until taps until a condition holds, hire_all
 * fills the team and start_survival opens a survival run. The zombie-controller test alone builds
 * its own objects on a reset engine instead of booting.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The battle as the start joins it: waves, firing, kills, stage flow, skills, the wall, survival and
// expedition runs, the battle tutorials.
public class BattleTests
{
    /// <summary>
    /// Reads the text of a UILabel found by a slash path below the main screen's UI object, the
    /// path taken relative to it as Transform.Find takes it.
    /// </summary>
    static string label(string path) => CUIManager.Instance.get_object(UI_STATE.MAIN).transform.Find(path).GetComponent<UILabel>().text;

    /// <summary>
    /// Takes the first hero slot that is filled and has a character; slots can be null, hence both
    /// checks, and First throws when no hero is placed.
    /// </summary>
    static CCharacter hero(CGameManager game) => game.hero_manager.characters.First(c => c != null && c.character != null).character;

    // Taps the touch zone as the player does until the condition holds.
    static void tap_until(System.Func<bool> done, float seconds)
    {
        // Each press counts as 0.1 s, so the loop allows seconds * 10 presses, e.g. 100 for 10 s;
        // the condition is checked before every press, so no press follows once it holds.
        for (int i = 0; i < seconds * 10 && !done(); i++) World.press("touch/zone", 0.1f);
        // Checked again after the loop so that the last press also counts; a condition still false
        // fails with "timed out".
        Assert.True(done(), "timed out");
    }

    [Fact]
    public void Untouched_zombies_of_wave_1_walk_to_the_wall_and_wear_it_down_as_the_gate_label_shows()
    {
        CGameManager game = World.boot();
        double full = CWall.get_current_health();
        Assert.Equal("1", label("day/no"));
        Assert.Equal("1", label("wave/no"));
        Assert.StartsWith("HP ", label("level/no"));
        hero(game).gameObject.SetActive(false);      // nobody fires

        // With the hero off, only zombies reaching the wall can lower its health; the engine runs
        // until that happens or 60 s pass.
        World.run_until(() => CWall.get_current_health() < full, 60);

        // The wave starts about 30 m up the road (see the grenade test), so every zombie below z
        // 10 shows they walked in before the wall was hurt.
        Assert.True(game.spawn_manager.get_monster_all().All(z => z.transform.position.z < 10f));
        // The gate label holds the wall's new health in the game's currency format, so it was
        // refreshed after the hit.
        Assert.Contains(CCurrencyConverter.get_currency_into_string(CWall.get_current_health()), label("gate/no"));
    }

    [Fact]
    public void Pressing_the_touch_zone_fires_the_manual_hero_spending_ammo_and_hurting_zombies()
    {
        CGameManager game = World.boot();
        CWeapon weapon = hero(game).weapon;
        int ammo = weapon.get_bullet_count();
        double health = game.spawn_manager.get_monster_all_health_current();

        int taps = 0;
        // Counts on_tap events, showing that the press reached the game's tap handling and not
        // only the weapon.
        CGameEventNotifier.Instance.on_tap += () => taps++;
        tap_until(() => game.spawn_manager.get_monster_all_health_current() < health, 10);

        Assert.True(weapon.get_bullet_count() < ammo);
        Assert.True(taps > 0);
        // A HUDDamage object in the scene shows that a damage number came up for the hit.
        Assert.NotNull(Object.FindObjectOfType<HUDDamage>());
    }

    [Fact]
    public void A_grenade_comes_down_at_the_far_zombie_it_was_fired_at()
    {
        // A grenade launcher put on through the team page; the wave walks in from 30 m up the road
        // (flat-fired grenades came down 11 m out).
        CGameManager game = World.boot();
        GameServer.Models.userdata.Item launcher = null;
        // Adds the item on the server through the developer call; its callback gets the added
        // items, and the first one is kept as the launcher.
        CMirotraApiSender.DEV_ADD_ITEM(10700001, 1, items => launcher = items[0]);
        // The server answers later, so the engine runs until the callback has stored the item.
        World.run_until(() => launcher != null);
        // Equips it through the team page: the first slot's item button, half a second for the
        // popup, then its equip button.
        World.click("button_team");
        World.click("slot01(Clone)/b_item1");
        EngineLoop.run_seconds(0.5f);
        World.click("popup_equip/equipment/Scroll view/UIGrid/slot01(Clone)/b_equip");
        // Matched by reference item index; ?. keeps a hero without a weapon from throwing while
        // this waits.
        World.run_until(() => hero(game).weapon?.ref_item.idx == launcher.ref_item_idx);
        double health = game.spawn_manager.get_monster_all_health_current();

        // Only 5 s of taps, so the first damage must land before the wave gets far down the road.
        tap_until(() => game.spawn_manager.get_monster_all_health_current() < health, 5);
        // All zombies are still beyond z 20 when health first drops, so the grenade reached them
        // up the road and did not fall short near the wall.
        Assert.True(game.spawn_manager.get_monster_all().All(z => z.transform.position.z > 20f));
    }

    [Fact]
    public void An_empty_weapon_needs_its_reload_taps_before_it_fires_again()
    {
        CGameManager game = World.boot();
        CWeapon weapon = hero(game).weapon;
        int ammo = weapon.get_bullet_count();
        // Fires until the magazine is empty and the weapon turns to its reload state.
        tap_until(() => weapon.is_reload_state(), 60);

        // reload_count may be fractional and CeilToInt rounds it up; this loop presses one time
        // fewer, and each press must leave the weapon still reloading. E.g. 2.5 gives 3 taps: 2
        // here and the third below.
        for (int i = 1; i < Mathf.CeilToInt(weapon.ref_core_data.reload_count); i++)
        {
            World.press("touch/zone", 0.1f);
            Assert.True(weapon.is_reload_state());
        }
        World.press("touch/zone", 0.1f);      // the reload_count-th tap reloads
        Assert.False(weapon.is_reload_state());
        // The reload refills to the count the weapon had at boot.
        Assert.Equal(ammo, weapon.get_bullet_count());
    }

    [Fact]
    public void A_killed_zombie_drops_gold_that_raises_the_gold_label_and_the_dps_labels()
    {
        CGameManager game = World.boot();
        double gold = CDataManager.Instance.user.gold;
        // The DPS label's text before any kill, compared after the gold comes in.
        string dps = label("info/dps_action/Label");

        tap_until(() => CDataManager.Instance.user.gold > gold, 30);

        // A HUDCoin object shows the coin that was dropped.
        Assert.NotNull(Object.FindObjectOfType<HUDCoin>());
        // The gold label can lag behind the data, so the engine runs up to 5 s until it shows the
        // current gold in currency format.
        World.run_until(() => label("main_coin/no") == CCurrencyConverter.get_currency_into_string(CDataManager.Instance.user.gold), 5);
        Assert.NotEqual(dps, label("info/dps_action/Label"));
    }

    [Fact]
    public void Clearing_the_boss_wave_sends_the_next_stage_to_the_server_and_shows_it()
    {
        CGameManager game = World.boot();

        // Stage 2 locally means every wave of stage 1, the boss wave included, was cleared within
        // 120 s.
        tap_until(() => CDataManager.Instance.user.stage_progress.stage == 2, 120);
        // The server's copy is updated after the local one, so it is awaited on its own.
        World.run_until(() => World.server_user().user.stage_progress.stage == 2, 5);

        Assert.Equal("2", label("day/no"));
        // The next stage starts on the server at wave 1.
        Assert.Equal(1, World.server_user().user.stage_progress.wave);

        object cleared = null;      // a clear with no event items answers its caller too
        // Sends the save once more directly; the test only needs its callback to be called with a
        // non-null answer within 5 s.
        CMirotraApiSender.save_stage_progress(ack => cleared = ack);
        World.run_until(() => cleared != null, 5);
    }

    [Fact]
    public void The_wall_at_zero_health_ends_the_game_steps_the_stage_back_and_restarts_the_run()
    {
        CGameManager game = World.boot();
        CDataManager.Instance.user.stage_progress.stage = 10;
        CDataManager.Instance.user.stage_progress.wave = 4;      // one wave short of the boss

        // Damage equal to the wall's whole current health takes it to zero in one hit.
        game.wall.on_damage(CWall.get_current_health());
        // The game-over flag must rise within 2 s.
        World.run_until(() => game.is_gameover, 2);
        // It must then fall again once the run restarts and reaches IDLE, within 20 s.
        World.run_until(() => !game.is_gameover && game.state == GameState.IDLE, 20);

        // Losing on stage 10, wave 4 leads to stage 9, wave 1.
        Assert.Equal(9, CDataManager.Instance.user.stage_progress.stage);
        Assert.Equal(1, CDataManager.Instance.user.stage_progress.wave);
        Assert.Equal("9", label("day/no"));
        // The restart also refills the wall to its full health.
        Assert.Equal(CWall.get_max_health(), CWall.get_current_health());
    }

    [Fact]
    public void Pause_holds_the_next_wave_until_play()
    {
        CGameManager game = World.boot();
        World.click("main/b_puase/b_pause");
        // Pausing only sets the flag: the wave under way goes on, so the taps below can clear it.
        Assert.True(game.is_wave_pause);

        // WAIT with no monsters left is the gap after the cleared wave.
        tap_until(() => game.state == GameState.WAIT && game.spawn_manager.get_monster_count() == 0, 30);
        // Five more seconds without a spawn show the pause holding the next wave back.
        EngineLoop.run_seconds(5);
        Assert.Equal(0, game.spawn_manager.get_monster_count());

        World.click("main/b_play");
        // Play lets the next wave spawn within 5 s, and it is wave 2.
        World.run_until(() => game.spawn_manager.get_monster_count() > 0, 5);
        Assert.Equal("2", label("wave/no"));
    }

    [Fact]
    public void A_zombie_controllers_death_destroys_only_its_own_zombie()
    {
        // This test builds its own two zombies on a reset engine instead of booting the game.
        EngineLoop.reset();
        CHealth[] zombies = new CHealth[2];
        for (int i = 0; i < 2; i++)
        {
            var go = new GameObject("zombie");
            zombies[i] = go.AddComponent<CHealth>();
            // health is private, so reflection sets it; both zombies start at 10, so a hit of 10
            // kills the first.
            typeof(CHealth).GetField("health", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(zombies[i], 10f);
            go.AddComponent<CZombieController>();
        }

        zombies[0].on_damage(10f);
        // One frame lets the death and the destroy take effect.
        EngineLoop.run_frames(1);

        // Compared with == null, since Unity's overloaded == reports a destroyed object as null
        // while the C# reference itself is still there, which Assert.Null would not see.
        Assert.True(zombies[0] == null);
        Assert.False(zombies[1] == null);
    }

    [Fact]
    public void The_stage_lighting_tints_the_ground_and_props_that_maps_2_and_3_draw_with()
    {
        CGameManager game = World.boot();
        // The material that the renderer of the environment object of a given type draws with.
        Material drawn(CEnvironment.Type type) => CEnvironment.Instance.get_object(type).GetComponent<MeshRenderer>().sharedMaterial;
        foreach (byte map in new byte[] { 2, 3 })
        {
            // Each pass switches the map and runs the lighting manager's initialize and
            // change_color again for it, then 1.5 s of game time before the check.
            CDataManager.Instance.user.stage_progress.update_map(map);
            game.stage_lighting_manager.initialize();
            game.stage_lighting_manager.change_color();      // wave 1: the stage's own colours
            EngineLoop.run_seconds(1.5f);

            // The colours are compared by their ToString texts rather than by value.
            Assert.Equal(game.stage_lighting_manager.cur_data.ground_color.ToString(), drawn(CEnvironment.Type.Ground).color.ToString());
            // The prop colour is checked on map 2 only.
            if (map == 2) Assert.Equal(game.stage_lighting_manager.cur_data.prop_color.ToString(), drawn(CEnvironment.Type.Prop).color.ToString());
        }
    }

    [Fact]
    public void The_wall_regains_a_mana_point_a_minute_into_the_gauge()
    {
        CGameManager game = World.boot();
        // Mana emptied, so the gain is counted from zero.
        CDataManager.Instance.game_data.resource = 0;

        // 61 s is just past a minute of game time.
        EngineLoop.run_seconds(61);

        Assert.Equal(1, CWall.get_current_mana());
        // The gauge label starts with the mana count wrapped in the label's colour markup.
        Assert.StartsWith("[59fef0]" + CWall.get_current_mana() + "[-]", label("skill/gauge/no"));
    }

    // Hires the heroes in the hero list's order, with the gold for all of them, as its hire button does.
    static void hire_all()
    {
        // 1e12 gold is enough for all eight hires that follow.
        CDataManager.Instance.user.add_gold(1e12);
        World.click("button_hero");
        EngineLoop.run_frames(2);
        // The hero count starts at 1; each click hires the next hero in the list, and the wait for
        // count n keeps hires 2 through 9 one at a time and in order.
        for (int n = 2; n <= 9; n++) { World.click("b_hire"); World.run_until(() => CDataManager.Instance.user.heroes.get_count() == n); }
        // Closes the hero list so the main screen's buttons can be clicked again.
        World.click("main_list/hero/b_exit");
    }

    [Fact]
    public void Each_skill_button_takes_its_heros_skill_mana_and_runs_it_then_cools_down_and_none_fires_without_mana()
    {
        CGameManager game = World.boot();
        hire_all();
        // Every placed hero is turned off, so a loss of health can only come from skills; ?. skips
        // empty slots.
        foreach (CHeroManager.CCharacterInfo info in game.hero_manager.characters) info?.character?.gameObject.SetActive(false);      // nobody fires
        // The parent of hero 5's character, checked at the end for the extra character that its
        // skill adds.
        Transform mimi = game.hero_manager.get_hero_info(5).character.transform.parent;
        CDataManager.Instance.game_data.resource = 0;
        // With no mana, the first button's skill must not start.
        World.click("skill/b_s1");      // without the mana nothing fires
        Assert.False(game.skill_manager.find_in_active_skill_by_skill_idx(10205).is_duration());
        // The block's log text is returned and is checked below for any exception.
        string log = World.logged(() =>
        {
            // heroes[n - 1] gives the hero behind button n, whose basic active skill id from the
            // hero table finds that button's skill.
            int[] heroes = { 2, 3, 4, 5, 7, 9 };      // the six buttons' heroes
            for (int n = 1; n <= 6; n++)
            {
                ActiveSkill skill = game.skill_manager.find_in_active_skill_by_skill_idx(CTableManager.Instance.hero[heroes[n - 1]].basic_active_skill_id);
                double health = game.spawn_manager.get_monster_all_health_current();
                // Mana is reset to 100 before each press, so the spend is measured from 100: a
                // skill using 30 leaves 70.
                CDataManager.Instance.game_data.resource = 100;
                World.click("skill/b_s" + n);
                Assert.Equal(100 - skill.ref_skill.mp_use, CWall.get_current_mana());
                EngineLoop.run_seconds(3f);
                // Three seconds on, the skill is either still running or cooling down; its name
                // labels a failure.
                Assert.True(skill.is_duration() || skill.is_cooltime(), skill.ref_skill.name);
                // Only button 2's skill is checked for damage, since the heroes themselves are
                // off.
                if (n == 2) Assert.True(game.spawn_manager.get_monster_all_health_current() < health);      // the carpet bombing's shells hit
            }
            // GetComponentsInChildren(true) counts inactive characters too, since hero 5's own was
            // turned off above.
            Assert.Equal(2, mimi.GetComponentsInChildren<CCharacter>(true).Length);   // Mimi and her shadow
            // The shadow goes within 20 s, leaving one character.
            World.run_until(() => mimi.GetComponentsInChildren<CCharacter>(true).Length == 1, 20);
        });
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void The_damage_boost_raises_the_heroes_damage_at_the_next_core_refresh_and_its_end_drops_it()
    {
        CGameManager game = World.boot();
        // Hero 1's damage before the boost, which must come back once the boost ends.
        double damage = CCoreManager.Instance.get_hero_data(1).damage;
        game.skill_manager.use_skill(10206);      // AS_IncreasedDamage, +30% at level 1
        EngineLoop.run_seconds(2);      // the 0.733 s cast, then CCoreManager's refresh each second

        // The public skill data holds the bonus as a fraction, 0.3.
        Assert.Equal(0.3f, CCoreManager.Instance.get_public_data().active_skill.damage);
        // Damage with 30% added, compared to 3 decimal places: 100 becomes 130.
        Assert.Equal(damage * 1.3, CCoreManager.Instance.get_hero_data(1).damage, 3);
        // Once the boost ends, within 20 s, the damage is back to exactly the value from before
        // it.
        World.run_until(() => CCoreManager.Instance.get_hero_data(1).damage == damage, 20);
    }

    [Fact]
    public void The_attack_tutorial_points_until_wave_1_is_passed_then_is_done_and_saved()
    {
        CGameManager game = World.boot();
        TutorialState tutorial = CDataManager.Instance.user.tutorial_state;
        Assert.False(tutorial.is_completed(TutorialState.TYPE.att));
        // pointer is private to CTutorialAttack, so reflection reads it from the component on the
        // game object.
        var pointer = (CTutorialPointer)typeof(CTutorialAttack).GetField("pointer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.GetComponent<CTutorialAttack>());
        Assert.True(pointer.is_visible());

        // Tapping until wave 1 is passed is what completes the tutorial.
        tap_until(() => CDataManager.Instance.user.stage_progress.wave > 1, 60);
        // One frame more before checking that the tutorial is done and its pointer is hidden.
        EngineLoop.run_frames(1);

        Assert.True(tutorial.is_completed(TutorialState.TYPE.att));
        Assert.False(pointer.is_visible());
    }

    [Fact]
    public void The_skill_use_tutorial_completes_on_the_first_skill_use()
    {
        CGameManager game = World.boot();
        // The attack tutorial is completed first; the skill-use one must still be open.
        CDataManager.Instance.user.tutorial_state.complete(TutorialState.TYPE.att);
        Assert.False(CDataManager.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.skill_use));

        game.skill_manager.use_skill(10101);      // as CMain.on_skill_N calls it
        // Completion can come a little after the call, so the engine runs up to 2 s.
        World.run_until(() => CDataManager.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.skill_use), 2);
    }

    // Opens the survival popup (as the main screen's survival button does) and starts a run.
    static void start_survival(CGameManager game)
    {
        CPopupSurvival.show();
        World.click("popup_survival/b_survival");
        // The run has started once the survival menu button shows and the game is back in IDLE,
        // within 10 s.
        World.run_until(() => CUIManager.Instance.get_object(UI_STATE.SURVIVAL_MENU_BUTTON).activeInHierarchy && game.state == GameState.IDLE, 10);
    }

    [Fact]
    public void A_survival_run_takes_the_last_ticket_jumps_stages_by_clear_time_its_end_sends_the_stage_reached_then_the_wait_button_counts_down()
    {
        CGameManager game = World.boot();
        // One ticket on the server: starting spends it and leaves none, which later brings up the
        // wait button.
        World.server_user().user.survival_state.ticket = 1;      // the last ticket
        start_survival(game);
        Assert.Equal(0, World.server_user().user.survival_state.ticket);
        Assert.Equal(1, game.survival_manager.current_stage);
        Assert.Equal(1, CDataManager.Instance.user.get_active_preset_number());
        // The survival time left before the run, which must shrink once stages go by.
        int remain = CDataManager.Instance.user.survival_state.remain_time;

        tap_until(() => game.survival_manager.current_stage > 1, 60);
        // The run jumps ahead by an amount computed from the clear time: the new stage is 1 plus
        // calculate_jumping_stage of the time stage 1 took, so a jump of 3 gives stage 4.
        Assert.Equal(1 + CSurvivalTimeManager.calculate_jumping_stage(game.battle_time_manager.get_clear_time()), game.survival_manager.current_stage);
        Assert.True(CDataManager.Instance.user.survival_state.remain_time < remain);
        int reached = game.survival_manager.current_stage;

        World.run_until(() => game.state == GameState.IDLE, 10);      // a wave under way: the wall takes hits
        game.wall.on_damage(CWall.get_current_health());
        World.run_until(() => game.is_gameover, 2);
        World.run_until(() => !CUIManager.Instance.get_object(UI_STATE.SURVIVAL_MENU_BUTTON).activeInHierarchy && game.state == GameState.IDLE, 20);
        // The run died on the stage it reached, so the best score kept on both sides is the stage
        // before it: dying on stage 4 records 3.
        Assert.Equal(reached - 1, World.server_user().account.best_score_survival);
        Assert.Equal(reached - 1, CDataManager.Instance.user.account.best_score_survival);

        // Without a ticket the main screen shows the wait button, counting down to the refill.
        Transform wait = CUIManager.Instance.get_object(UI_STATE.MAIN_BUTTON).transform.Find("right/b_survival_wait");
        string time = wait.Find("Label").GetComponent<UILabel>().text;
        // Two seconds later the countdown's text has changed and equals the remaining time,
        // formatted.
        EngineLoop.run_seconds(2);
        Assert.True(wait.gameObject.activeInHierarchy);
        Assert.NotEqual(time, wait.Find("Label").GetComponent<UILabel>().text);
        Assert.Equal(CMirotraUtility.convert_to_time_v3(CDataManager.Instance.user.survival_state.remain_time), wait.Find("Label").GetComponent<UILabel>().text);
        // Turning the survival button on again still shows only the wait button while no ticket is
        // left.
        CUIManager.Instance.get_component<CMainButton>().enable_survival_button(true);      // shown again: still the wait button alone
        Assert.False(wait.parent.Find("b_survival").gameObject.activeSelf);
        Assert.True(wait.gameObject.activeSelf);
    }

    [Fact]
    public void A_survival_run_ending_below_the_best_leaves_the_best()
    {
        CGameManager game = World.boot();
        // An earlier best of 50 on both sides; the run below ends at its first stage, well short
        // of it.
        World.server_user().account.best_score_survival = CDataManager.Instance.user.account.best_score_survival = 50;      // an earlier best
        start_survival(game);
        // The wall is destroyed right after the start, ending the run.
        game.wall.on_damage(CWall.get_current_health());
        World.run_until(() => !CUIManager.Instance.get_object(UI_STATE.SURVIVAL_MENU_BUTTON).activeInHierarchy && game.state == GameState.IDLE, 20);
        Assert.Equal(50, CDataManager.Instance.user.account.best_score_survival);
    }

    [Fact]
    public void Leaving_a_survival_run_through_its_menu_cancels_it_and_keeps_the_ticket_spent_on_both_sides()
    {
        CGameManager game = World.boot();
        int stage = CDataManager.Instance.user.stage_progress.stage;
        start_survival(game);

        World.click("menu_survival/b_exit");
        // Confirms the exit in the two-button popup.
        World.click("popup_twobutton/b_ok");
        World.run_until(() => !CUIManager.Instance.get_object(UI_STATE.SURVIVAL_MENU_BUTTON).activeInHierarchy && game.state == GameState.IDLE, 20);

        // Server and client agree at 2 tickets: the one spent at the start is not given back.
        Assert.Equal(2, World.server_user().user.survival_state.ticket);
        Assert.Equal(2, CDataManager.Instance.user.survival_state.ticket);
        // A cancelled run records no survival best, and the normal stage comes back in the day
        // label.
        Assert.Equal(0, World.server_user().account.best_score_survival);
        Assert.Equal(stage.ToString(), label("day/no"));
    }

    [Fact]
    public void Joining_a_tournament_loads_its_expedition_map_with_its_days_waves_and_saves_the_stage_reached_as_its_score()
    {
        World.boot();
        // Reaching stage 51 opens the expedition; two seconds of game time pass before its button
        // is clicked.
        CGameEventNotifier.Instance.on_reach_stage(51);      // the expedition opens at stage 51
        EngineLoop.run_seconds(2);
        int day = CDataManager.Instance.user.stage_progress.stage;
        World.click("left/b_visit");
        World.click("popup_expedition/b_expedition");
        World.click("popup_expedition_start/b_ok");
        // CGameManager.Instance is checked for null before its state is read.
        World.run_until(() => CDataManager.Instance.user.account.expedition_now == 1 && CGameManager.Instance != null && CGameManager.Instance.state == GameState.IDLE, 30);

        byte map = CDataManager.Instance.user.stage_progress.map_idx;
        Assert.NotEqual(1, map);
        // The expedition's map differs from map 1, and a scene named map_ with its index is among
        // those loaded.
        Assert.Contains("map_" + map, Enumerable.Range(0, UnityEngine.SceneManagement.SceneManager.sceneCount).Select(n => UnityEngine.SceneManagement.SceneManager.GetSceneAt(n).name));
        // The day the player was on becomes the expedition's monster day.
        Assert.Equal(day, CDataManager.Instance.user.account.expedition_monster_day);
        RefMonsterWave wave = RefMonsterWave.get_wave_info(CDataManager.Instance.user.account, WAVE_GROUP.Basic, 1);
        // Wave 1 of the basic group takes the day's pattern, day mod 12: day 51 gives pattern 3.
        Assert.Equal(day % 12, wave.pattern_num);

        int stage = CDataManager.Instance.user.stage_progress.stage;
        // Taps until the expedition stage moves on, within 120 s.
        tap_until(() => CDataManager.Instance.user.stage_progress.stage > stage, 120);
        World.run_until(() => World.server_user().account.best_score_expedition == stage, 5);      // the stage cleared, as CAchievementManager.on_reach_stage sends it
    }
}
