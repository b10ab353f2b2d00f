using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Boot, login, local save, ban, network error and the developer test pages, as the start
// joins them.
public class BootLoginTests
{
    /// <summary>
    /// Looks the panel up on the CUIManager singleton, so it can only be used once that manager
    /// exists; the ban test checks for the manager before calling it.
    /// </summary>
    static GameObject ui(UI_STATE panel) => CUIManager.Instance.get_object(panel);


    // The loading bar, the tables, the localization, the UI, then the login scene.
    [Fact]
    public void Boot_moves_the_loading_bar_while_it_loads_the_tables_and_the_ui_then_opens_the_login_page()
    {
        // Builds the start by hand instead of calling World.boot, so the loading bar can be
        // sampled from the first frame of the first scene.
        World.fresh();
        Scenes.register();
        EngineLoop.load_first_scene("start");
        // Holds each gauge value seen, skipping a frame whose value equals the last one kept, so
        // the list is the sequence of changes.
        var bar = new List<float>();
        // A value of -1 means the login page has not appeared yet. On the first frame it does
        // appear, this takes the highest bar value seen so far and is never updated again.
        float bar_at_login = -1f;
        CGameManager game = null;
        World.run_until(() =>
        {
            // The null-conditional chain yields no sample on frames where the loading manager or
            // its slider does not exist.
            UISlider gauge = Object.FindObjectOfType<CLoadingManager>()?.GetComponentInChildren<UISlider>();
            if (gauge != null && (bar.Count == 0 || bar[^1] != gauge.value)) bar.Add(gauge.value);
            if (bar_at_login < 0f && Object.FindObjectOfType<CLoginPage>() != null) bar_at_login = bar.Max();
            // The loop ends on the first frame where a game manager exists and has reached IDLE.
            return (game = Object.FindObjectOfType<CGameManager>()) != null && game.state == GameState.IDLE;
        }, 30);

        // A localized value that differs from its own key shows the localization was loaded.
        Assert.NotEqual("button_ok", Localization.Get("button_ok"));
        Assert.NotEmpty(CTableManager.Instance.hero);
        Assert.NotNull(ui(UI_STATE.MAIN));
        // The login page must open while the bar is still between 0.15 and 0.2, which is before
        // the 0.4, 0.6 and 0.8 steps checked below.
        Assert.InRange(bar_at_login, 0.15f, 0.2f);
        // The kept values must already be in ascending order, so the bar never moves backwards
        // during the load.
        Assert.Equal(bar.OrderBy(v => v), bar);
        // These are exact float matches, so the loader must set the gauge to exactly 0.4f, 0.6f
        // and 0.8f at some point.
        Assert.Contains(0.4f, bar);
        Assert.Contains(0.6f, bar);
        Assert.Contains(0.8f, bar);
        Assert.InRange(bar.Max(), 0.95f, 1f);
    }

    // A new guest: the server's user, its store sign-in and saved client data, the map, the
    // opening once, and the battle at stage 1.
    [Fact]
    public void A_new_guest_logs_in_saves_its_client_data_watches_the_opening_and_starts_stage_1()
    {
        CGameManager game = World.boot();

        ServerUser su = World.server_user();
        Assert.Equal(su.account.user_idx, CDataManager.Instance.user.account.user_idx);
        // The store key is "google:" followed by the signed-in player id; a player id of P gives
        // "google:P".
        Assert.Equal("google:" + GooglePlayManager.Instance.player.playerId, su.store_key);
        Assert.Contains("\"gold\"", su.user.game_data);
        // On a first run the opening is played through, so the battle starts only after 19 seconds
        // of game time. The second-run test checks the opposite bound.
        Assert.True(Time.time > 19f);
        Assert.False(CDataManager.Instance.game_data.can_see_intro);
        // The main panel's day label reads "1", showing the battle is at stage 1.
        Assert.Equal("1", ui(UI_STATE.MAIN).transform.Find("day/no").GetComponent<UILabel>().text);
        Assert.True(game.spawn_manager.get_monster_count() > 0);
    }

    // A second run with the same data folder: the same account, its local gold and tutorial,
    // and no opening again.
    [Fact]
    public void A_second_run_logs_in_to_the_same_account_with_the_locally_saved_gold_and_tutorial()
    {
        World.boot();
        long user_idx = CDataManager.Instance.user.account.user_idx;
        // These changes are saved before the restart so that the second run can only get them back
        // from the local save.
        CDataManager.Instance.user.add_gold(500);
        CDataManager.Instance.user.tutorial_state.completed_list.Add(TutorialState.TYPE.upgrade);
        CDataManager.Instance.save();
        double gold = CDataManager.Instance.user.gold;
        // ToList copies the completed list, so the comparison below is against the values as they
        // were before the restart.
        var tutorial = CDataManager.Instance.user.tutorial_state.completed_list.ToList();

        World.restart();
        World.run_to_battle();

        Assert.Equal(user_idx, CDataManager.Instance.user.account.user_idx);
        Assert.Equal(gold, CDataManager.Instance.user.gold);
        Assert.Equal(tutorial, CDataManager.Instance.user.tutorial_state.completed_list);
        // Reaching battle before 19 seconds shows the opening was skipped on this run.
        Assert.True(Time.time < 19f);
    }

    /// <summary>
    /// A guest id the server has no account for must be replaced by a new guest account.
    /// </summary>
    [Fact]
    public void A_stored_guest_id_the_server_does_not_know_is_dropped_and_a_new_guest_is_made()
    {
        World.fresh();
        // Written after World.fresh and before the start runs, so the start reads this id as the
        // stored guest.
        PlayerPrefs.SetString("guest_id", "unknown");
        Scenes.register();
        World.restart();
        World.run_to_battle();

        // The stored id has been overwritten, and the client's user index matches the server
        // record of the new guest.
        Assert.NotEqual("unknown", CMirotraApiManager.Instance.load_guest_id());
        Assert.Equal(World.server_user().account.user_idx, CDataManager.Instance.user.account.user_idx);
    }

    // A banned account loads nothing and its message box's button quits.
    [Fact]
    public void A_banned_user_loads_no_data_and_sees_the_ban_time_in_a_box_whose_button_quits()
    {
        World.boot();
        // Setting the ban on the server record after the first boot means the next start's login
        // sees an account banned for 3600 seconds.
        World.server_user().account.ban_remain_time = 3600;
        World.restart();
        // Waits for the UI manager to exist before calling ui, then for the one-button box to be
        // shown.
        World.run_until(() => Object.FindObjectOfType<CUIManager>() != null && ui(UI_STATE.POPUP_MESSAGEBOX_ONEBUTTON).activeInHierarchy);
        // One more second of game time lets the start finish whatever follows the box before the
        // asserts run.
        EngineLoop.run_seconds(1);

        // A user index of 0 means no account data was loaded into the client.
        Assert.Equal(0, CDataManager.Instance.user.account.user_idx);
        // No hero spawn point in the scene means the battle was never built.
        Assert.Null(Object.FindObjectOfType<CSpawnPointHero>());
        string text = ui(UI_STATE.POPUP_MESSAGEBOX_ONEBUTTON).transform.Find("normal/txt").GetComponent<UILabel>().text;
        Assert.Contains(CMirotraUtility.convert_to_time_v4(3600), text);
        // World.logged captures the log output of the click, and the quit shows up there as a
        // logged "Application.Quit".
        Assert.Contains("Application.Quit", World.logged(() => World.click("popup_onebutton/b_ok")));
    }

    // A player's request that cannot reach the server shows the network error box; a start
    // that cannot reach it plays from the local data.
    [Fact]
    public void A_request_that_cannot_reach_the_server_shows_the_network_error_box()
    {
        World.boot();
        // After stopping the server, the request below can get no reply at all.
        World.game_server.stop();
        bool answered = false;
        CMirotraApiSender.add_craftsman(ack => answered = true);
        World.run_until(() => ui(UI_STATE.POPUP_MESSAGEBOX_ONEBUTTON).activeInHierarchy);

        // The callback never ran; the error box is the only result.
        Assert.False(answered);
        Assert.Equal(Localization.Get("popup_onebutton/title@network_error"),
            ui(UI_STATE.POPUP_MESSAGEBOX_ONEBUTTON).transform.Find("title").GetComponent<UILabel>().text);
    }

    /// <summary>
    /// A request sent with the urgent flag shows the network loading panel and hides it again after
    /// the answer.
    /// </summary>
    [Fact]
    public void A_players_urgent_request_hides_the_loading_it_showed_once_answered()
    {
        World.boot();
        int mails = -1;
        CMirotraApiManager.Instance.send(CRequestMaker.get_mailbox_count(ack => mails = ack.mail_count), true);
        // Checked before any frame runs, so send must show the loading panel at the moment it is
        // called.
        Assert.True(ui(UI_STATE.NET_LOADING).activeSelf);
        // mails starts at -1 so that any answered count, 0 included, ends the wait.
        World.run_until(() => mails >= 0 && !ui(UI_STATE.NET_LOADING).activeSelf);
    }

    [Fact]
    public void A_start_that_cannot_reach_the_server_plays_from_the_local_data()
    {
        World.boot();
        long user_idx = CDataManager.Instance.user.account.user_idx;
        // Saves locally before the server is stopped, so the restart can only find the account in
        // the local data.
        CDataManager.Instance.save();
        World.game_server.stop();

        World.restart();
        World.run_to_battle();

        Assert.Equal(user_idx, CDataManager.Instance.user.account.user_idx);
    }

    // The developer test pages, each loaded by its scene name as the start does.
    static T open_page<T>(string scene) where T : Component
    {
        // Each page starts from a fresh world and loads its scene directly by name instead of
        // going through the start scene.
        World.fresh();
        Scenes.register();
        EngineLoop.load_first_scene(scene);
        // Two frames let the scene's objects start before the page component is looked up; the
        // lookup returns null if none exists.
        EngineLoop.run_frames(2);
        return Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Reads the text of a uGUI InputField at a path under the page, for example "input_console".
    /// </summary>
    static string field(Component page, string path) => page.transform.Find(path).GetComponent<UnityEngine.UI.InputField>().text;

    [Fact]
    public void The_ui_test_login_page_logs_in_a_guest_and_shows_its_name_on_the_option_page()
    {
        open_page<CUITest_Login>("CUITest_Login");
        // Clicking b_start logs in as a guest and leads to the option page, which is awaited next.
        World.click("b_start");
        World.run_until(() => Object.FindObjectOfType<CUITest_Option>() != null);

        // The option page's title shows the nickname of the server's record for that guest.
        Assert.Equal(World.server_user().account.nickname, Object.FindObjectOfType<CUITest_Option>().transform.Find("title").GetComponent<UILabel>().text);
        // Cancel leaves the option page and must lead back to the login page.
        World.click("button_cancel");
        Assert.NotNull(Object.FindObjectOfType<CUITest_Login>());
    }

    // Types the page's number fields and clicks the button as the start does, and returns what the
    // answer wrote into the field.
    static string press(CApiTestManager page, string button, string into = "input_console", params string[] fields)
    {
        // fields holds name/value pairs, for example ("input_dev_cash_quantity", "100"). The bound
        // i + 1 < Length skips an unpaired last name.
        for (int i = 0; i + 1 < fields.Length; i += 2)
        {
            Program.run("type " + fields[i] + " " + fields[i + 1]);
            // Confirms each typed value actually landed in its field before the button is clicked.
            Assert.Equal(fields[i + 1], field(page, fields[i]));
        }
        // Clearing the answer field first means any non-empty text seen afterwards is the new
        // answer and not an old one.
        page.transform.Find(into).GetComponent<UnityEngine.UI.InputField>().text = "";
        World.click(button);
        World.run_until(() => field(page, into) != "", 2);
        return field(page, into);
    }

    // The page's scene holds a game manager (with its hero manager) and the game's UI: the senders'
    // save, new-item and hire-cost calls reach them, and the page keeps its own login/error callbacks.
    [Fact]
    public void The_api_test_page_sends_each_request_and_prints_its_answer_and_the_cached_data()
    {
        CApiTestManager page = open_page<CApiTestManager>("lab_apiserver");
        // The guest login has to come first, because every later request on the page runs for that
        // account.
        Assert.Contains("Login completed.", press(page, "button_guest"));
        string answer;
        answer = press(page, "button_dev_add_cash", "input_console", "input_dev_cash_quantity", "100");
        Assert.Contains($"current cash {World.server_user().account.cash}", answer);
        // Adding 30 skill points reports 30 in total, so this fresh guest holds no skill points
        // beforehand.
        Assert.Contains("current skillpoint 30", press(page, "button_dev_add_skillpoint", "input_console", "input_dev_skillpoint_quantity", "30"));
        Assert.Contains("current craftsman 2", press(page, "button_dev_add_craftsman"));
        answer = press(page, "button_dev_add_item_inventory");
        Assert.Contains($"current item inventory {World.server_user().account.item_inven}", answer);
        // The first item given to this account gets index 1001.
        Assert.Contains("idx 1001,  ref item 10201001,  quantity 1", press(page, "button_dev_add_item", "input_console", "input_dev_item_idx", "10201001", "input_dev_item_quantity", "1"));
        Assert.Contains("drop count : 5", press(page, "button_dropitem"));
        Assert.Contains("idx 5, gacha id 2, wave 5, monster BOSS", press(page, "button_view_dropbox", "input_userinfo"));
        // Opening box 1 produces item 1002, the next index after the dev item 1001.
        Assert.Contains("idx 1002,", press(page, "button_openbox", "input_console", "input_openbox", "1"));
        // With five drops and one box already opened, opening the rest produces four items, 1003
        // through 1006.
        Assert.Contains("idx 1006,", press(page, "button_openbox_all"));
        Assert.Contains("idx 1006, refitem", press(page, "button_view_items", "input_userinfo"));
        Assert.Equal("item 1001, level 1\n\r", press(page, "button_enhanceitem", "input_console", "input_enhanceitem", "1001"));
        // An unknown item 999 is answered with the error text "1, no item 999, itemenhance", which
        // must match exactly.
        Assert.Equal("1, no item 999, itemenhance", press(page, "button_enhanceitem", "input_console", "input_enhanceitem", "999"));
        Assert.Contains("[repair] idx 1002, remain sec", press(page, "button_repairitem", "input_console", "input_repairitem", "1002"));
        // The answer may start either with 1003's repair or with the NoMoreCraftsman error. Either
        // way, the next line requires the server to hold a repair end time for item 1003.
        Assert.Matches(@"^(\[repair\] idx 1003|11, NoMoreCraftsman, itemrepair)", press(page, "button_repairitem_all"));
        Assert.Contains(1003L, World.server_user().repair_end.Keys);
        answer = press(page, "button_disassembleitem", "input_console", "input_disassembleitem", "1004");
        Assert.Contains($"skill point : {World.server_user().account.skill_point}", answer);
        Program.run("type input_registerhero 2");
        World.click("button_registerhero");
        // Hero registration writes no answer into a field, so the wait is on the server's hero
        // count reaching 2.
        World.run_until(() => World.server_user().user.heroes.get_count() == 2);
        Assert.Contains("refchar 2,", press(page, "button_view_heroes", "input_userinfo"));
        Assert.Contains("skillopen", press(page, "button_openskill", "input_console", "input_openskill_char", "1", "input_openskill_skill", "1"));
        Assert.Contains("ref hero 1,  skill 10201,  level 2", press(page, "button_upgradeskill", "input_console", "input_upgradeskill_char", "1", "input_upgradeskill_skill", "10201"));
        Assert.Contains("refchar 1, refskill 10201, level 2", press(page, "button_view_skills", "input_userinfo"));
        Assert.Contains("idx 2, reason ATTENDANCE", press(page, "button_view_mailbox", "input_userinfo"));
        // After the attendance mail with index 2 is taken, the mailbox reports 0 remaining.
        Assert.Contains("remain count : 0", press(page, "button_takemail", "input_console", "input_takemail", "2"));
        Assert.Contains("*** Buff Skill ***", press(page, "button_view_buffskill", "input_userinfo"));
        answer = press(page, "button_view_account", "input_userinfo");
        Assert.Contains($"skill point {World.server_user().account.skill_point}, cash {World.server_user().account.cash}", answer);
    }

    [Fact]
    public void The_test_ranking_page_saves_a_score_and_shows_it_in_the_world_ranking()
    {
        CApiTestManager page = open_page<CApiTestManager>("lab_apiserver");
        World.click("button_guest");
        // Waits on the login text directly instead of using press, because no field is cleared
        // first.
        World.run_until(() => field(page, "input_console").Contains("Login completed."));
        World.click("button_ranking");
        CTestRankingPage ranking = Object.FindObjectOfType<CTestRankingPage>();
        Program.run("type panel_ranking/input_save_score 7");
        World.click("button_save_score");
        // Saving a score writes no answer to wait on, so one second is given for the request to
        // complete.
        EngineLoop.run_seconds(1);
        World.click("button_single_world");
        // The world ranking is awaited until "My Info" appears, and the saved score of 7 should be
        // in that section.
        World.run_until(() => field(ranking, "input_userinfo").Contains("My Info"));

        Assert.Contains("score 7", field(ranking, "input_userinfo"));
    }

    [Fact]
    public void The_test_ranking_page_joins_the_tournament_saves_its_score_and_shows_it_around_the_user()
    {
        CApiTestManager page = open_page<CApiTestManager>("lab_apiserver");
        press(page, "button_guest");
        World.click("button_ranking");
        CTestRankingPage ranking = Object.FindObjectOfType<CTestRankingPage>();
        // Clears the ranking page's info field, clicks, and returns the first non-empty text; this
        // mirrors press for the ranking page.
        string click(string button)
        {
            ranking.transform.Find("input_userinfo").GetComponent<UnityEngine.UI.InputField>().text = "";
            World.click(button);
            World.run_until(() => field(ranking, "input_userinfo") != "", 2);
            return field(ranking, "input_userinfo");
        }

        // Before joining, the expedition state shows index 0 and grade 0.
        Assert.Contains("idx 0,  grade 0", click("button_expedition_state"));
        Assert.Contains("*** Start expedition!! ***", click("button_join_expedition"));
        Assert.Contains("*** Current touurnament ***\ntournament id 1", click("button_expedition_state"));
        Program.run("type panel_ranking/input_save_expedition_score 12");
        World.click("button_save_expedition_score");
        EngineLoop.run_seconds(1);
        // The guest's own line shows rank 1 with the saved score of 12. The same request also
        // fills the ranking list checked next.
        Assert.Contains("nick guest2, rank 1, score 12", click("button_expedition"));
        Assert.Contains("[1]  flag 10, nick guest2, stage 12", field(ranking, "input_ranking_list"));
        Assert.StartsWith("reward idx ", click("button_reward_expedition_ranking"));
    }
}
