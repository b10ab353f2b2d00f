/*
 * Raises game events, clicks UI paths and sends requests straight through CMirotraApiSender, then
 * checks popup labels, sprites and active flags together with the server's user record. Server
 * answers need engine time to arrive. Tests wait with World.run_until for a visible effect, or,
 * where a request must be refused, run a fixed span and assert its callback never fired. The tests
 * that name friends clear the setting and log out of Facebook in a finally block, so the next test
 * starts with neither.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Achievements, rankings, the expedition tournament, survival tickets, Facebook friends
// and leaderboards, from the booted game.
public class SocialTests
{
    static GameObject ui(UI_STATE state) => CUIManager.Instance.get_object(state);
    static string text(GameObject top, string path) => top.transform.Find(path).GetComponent<UILabel>().text;
    static CGameEventNotifier events => CGameEventNotifier.Instance;

    /// <summary>
    /// Null until the achievement popup has built that group's slot, which is why callers poll it
    /// inside run_until.
    /// </summary>
    static CAchievementSlotUI achievement_slot(int group) =>
        ui(UI_STATE.POPUP_ACHIEVEMENT).GetComponentsInChildren<CAchievementSlotUI>().FirstOrDefault(s => s.achievement_group_id == group);

    // ---- achievements

    [Fact]
    public void Boss_kills_are_saved_read_back_into_the_popup_and_a_reached_tier_pays_and_moves_the_stars()
    {
        World.boot();
        // Ten boss kills, then two seconds for the progress to be saved. The local progress is
        // zeroed afterwards, so the popup's 10/10 can only come from the saved value read back.
        for (int i = 0; i < 10; i++) events.on_boss_killed();
        EngineLoop.run_seconds(2);
        CDataManager.Instance.user.account.achievement_manager.find(RefAchievement.Type.KILL_BOSSES).progress = 0;

        World.click("left/b_ach");
        World.run_until(() => achievement_slot(3) != null && text(achievement_slot(3).gameObject, "level/no") == "10/10");
        GameObject slot = achievement_slot(3).gameObject;
        Assert.True(slot.transform.Find("button").gameObject.activeSelf);

        long cash = CDataManager.Instance.user.account.cash;
        // The grid's first slot is clicked as group 3's slot. Claiming tier one pays 10 cash,
        // shows the next goal 10/50 with +20, fills the first star only and updates the popup's
        // cash label.
        World.click("popup_achievement/list/Scroll view/UIGrid/slot01(Clone)/button");
        World.run_until(() => CDataManager.Instance.user.account.cash == cash + 10);
        Assert.Equal("10/50", text(slot, "level/no"));
        Assert.Equal("+20", text(slot, "button_off/no"));
        Assert.True(slot.transform.Find("star/star1/star").gameObject.activeSelf);
        Assert.False(slot.transform.Find("star/star2/star").gameObject.activeSelf);
        Assert.Equal((cash + 10).ToString(), text(ui(UI_STATE.POPUP_ACHIEVEMENT), "jewel"));
    }

    [Fact]
    public void A_tier_not_reached_pays_nothing_and_the_last_tier_leaves_next_reward_tier_on_the_last()
    {
        World.boot();
        var manager = CDataManager.Instance.user.account.achievement_manager;
        GameServer.Models.Account.Achievement boss = manager.find(RefAchievement.Type.KILL_BOSSES);
        GameServer.Models.Account.AchievementRewardAck ack = null;
        long cash = CDataManager.Instance.user.account.cash;
        // With no progress the claim is refused: after two seconds the callback has not run and
        // cash is unchanged.
        CMirotraApiSender.take_achievement_reward(boss, a => ack = a);
        EngineLoop.run_seconds(2);
        Assert.Null(ack);
        Assert.Equal(cash, CDataManager.Instance.user.account.cash);

        // Progress is set to the last tier's condition and saved, so every tier can be claimed in
        // order. Claim t reports reward_tier t and next tier min(t + 1, last). For example, with 5
        // tiers the next tiers are 2, 3, 4, 5, 5, and the achievement is then finished.
        int tiers = RefAchievement.calculate_total_count_in_group(boss.group_id);
        boss.progress = RefAchievement.find(boss.group_id, tiers).condition;
        CMirotraApiSender.save_achievements(boss, s => { });
        for (int t = 1; t <= tiers; t++)
        {
            ack = null;
            CMirotraApiSender.take_achievement_reward(manager.find(RefAchievement.Type.KILL_BOSSES), a => ack = a);
            World.run_until(() => ack != null);
            Assert.Equal(t, ack.achievement.reward_tier);
            Assert.Equal(System.Math.Min(t + 1, tiers), ack.achievement.next_reward_tier);
        }
        Assert.True(manager.find(RefAchievement.Type.KILL_BOSSES).is_finished());
    }

    [Fact]
    public void An_achievement_row_reads_the_info_it_is_given_and_offers_a_reached_last_tier_not_yet_claimed()
    {
        World.boot();
        RefAchievement[] tiers = CTableManager.Instance.achievement.Values.Take(5).ToArray();   // five rows, as the row's five tiers
        // Tier level 5, with ref_value at the fifth row's condition, leaves the row on its last
        // tier reached but not claimed.
        var info = new AchievementInfo { tier_level = 5, ref_value = tiers[4].condition };
        // The row prefab is loaded from Resources with the slot added by hand. initialize hands it
        // the group, tiers and info before refresh reads them.
        GameObject row = (GameObject)Object.Instantiate(Resources.Load("achievement_row"));
        CAchievementSlot slot = row.AddComponent<CAchievementSlot>();
        slot.initialize(3, tiers, info);
        slot.refresh();
        // refresh must show the last tier's name and an active, enabled claim button.
        Assert.Equal(tiers[4].name, text(row, "line"));
        Assert.True(row.transform.Find("button").gameObject.activeSelf && row.transform.Find("button").GetComponent<UIButton>().isEnabled);
    }

    // ---- rankings

    [Fact]
    public void A_stage_clear_saves_the_classic_score_and_the_rank_tabs_show_the_player_with_flag_and_grade()
    {
        World.boot();
        // Reaching stage 8 saves a classic score, and two seconds let that save land before the
        // rank popup asks for its lists.
        events.on_reach_stage(8);
        EngineLoop.run_seconds(2);

        World.click("left/b_rank");
        GameObject rank = ui(UI_STATE.POPUP_RANK);
        // The day column reads 7 for stage 8, one less than the stage reached. Row 1 is the
        // player, with a flag sprite and grade icon_grade_0.
        World.run_until(() => rank.transform.Find("rank1").gameObject.activeSelf && text(rank, "rank1/rank_day/no") == "7");
        Assert.Equal(CDataManager.Instance.user.account.nickname, text(rank, "rank1/name"));
        // rank11 also reads 7, while rank12 is empty and shows -.
        Assert.Equal("7", text(rank, "rank11/rank_day/no"));
        Assert.Equal("-", text(rank, "rank12/name"));
        Assert.False(string.IsNullOrEmpty(rank.transform.Find("rank1/flag").GetComponent<UISprite>().spriteName));
        Assert.Equal("icon_grade_0", rank.transform.Find("rank1/grade").GetComponent<UISprite>().spriteName);

        // Tab 4 shows a list whose first day reads 0 and takes the b_brown_over sprite. Tab 3
        // shows the fame column.
        World.click("popup_rank/tab4");
        World.run_until(() => text(rank, "rank1/rank_day/no") == "0");
        Assert.Equal("b_brown_over", rank.transform.Find("tab4").GetComponent<UISprite>().spriteName);
        World.click("popup_rank/tab3");
        World.run_until(() => rank.transform.Find("rank1/fame").gameObject.activeSelf);
    }

    // ---- expedition tournament

    static bool relogged_in() => CGameManager.Instance != null && CGameManager.Instance.state == GameState.IDLE;

    [Fact]
    public void Joining_the_tournament_mails_the_join_reward_it_shows_then_its_ranking_and_prizes_and_a_start_a_day_later_gets_the_reward_as_mail()
    {
        World.boot();
        CDataManager.Instance.user.stage_progress.stage = 51;      // the stage the expedition opens at
        events.on_reach_stage(51);
        EngineLoop.run_seconds(2);
        World.click("left/b_visit");
        GameObject expedition = ui(UI_STATE.POPUP_EXPEDITION);
        Assert.True(expedition.activeSelf);
        World.click("popup_expedition/b_expedition");
        GameObject start = ui(UI_STATE.POPUP_EXPEDITION_START);
        // The start popup ends its reward line with x and the current stage's gacha count, and its
        // second line with + and the skill points from calculate_reward_skillpoint.
        RefExpeditionRewardJoin join = RefExpeditionRewardJoin.find(CDataManager.Instance.user.stage_progress.stage);
        Assert.EndsWith("x" + join.gacha_count, text(start, "txt_reward"));
        int points = CDataManager.Instance.user.account.calculate_reward_skillpoint();
        Assert.EndsWith("+" + points, text(start, "txt2"));
        Assert.True(points > 0);

        // The wait ends once expedition_now is 1 and the game is back in IDLE, with up to 30
        // seconds allowed. The server user's mails must then hold a skill point mail of exactly
        // those points.
        World.click("popup_expedition_start/b_ok");
        World.run_until(() => CDataManager.Instance.user.account.expedition_now == 1 && relogged_in(), 30);
        GameServerStandIn.ServerUser me = World.server_user();
        Assert.Contains(me.mails, m => m.reward_type == GameServer.Models.Account.MailBoxDefine.REWARD_TYPE.SKILL_POINT && m.quantity == points);

        World.click("left/b_visit");
        GameObject rank = ui(UI_STATE.POPUP_EXPEDITION_RANK);
        // The ranking shows rank1 and rank6 but neither rank2 nor the wait panel. The time label
        // contains 23, and the prize list's first slot ends in +300.
        World.run_until(() => rank.transform.Find("rank1").gameObject.activeSelf && rank.transform.Find("rank6").gameObject.activeSelf);
        Assert.False(rank.transform.Find("wait").gameObject.activeSelf);
        Assert.False(rank.transform.Find("rank2").gameObject.activeSelf);
        Assert.Contains("23", text(rank, "time"));
        World.click("popup_expedition_rank/b_reward_list");
        Assert.EndsWith("+300", text(ui(UI_STATE.POPUP_EXPEDITION_PRIZE), "equipment/slot01/txt"));

        World.restart(86400);      // the player comes back a day later, the round over
        // The wait is on the server user's tournament_rewarded flag. Once it is set,
        // expedition_now is 0, the server grade is 1 and a tournament ranking mail has been added.
        World.run_until(() => me.tournament_rewarded, 30);
        Assert.Equal(0, CDataManager.Instance.user.account.expedition_now);
        Assert.Equal(1, me.grade);
        Assert.Contains(me.mails, m => m.reason == GameServer.Models.Account.MailBoxDefine.REASON.TOURNAMENT_RANKING);
    }

    // ---- survival tickets

    [Fact]
    public void A_spent_survival_ticket_counts_down_and_comes_back_at_the_end_and_the_start_button_shows_the_arrow_and_the_presets()
    {
        World.boot();
        GameObject buttons = ui(UI_STATE.MAIN_BUTTON);
        Transform start = buttons.transform.Find("right/b_survival");
        // After the stage 51 event, the survival button's tutorial pointer must show its arrow.
        events.on_reach_stage(51);
        World.run_until(() => start.GetComponentInChildren<CTutorialPointer>() is CTutorialPointer p && p.transform.Find("arrow").gameObject.activeSelf);

        bool spent = false;
        // restart_countdown runs before end_survival is sent, both inside the start's answer, and
        // spent is set only when the end answers.
        CMirotraApiSender.start_survival(s => { CGameManager.Instance.survival_manager.restart_countdown(); CMirotraApiSender.end_survival(e => spent = true); });
        World.run_until(() => spent);
        // After the refresh event the label reads 2 of 3 in orange markup and the timer starts
        // with 29:5. The third ticket must return within 1800 seconds of engine time.
        events.on_refresh_survival_ticket();
        EngineLoop.run_seconds(3);
        Assert.Equal("[ffa800]2[-]/3", text(buttons, "right/b_survival/no"));
        Assert.StartsWith("29:5", text(buttons, "right/b_survival/time"));

        World.run_until(() => text(buttons, "right/b_survival/no") == "[ffa800]3[-]/3", 1800);
        Assert.Equal(3, CDataManager.Instance.user.survival_state.ticket);

        // The survival menu marks preset 1 with menu_back_green and hides the preset 2 button.
        CMain.show_survival_mode();
        GameObject menu = ui(UI_STATE.SURVIVAL_MENU_BUTTON);
        Assert.Equal("menu_back_green", menu.transform.Find("button_team1").GetComponent<UISprite>().spriteName);
        Assert.False(menu.transform.Find("button_team2").gameObject.activeSelf);
    }

    // ---- Facebook friends

    [Fact]
    public void The_friend_button_logs_in_first_and_then_lists_the_friends_scores_with_the_player_in_it()
    {
        World.boot();
        events.on_reach_stage(4);
        // The first press only logs into Facebook and leaves the friends popup closed, while the
        // second press opens it. With no friends named, the list holds only the player, whose day
        // reads Day 3 after the stage 4 event.
        World.click("right/b_friends");
        World.run_until(() => FacebookLoginManager.Instance.is_loggedin());
        Assert.False(ui(UI_STATE.POPUP_FACEBOOK).activeSelf);

        World.click("right/b_friends");
        GameObject popup = ui(UI_STATE.POPUP_FACEBOOK);
        World.run_until(() => popup.GetComponentsInChildren<CFacebookRankingSlotUI>().Length == 1);
        GameObject row = popup.GetComponentsInChildren<CFacebookRankingSlotUI>()[0].gameObject;
        Assert.Equal(CDataManager.Instance.user.account.nickname, text(row, "name"));
        Assert.Equal("Day 3", text(row, "day"));
    }

    // The local player's Facebook friends, as the start's setting names them ("id:name,...").
    static void friends(string setting) => System.Environment.SetEnvironmentVariable("LOCAL_PLAYER_FRIENDS", setting);

    // A friend who plays: named in the friends setting and signed in once through the game's own
    // Facebook login request, so the server holds a second user under that social id.
    static GameServerStandIn.ServerUser friend_who_plays(string id, string name)
    {
        friends(id + ":" + name);
        GameServer.Models.userdata.User friend = null;
        // The reply's guest id is what locates the friend's record on the server, and run_until
        // keeps engine time going until the reply arrives.
        CMirotraApiManager.Instance.send(CRequestMaker.login_with_facebook(id, u => friend = u));
        World.run_until(() => friend != null);
        return World.game_server.find_by_guest_id(friend.account.guest_id);
    }

    /// <summary>
    /// Presses the friends button, waits for the Facebook login, then presses again, because the
    /// first press may only log in.
    /// </summary>
    static GameObject open_friends_popup()
    {
        World.click("right/b_friends");
        World.run_until(() => FacebookLoginManager.Instance.is_loggedin());
        World.click("right/b_friends");
        return ui(UI_STATE.POPUP_FACEBOOK);
    }

    [Fact]
    public void A_friends_gift_button_sends_the_support_mail_and_then_shows_the_cooldown_until_it_ends()
    {
        World.boot();
        try
        {
            // With one friend who plays, the list has two rows. The row that is not the player
            // carries the friend's nickname and an active gift button.
            GameServerStandIn.ServerUser friend = friend_who_plays("friend-1", "Friend");
            GameObject popup = open_friends_popup();
            World.run_until(() => popup.GetComponentsInChildren<CFacebookRankingSlotUI>().Length == 2);
            GameObject row = popup.GetComponentsInChildren<CFacebookRankingSlotUI>().First(s => !s.is_me()).gameObject;
            Assert.Equal(friend.account.nickname, text(row, "name"));
            Assert.True(row.transform.Find("button").gameObject.activeSelf);

            int mails = friend.mails.Count;
            // The gift adds exactly one mail to the friend's server record. A frame later the
            // button hides and the off label reads 24h.
            World.click(row.name + "/button");
            World.run_until(() => friend.mails.Count == mails + 1);
            EngineLoop.run_frames(1);
            Assert.False(row.transform.Find("button").gameObject.activeSelf);
            Assert.Equal("24h", text(row, "button_off/Label"));

            // The row's private user field is read by reflection to reach the FriendScoreSlot
            // behind it.
            var data = (GameServer.Models.Account.FriendScoreSlot)typeof(CFacebookRankingSlotUI).GetField("user", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(row.GetComponent<CFacebookRankingSlotUI>());
            float remain = data.support_remain_time;
            GameServer.Models.Account.FriendSupportAck again = null;
            // A second support request inside the cooldown gets no answer in two seconds. The
            // remaining time has still fallen, and the friend still has only one new mail.
            CMirotraApiSender.support_to_friend("friend-1", a => again = a);
            EngineLoop.run_seconds(2);
            Assert.Null(again);
            Assert.True(data.support_remain_time < remain, "the cooldown counts down");
            Assert.Equal(mails + 1, friend.mails.Count);
        }
        finally { friends(null); Facebook.Unity.FB.LogOut(); }
    }

    [Fact]
    public void The_invite_tab_lists_the_invitable_friend_and_an_invited_friends_reward_is_taken_once()
    {
        World.boot();
        try
        {
            // A friend who does not play is left out of the ranking, so the player's row stays the
            // only one there, and the friend appears in the invite tab.
            friends("friend-2:Invitee");
            GameObject popup = open_friends_popup();
            World.run_until(() => popup.GetComponentsInChildren<CFacebookRankingSlotUI>().Length == 1);
            World.click("popup_facebook/ranking/menu/b_invite");
            World.run_until(() => popup.GetComponentsInChildren<CFacebookInviteSlotUI>().Length == 1);
            GameObject row = popup.GetComponentsInChildren<CFacebookInviteSlotUI>()[0].gameObject;
            Assert.Equal("Invitee", text(row, "name"));
            World.click(row.name + "/button");      // on the phone, the dialog's answer is reported to the server
            EngineLoop.run_seconds(1);
            GameServer.Models.Account.InviteListAck invited = null;
            // The server's invited list must then hold exactly that friend's id.
            CMirotraApiSender.get_invited_list(a => invited = a);
            World.run_until(() => invited != null);
            Assert.Equal(new[] { "friend-2" }, invited.list);

            string taken = null;
            // The invite reward answers with the id the first time only, and a second take gets no
            // answer within two seconds.
            CMirotraApiSender.take_invite_reward("friend-2", id => taken = id);
            World.run_until(() => taken == "friend-2");
            taken = null;
            CMirotraApiSender.take_invite_reward("friend-2", id => taken = id);
            EngineLoop.run_seconds(2);
            Assert.Null(taken);
        }
        finally { friends(null); Facebook.Unity.FB.LogOut(); }
    }

    [Fact]
    public void The_options_facebook_button_links_the_account_refuses_an_id_another_user_holds_and_then_logs_out()
    {
        World.boot();
        try
        {
            // Logging out first leaves the options button unlinked with its log mark hidden.
            // friend-3 then signs in as another user, so the server holds that id.
            Facebook.Unity.FB.LogOut();
            friend_who_plays("friend-3", "Other");
            CPopupOption.show();
            GameObject option = ui(UI_STATE.POPUP_OPTION);
            Assert.False(option.transform.Find("b_facebook/log").gameObject.activeSelf);
            GameServerStandIn.ServerUser me = World.server_user();

            // The press links the account: the server's social_id becomes the login manager's
            // access token, and the log mark shows.
            World.click("popup_option/b_facebook");
            World.run_until(() => me.account.social_id != null && option.transform.Find("b_facebook/log").gameObject.activeSelf);
            string my_id = FacebookLoginManager.Instance.get_access_token();
            Assert.Equal(my_id, me.account.social_id);

            // check_sns_account answers for the player's own id and stays silent for friend-3, the
            // id another user holds.
            GameServer.Models.Account.CheckSnsAck mine = null, other = null;
            CMirotraApiSender.check_sns_account(my_id, a => mine = a);
            CMirotraApiSender.check_sns_account("friend-3", a => other = a);
            EngineLoop.run_seconds(2);
            Assert.NotNull(mine);
            Assert.Null(other);

            // A second press logs out of Facebook and closes the options popup.
            World.click("popup_option/b_facebook");
            Assert.False(FacebookLoginManager.Instance.is_loggedin());
            Assert.False(option.activeSelf);
        }
        finally { friends(null); Facebook.Unity.FB.LogOut(); }
    }

    // ---- leaderboards

    [Fact]
    public void Opening_the_leaderboard_signed_out_signs_in_through_google_play_first()
    {
        World.boot();
        // The boot leaves the game signed in. After logout, show_leaderboard must sign in again
        // before the wait ends.
        Assert.True(CGameCenterPluginManager.Instance.is_signed_in());
        CGameCenterPluginManager.Instance.logout();
        Assert.False(CGameCenterPluginManager.Instance.is_signed_in());
        CGameCenterPluginManager.Instance.show_leaderboard();
        World.run_until(() => CGameCenterPluginManager.Instance.is_signed_in());
    }
}
