/*
 * Exercises the option popups, language, national flag, back button, local notifications, rate
 * prompt, analytics, stage lighting and tutorial state, most of them from a fresh World.boot.
 * Input comes from clicks on paths under the 2D UI's Anchor_center and from platform events
 * replayed with Program.run ("key escape", "pause", "resume"). Results are read from labels, from
 * PlayerPrefs and PlayerPrefsPro saves, from LocalNotification.scheduled, from Time.timeScale, and
 * from log text captured by World.logged, which is how URL opens and quitting are observed. The
 * last test works on bare User objects without booting, to check how the completed tutorial list
 * is saved, restored and merged.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Options, language, flag, rate prompt, back button, notifications, tutorials, analytics
// and stage lighting, each driven from the booted game as the start joins it.
public class OptionsTests
{
    /// <summary>
    /// Reads a label by its path under Anchor_center of the 2D UI; a wrong path throws, because
    /// Transform.Find then returns null.
    /// </summary>
    static string label(string path) => GameObject.Find("UI_2D(Clone)").transform.Find("Anchor_center/" + path).GetComponent<UILabel>().text;


    // ---- options
    [Fact]
    public void Options_pause_the_game_cycle_and_save_the_volumes_and_alarm_open_contact_and_resume_on_cancel()
    {
        World.boot();
        World.click("main/setting/b_setting");
        // Opening the options pauses the game by setting the time scale to 0.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Music: Low", label("popup_option/b_music/Label"));

        // Each click moves the setting one step: music from Low to Off and then to High, effects
        // from Middle to Low, and the alarm from On to Off.
        World.click("popup_option/b_music");   // Low -> Off
        World.click("popup_option/b_music");   // Off -> High
        World.click("popup_option/b_effect");  // Middle -> Low
        World.click("popup_option/b_alram");   // On -> Off
        Assert.Equal("Music: High", label("popup_option/b_music/Label"));
        // The options are saved on every change, so they can be read back while the popup is still
        // open.
        GameOption saved = PlayerPrefsPro.GetClass<GameOption>("game_option");
        Assert.Equal((SOUND_VOLUME.High, SOUND_VOLUME.Low, ALARM_STATE.Off), (saved.sound_bgm, saved.sound_fx, saved.alarm));

        // The contact button opens a mail link, seen only as the OpenURL line in the log.
        Assert.Contains("Application.OpenURL: mailto:cs@support.example?subject=",
            World.logged(() => World.click("popup_option/b_contact")));

        // Cancel closes the options and sets the time scale back to 1.
        World.click("popup_option/button_cancel");
        Assert.Equal(1f, Time.timeScale);
    }

    // ---- language
    [Fact]
    public void Choosing_a_language_sets_it_tints_its_button_relabels_and_keeps_it_for_the_next_start()
    {
        World.boot();
        World.click("main/setting/b_setting");
        World.click("popup_option/b_language");
        // A probe label localized by key, with one frame to fill it, shows that existing texts
        // follow a change of language.
        var localize = new GameObject("probe").AddComponent<UILabel>().gameObject.AddComponent<UILocalize>();
        localize.key = "button_cancel";
        EngineLoop.run_frames(1);
        Assert.Equal("Cancel", localize.GetComponent<UILabel>().text);

        World.click("popup_language/b_lan11");
        Assert.Equal("French", Localization.language);
        Transform popup = CUIManager.Instance.get_object(UI_STATE.POPUP_LANGUAGE).transform;
        // The chosen language's button is tinted and every other button goes white.
        Assert.Equal(CMirotraUtility.hexToColor("FFC600FF"), popup.Find("b_lan11").GetComponent<UISprite>().color);
        Assert.Equal(Color.white, popup.Find("b_lan02").GetComponent<UISprite>().color);
        Assert.Equal("Annuler", localize.GetComponent<UILabel>().text);
        // The choice is kept under the "Language" key, where the next start reads it.
        Assert.Equal("French", PlayerPrefs.GetString("Language"));
    }

    // ---- national flag
    [Fact]
    public void Picking_a_flag_changes_it_on_the_server_and_account_and_shows_it_in_the_rankings()
    {
        World.boot();
        World.click("main/setting/b_setting");
        World.click("popup_option/b_flag");
        // b_flag03 is labelled Japan; choosing it takes the popup's b_ok and then the confirmation
        // box's b_ok, and ends when the account's flag becomes 3.
        Assert.Equal("Japan", label("popup_flag/b_flag03/Label"));
        World.click("popup_flag/b_flag03");
        World.click("popup_flag/b_ok");
        World.click("popup_twobutton/b_ok");
        World.run_until(() => CDataManager.Instance.user.account.national_flag == 3);

        World.click("popup_option/button_cancel");
        World.click("left/b_rank");
        // The rank popup fills its rows only after loading, so the test waits for the first row's
        // flag to show.
        World.run_until(() => CUIManager.Instance.get_object(UI_STATE.POPUP_RANK).transform.Find("rank1/flag").gameObject.activeSelf);
        Assert.Equal("flag_jp", CUIManager.Instance.get_object(UI_STATE.POPUP_RANK).transform.Find("rank1/flag").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void Flag_pages_stop_at_the_last_page_and_a_second_change_asks_for_cash()
    {
        World.boot();
        World.click("main/setting/b_setting");
        World.click("popup_option/b_flag");
        World.click("popup_flag/b_right");
        World.click("popup_flag/b_right");
        Transform popup = CUIManager.Instance.get_object(UI_STATE.POPUP_FLAG).transform;
        // With 20 buttons per page, the second b_right click stays on the last page, where only
        // the first button shows; confirming there sets flag 21, so that button is flag 20 + 1.
        Assert.Equal(new[] { "b_flag01" }, Enumerable.Range(1, 20).Select(i => popup.Find($"b_flag{i:D2}")).Where(t => t.gameObject.activeSelf).Select(t => t.name));
        World.click("popup_flag/b_ok");
        World.click("popup_twobutton/b_ok");
        World.run_until(() => CDataManager.Instance.user.account.national_flag == 21);

        // The first change was free; a second one, to b_flag02 back on the first page, opens the
        // buy box instead of changing the flag.
        World.click("popup_option/b_flag");
        World.click("popup_flag/b_left");
        World.click("popup_flag/b_flag02");
        World.click("popup_flag/b_ok");
        Assert.True(CUIManager.Instance.get_object(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_BUY).activeSelf);
    }
    // ---- back button
    [Fact]
    public void Back_closes_the_open_popup_then_at_the_main_screen_asks_to_quit_and_schedules_the_reminders()
    {
        World.boot();
        // The wait lets the day screen close, since the back key does nothing while it shows.
        World.run_until(() => !CUIManager.Instance.get_object(UI_STATE.MAIN_DAY).activeSelf);   // back is ignored while the day shows
        World.click("main/setting/b_setting");
        // The first escape only closes the options: the time scale returns to 1 and no reminders
        // are scheduled.
        Program.run("key escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(LocalNotification.scheduled);

        // A second escape at the main screen opens the quit box and schedules the reminders at the
        // same time.
        Program.run("key escape");
        Assert.Equal("Do you want to quit the game?", label("popup_twobutton/txt"));
        Assert.Contains((int)NotificationType.EXPEDTION_START, LocalNotification.scheduled.Keys);
        Assert.Contains("Application.Quit", World.logged(() => World.click("popup_twobutton/b_ok")));

        // A tap spends the box's callbacks: a later box that sets none runs none of them.
        Assert.DoesNotContain("Application.Quit", World.logged(() => { CMessageBoxTwoButton.show("", "", "", ""); World.click("popup_twobutton/b_ok"); }));
        int negative = 0, close = 0;
        CMessageBoxTwoButton.callback_negative = () => negative++;
        CMessageBoxTwoButton.callback_close = () => close++;
        foreach (string button in new[] { "b_cancel", "b_cancel", "bg" })
        {
            CMessageBoxTwoButton.show("", "", "", "");
            World.click("popup_twobutton/" + button);
        }
        // The first cancel runs the negative callback once and clears both callbacks, so the
        // second cancel and the background tap run nothing: (1, 0).
        Assert.Equal((1, 0), (negative, close));
    }

    // ---- local notifications
    [Fact]
    public void Leaving_the_game_schedules_the_reminders_at_their_times_and_coming_back_cancels_them()
    {
        World.boot();
        // 10 of the full 30 MP leaves 20 to regenerate, which gives the MP_MAX reminder.
        CDataManager.Instance.game_data.resource = 10;   // MP spent below the full 30
        CDataManager.Instance.user.items.elements.Add(new GameServer.Models.userdata.Item { state = GameServer.Models.userdata.Item.ITEM_STATE.REPAIR, repair_remain_time = 600 });

        Program.run("pause");
        // Each scheduled entry reads "in N s: title / body"; the repair reminder uses the item's
        // 600 s left.
        Assert.Matches(@"^in 600 s: .* / " + Localization.Get("push@craft_completed") + "$", LocalNotification.scheduled[(int)NotificationType.REPAIR_COMPLETED]);
        // The pattern accepts 1100 to 1299 s for regenerating the 20 missing MP, and the body is
        // escaped because it is matched as a regular expression.
        Assert.Matches(@"^in 1[12]\d\d s: .* / " + System.Text.RegularExpressions.Regex.Escape(Localization.Get("push@mp_max")), LocalNotification.scheduled[(int)NotificationType.MP_MAX]);   // 20 MP at the lab's regen
        Assert.StartsWith("in " + CTournamentManager.Instance.remain_to_start + " s", LocalNotification.scheduled[(int)NotificationType.EXPEDTION_START]);
        // The daily reminder is checked only when the local hour is before 20.
        if (DateTime.Now.Hour < 20)
            Assert.StartsWith("every day at 20:01", LocalNotification.scheduled[(int)NotificationType.REWARD_DAILY_TIME_EVENT_2]);

        // Resuming cancels every scheduled reminder.
        Program.run("resume");
        Assert.Empty(LocalNotification.scheduled);
    }

    [Fact]
    public void With_the_alarm_switched_off_leaving_the_game_schedules_nothing()
    {
        World.boot();
        World.click("main/setting/b_setting");
        // Switching the alarm off before pausing leaves the schedule empty.
        World.click("popup_option/b_alram");
        Program.run("pause");
        Assert.Empty(LocalNotification.scheduled);
    }
    // ---- rate prompt
    [Fact]
    public void At_stage_21_the_rate_prompt_shows_once_freezing_the_game_until_answered()
    {
        CGameManager game = World.boot();
        // Setting the stage to 21 makes the prompt appear during play; the wait allows up to 60.
        CDataManager.Instance.user.stage_progress.stage = 21;
        GameObject rate = CUIManager.Instance.get_object(UI_STATE.POPUP_RATE);
        World.run_until(() => rate.activeSelf, 60);
        Assert.Equal(0f, Time.timeScale);
        // The review flag is saved as false as soon as the prompt shows, which stops it showing a
        // second time.
        Assert.False(PlayerPrefsPro.GetClass<GameData>(CDataManager.key_game_data).can_request_review);
        EngineLoop.run_seconds(3);
        // Three seconds later the game is still in WAIT, so the wave does not go on while the
        // prompt is open.
        Assert.Equal(GameState.WAIT, game.state);   // the wave waits for the answer

        // Accepting opens the store page, seen as the OpenURL line in the log, hides the prompt,
        // sets the time scale back to 1, and lets the game return to IDLE.
        Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details", World.logged(() => World.click("popup_rate/b_ok")));
        Assert.False(rate.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        World.run_until(() => game.state == GameState.IDLE);
    }

    // ---- analytics
    [Fact]
    public void First_time_events_fire_once_and_every_time_events_at_each_login_and_clear()
    {
        // The flags are a static of the game: a new process starts with them all false, as this test does.
        typeof(CAnalyticsManager).GetField("first_time", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new AnalyticsFirsttime());
        // A fresh AnalyticsFirsttime is set on the private static first_time field first, so this
        // boot logs the first-time events as well as every_login.
        string first = World.logged(() => World.boot());
        Assert.Contains("[Analytics] CustomEvent every_login", first);
        Assert.Contains("[Analytics] CustomEvent first_loadingtime", first);
        // After the first load the saved flags already mark first_loading_time as done.
        Assert.True(JsonFx.Json.JsonReader.Deserialize<AnalyticsFirsttime>(PlayerPrefs.GetString(CAnalyticsManager.key_analytics)).first_loading_time);

        string clear = World.logged(() => { play_until_the_stage_is_cleared(); });
        Assert.Contains("[Analytics] CustomEvent every_clear {day=1}", clear);
        Assert.Contains("[Analytics] CustomEvent first_clear", clear);

        string again = World.logged(() =>
        {
            // Returning to the login page and going back into battle makes a second login in the
            // same process, so every_clear now reports day 2 and no first-time event fires again.
            CGameManager.Instance.move_to_login_page_v2();
            World.run_to_battle();
            play_until_the_stage_is_cleared();
        });
        Assert.Contains("[Analytics] CustomEvent every_login", again);
        Assert.Contains("[Analytics] CustomEvent every_clear {day=2}", again);
        Assert.DoesNotContain("first_loadingtime", again);
        Assert.DoesNotContain("first_clear", again);
    }

    // Plays on until the current stage is cleared (its boss wave beaten).
    static void play_until_the_stage_is_cleared()
    {
        // Finishes when the stage number passes the one read at the start, with a limit of 200 on
        // the wait.
        int stage = CDataManager.Instance.user.stage_progress.stage;
        World.run_until(() => CDataManager.Instance.user.stage_progress.stage > stage, 200);
    }

    // ---- stage lighting and weather
    [Fact]
    public void Lighting_steps_a_fifth_toward_the_next_row_each_wave_with_the_rows_weather()
    {
        CGameManager game = World.boot();
        CStageLightingManager lighting = game.stage_lighting_manager;
        RefLighting cur = lighting.cur_data, next = lighting.next_data;
        // time_num runs from 1 to 6 and wraps, so after row 6 the next row is 1, since 6 % 6 + 1 =
        // 1.
        Assert.Equal(cur.time_num % 6 + 1, next.time_num);
        // Weather type 2 switches on the rain effect and type 3 the snow effect.
        Assert.Equal(cur.weather_type == 2, lighting.ef_rain.activeSelf);
        Assert.Equal(cur.weather_type == 3, lighting.ef_snow.activeSelf);
        // 1.1 s lets the blend settle before the colours are compared.
        EngineLoop.run_seconds(1.1f);
        Assert.True(near(cur.fog_color, RenderSettings.fogColor));
        Assert.True(near(cur.ground_color, lighting.ref_ground_mat.color));

        World.run_until(() => CDataManager.Instance.user.stage_progress.wave == 2, 60);
        EngineLoop.run_seconds(1.1f);
        // At wave 2 the fog is a fifth of the way from the current row to the next: a fog end of
        // 100 with 50 next gives 100 - 50 * 0.2 = 90.
        Assert.Equal(cur.fog_end - (cur.fog_end - next.fog_end) * 0.2f, RenderSettings.fogEndDistance, 3);
        Assert.True(near(cur.prop_color - (cur.prop_color - next.prop_color) * 0.2f, lighting.ref_prop_mat.color));
    }

    /// <summary>
    /// Colours count as equal when the summed absolute difference of their four channels is below
    /// 1e-4.
    /// </summary>
    static bool near(Color a, Color b) => System.Math.Abs(a.r - b.r) + System.Math.Abs(a.g - b.g) + System.Math.Abs(a.b - b.b) + System.Math.Abs(a.a - b.a) < 1e-4f;
    // ---- tutorials
    static CTutorialPointer pointer_on(string path) =>
        GameObject.Find("UI_2D(Clone)").transform.Find("Anchor_center/" + path).GetComponentsInChildren<CTutorialPointer>().SingleOrDefault(p => p.is_visible());

    [Fact]
    public void A_tutorial_shown_before_its_button_wakes_hides_its_pointer_once_completed_and_a_pointer_returned_at_once_pops_back_under_the_ui()
    {
        World.boot();
        // Every tutorial shown here is already completed, so showing it on an inactive button must
        // leave its pointer hidden.
        foreach (TutorialState.TYPE type in new[] { TutorialState.TYPE.skill_info, TutorialState.TYPE.team, TutorialState.TYPE.upgrade })
            CDataManager.Instance.user.tutorial_state.complete(type);
        GameObject button = new GameObject("button");
        button.SetActive(false);
        button.AddComponent<CTutorialSkillInfo>().show();
        button.AddComponent<CTutorialTeam>().show();
        button.AddComponent<CTutorialUpgrade>().show();
        Assert.False(button.GetComponent<CTutorialUpgrade>().is_visible());

        // A pointer taken out of the hierarchy on its return comes back under the UI when popped.
        CMultipleUIObjectManager pool = CMultipleUIObjectManager.Instance;
        // A pointer returned to the pool at once and popped again must come back under the same
        // parent as the UI's own tutorial pointer.
        pool.restore_to_pool_immediately(UI_STATE.TUTORIAL_POINTER, pool.pop(UI_STATE.TUTORIAL_POINTER));
        Assert.Same(CUIManager.Instance.get_object(UI_STATE.TUTORIAL_POINTER).transform.parent, pool.pop(UI_STATE.TUTORIAL_POINTER).transform.parent);
    }

    [Fact]
    public void Skill_info_points_at_the_hero_list_and_skill_button_once_hired_with_10_points_and_saves_its_completion()
    {
        World.boot();
        EngineLoop.run_frames(1);
        // The skill-info pointer needs the hire tutorial completed and 10 skill points, and it
        // appears one frame after both are set.
        Assert.Null(pointer_on("menu_button/button_hero"));   // not before the hire tutorial
        CDataManager.Instance.user.tutorial_state.complete(TutorialState.TYPE.hire);
        CDataManager.Instance.user.account.skill_point = 10;
        EngineLoop.run_frames(1);
        Assert.NotNull(pointer_on("menu_button/button_hero"));

        // Opening the hero list moves the pointer from the menu button to hero 1's skill button,
        // and the click on that button completes the tutorial.
        World.click("menu_button/button_hero");
        Assert.Null(pointer_on("menu_button/button_hero"));
        Assert.NotNull(pointer_on("main_list/hero/Scroll view/UIGrid/slot02(Clone)/b_skill"));
        World.click("main_list/hero/Scroll view/UIGrid/slot02(Clone)/b_skill");
        Assert.True(CDataManager.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.skill_info));

        string guest = CMirotraApiManager.Instance.load_guest_id();
        // The completion reaches the copy of the user saved under the guest id, and the game data
        // string names it.
        World.run_until(() => PlayerPrefsPro.GetClass<GameServer.Models.userdata.User>(guest).tutorial_state.is_completed(TutorialState.TYPE.skill_info));
        Assert.Contains("skill_info", CDataManager.Instance.user.make_gamedata());
        World.click("popup_skilltree/b_exit");
        EngineLoop.run_frames(2);
        // After the skill tree closes, the pointer does not come back on the menu button.
        Assert.Null(pointer_on("menu_button/button_hero"));
    }

    [Fact]
    public void The_common_pointer_shows_on_the_expedition_button_from_stage_50_and_completes_once_on_its_click()
    {
        World.boot();
        EngineLoop.run_frames(1);
        Assert.Null(pointer_on("main_button/left/b_visit"));
        // A REACH_STAGE progress of 50 is enough for the pointer to show on the expedition button.
        CDataManager.Instance.user.account.achievement_manager.find(RefAchievement.Type.REACH_STAGE).progress = 50;
        EngineLoop.run_frames(1);
        Assert.NotNull(pointer_on("main_button/left/b_visit"));

        World.click("main_button/left/b_visit");
        // The tournament tutorial appears in the completed list exactly once after the click.
        Assert.Equal(new[] { TutorialState.TYPE.tournament }, CDataManager.Instance.user.tutorial_state.completed_list.Where(t => t == TutorialState.TYPE.tournament));
        Assert.Null(pointer_on("main_button/left/b_visit"));
    }

    [Fact]
    public void The_completed_list_comes_back_from_the_saved_game_data_and_a_longer_local_list_wins()
    {
        var user = new GameServer.Models.userdata.User();
        user.tutorial_state.complete(TutorialState.TYPE.att);
        user.tutorial_state.complete(TutorialState.TYPE.skill_info);
        // make_gamedata and restore_gamedata carry the completed list over in its original order.
        var server = new GameServer.Models.userdata.User { game_data = user.make_gamedata() };
        server.restore_gamedata();
        Assert.Equal(new[] { TutorialState.TYPE.att, TutorialState.TYPE.skill_info }, server.tutorial_state.completed_list);

        var local = new GameServer.Models.userdata.User();
        // The local list with three entries is longer than the server's two, so update takes it
        // and tournament counts as completed.
        local.tutorial_state = new TutorialState(new[] { "att", "skill_info", "tournament" });
        server.update(local);
        Assert.True(server.tutorial_state.is_completed(TutorialState.TYPE.tournament));
        // Names must match exactly: "Att" in another case is rejected with an Exception.
        Assert.Throws<Exception>(() => new TutorialState(new[] { "Att" }));
    }
}
