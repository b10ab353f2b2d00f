/*
 * Drives the booted game by clicking UI object paths and advancing engine time, then checks the
 * account values, inventories and labels that the server's answers leave behind. Purchases and
 * rewards arrive asynchronously, so checks wait on World.run_until for a visible effect, while
 * fixed waits give popups and scrolling time to settle. The helpers read the user and UI through
 * the CDataManager and CUIManager singletons, so each check reflects the latest login or reply
 * stored there. Some tests restart the game to see what the next login returns.
 */
using System;
using System.Linq;
using GameServer.Models.userdata;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The shop, in-app packs, laboratory, mail, daily gifts, offline gold, the supply drone
// and ads, each through the start's typed commands or the methods its buttons call.
public class ShopTests
{
    static void click(string path) => World.click(path);
    static void wait(float seconds) => EngineLoop.run_seconds(seconds);
    static GameObject ui(UI_STATE state) => CUIManager.Instance.get_object(state);
    /// <summary>
    /// Transform.Find returns null for a missing path, so a renamed element makes this lookup throw
    /// rather than compare.
    /// </summary>
    static string text(UI_STATE state, string path) => ui(state).transform.Find(path).GetComponent<UILabel>().text;
    /// <summary>
    /// Evaluated on every access, so it follows whichever user object the latest login stored in
    /// CDataManager.
    /// </summary>
    static UserAccount account => CDataManager.Instance.user.account;

    /// <summary>
    /// Boots a new game, presses a main-menu button, then lets one second of engine time pass so
    /// the opened screen has built its slots before they are clicked.
    /// </summary>
    static void open(string menu_button)
    {
        World.boot();
        click(menu_button);
        wait(1);
    }

    // ---- shop products

    [Fact]
    public void A_random_box_shows_price_and_cash_then_spends_the_cash_and_shows_its_prize_and_a_buff_pack_grants_its_buff_whose_time_runs_on_the_server()
    {
        open("button_shop");
        click("slot01(Clone)/button#2");
        // The jewel label shows the 300 cash the fresh account holds and b_money/no shows the box
        // price of 30, so buying leaves 300 − 30 = 270.
        Assert.Equal("300", text(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_BUY, "jewel"));
        Assert.Equal("30", text(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_BUY, "b_money/no"));
        click("popup_twobutton_buy/b_money");
        // The purchase is a server round trip, so the wait is on the reward popup appearing rather
        // than on a fixed time.
        World.run_until(() => ui(UI_STATE.POPUP_REWARD).activeSelf);

        Assert.Equal(270, account.cash);
        // The prize is read as the last inventory item, which relies on the reply appending the
        // new item at the end.
        Item prize = CDataManager.Instance.user.items.elements.Last();
        Assert.Equal(Localization.Get(RefItemList.get_item(prize.ref_item_idx).description_name), text(UI_STATE.POPUP_REWARD, "txt"));

        click("popup_reward/b_exit");
        click("slot01(Clone)/button#3");
        click("popup_twobutton_buy/b_money");
        // The buff pack also costs 30, taking cash from 270 to 240, and buff skill 31001 must then
        // be in the buff inventory.
        World.run_until(() => account.cash == 240);
        Assert.NotNull(CDataManager.Instance.user.buffskill_inven.skills.Find(s => s.ref_skill_idx == 31001));

        // After sixty seconds of engine time, the remaining time reported by the next login must
        // be between 1 and 1740.
        wait(60);
        World.restart();      // the next start's login answers the buff with the minute gone
        World.run_to_battle();
        Assert.InRange(CDataManager.Instance.user.buffskill_inven.skills.Find(s => s.ref_skill_idx == 31001).apply_remain_time, 1, 1740);
    }

    [Fact]
    public void Skill_point_packs_spend_the_cash_and_without_the_cash_the_lack_of_cash_box_opens_and_its_shop_button_scrolls_to_the_first_in_app_pack()
    {
        open("button_shop");
        // Each skill point pack costs 100, so after the i-th purchase cash is 300 − 100·i: 200,
        // 100, then 0. The three packs together bring skill points to 150.
        for (int i = 1; i <= 3; i++)
        {
            click("slot01(Clone)/button#1");
            click("popup_twobutton_buy/b_money");
            World.run_until(() => account.cash == 300 - 100 * i);
        }
        Assert.Equal(150, account.skill_point);

        // A fourth purchase with 0 cash is refused with the lack_cash box, and neither cash nor
        // skill points change.
        click("slot01(Clone)/button#1");
        click("popup_twobutton_buy/b_money");
        World.run_until(() => ui(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON).activeSelf);
        Assert.Equal(Localization.Get("popup_twobutton/title@lack_cash"), text(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON, "title"));
        Assert.Equal(0, account.cash);
        Assert.Equal(150, account.skill_point);

        // Its shop button scrolls the shop to the first in-app pack.
        Assert.DoesNotContain("Exception", World.logged(() => { click("popup_twobutton/b_ok"); wait(2); }));
        // Checked only after the ok click's log held no exception and two seconds let the scroll
        // settle.
        assert_scrolled_to_first_pack();
    }

    /// <summary>
    /// The pack must not sit at its parent's origin, and its position in the panel plus the panel's
    /// own offset must be under one unit. For example, a pack 400 down with the panel moved by −400
    /// sums to 0, which means the view has scrolled onto it.
    /// </summary>
    static void assert_scrolled_to_first_pack()
    {
        Transform panel = GameObject.Find("shop").transform.Find("Scroll view");
        Transform first_pack = panel.GetComponentInChildren<CStoreInappSlot>().transform;
        Assert.True(first_pack.localPosition.magnitude > 0 && (panel.localPosition + panel.InverseTransformPoint(first_pack.position)).magnitude < 1);
    }

    [Fact]
    public void The_lack_of_cash_scroll_opens_a_shop_not_yet_built_at_its_first_in_app_pack()
    {
        // The shop was never opened here, so scroll_to_inapp runs before its slots exist, and the
        // two seconds let it build and scroll.
        World.boot();
        CMainList.show();   // as the box's ok does when the list is hidden
        CUIManager.Instance.get_component<CMainList>().shop.scroll_to_inapp();
        wait(2);
        assert_scrolled_to_first_pack();
    }

    // ---- in-app packs

    [Fact]
    public void An_unpaid_pack_grants_nothing_and_a_pack_marked_paid_grants_its_rewards_and_leaves_the_shop_once_bought()
    {
        open("button_shop");
        // The slot with inapp idx 2 shows the store's price string on its button_b/money label.
        Assert.Equal("$4.99", ui(UI_STATE.MAIN_LIST).GetComponentsInChildren<CStoreInappSlot>().Single(s => s.ref_data.idx == 2).transform.Find("button_b/money").GetComponent<UILabel>().text);
        // Without mark_paid the purchase never completes, so cash stays 300 and ad skips stay 0.
        click("slot01(Clone)/button_b#2");
        wait(1);
        Assert.Equal(300, account.cash);
        Assert.Equal(0, account.ad_skip_count);

        // Once the store answers paid, the pack adds 300 cash, 5 ad skips and one item. It also
        // records a purchase count of 1 and removes slot 2 from the shop.
        CInappStore.mark_paid("starter_package");
        int items = CDataManager.Instance.user.items.elements.Count;
        click("slot01(Clone)/button_b#2");
        World.run_until(() => account.cash == 600);
        Assert.Equal(5, account.ad_skip_count);
        Assert.Equal(items + 1, CDataManager.Instance.user.items.elements.Count);
        Assert.Equal(1, account.limited_inapps.Find(x => x.ref_inapp_id == 2).purchase_count);
        Assert.DoesNotContain(CUIManager.Instance.get_component<CMainList>().shop.GetComponentsInChildren<CStoreInappSlot>(), s => s.ref_data.idx == 2);

        // Bought once, it is not sold again even when the store answers paid.
        CInappStore.mark_paid("starter_package");
        // The buy goes straight to the in-app service, not through a shop slot, so the check
        // covers the purchase handler itself.
        CUnityServiceManager.Instance.inapp.BuyProductID("starter_package");
        wait(1);
        Assert.Equal(600, account.cash);
    }

    [Fact]
    public void A_made_up_receipt_in_the_pending_purchases_grants_nothing_at_the_next_login()
    {
        World.boot();
        long cash = account.cash;
        // The receipt names a product and transaction no store issued. It is written to
        // PlayerPrefs under CUnityInapp's pending key as a JSON array of one PendingPurchase.
        string receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"standin.cash_100.9\",\"Payload\":\"cash_100\"}";
        PlayerPrefs.SetString(CUnityInapp.key_pending_purchase, JsonFx.Json.JsonWriter.Serialize(new[] { new CUnityInapp.PendingPurchase { product_id = "cash_100", transaction_id = "standin.cash_100.9", receipt = receipt } }));
        // The restart processes the pending list until it is stored as [], with up to 30 seconds
        // allowed.
        World.restart();
        World.run_until(() => PlayerPrefs.GetString(CUnityInapp.key_pending_purchase) == "[]", 30);
        // The server's own record is compared, so a credit on the client copy alone would not
        // count as granted.
        Assert.Equal(cash, World.server_user().account.cash);
    }

    // ---- shop events

    [Fact]
    public void Free_gold_pays_for_an_ad_then_waits_its_cooldown_and_the_like_reward_goes_to_the_mailbox_once()
    {
        open("button_shop");
        double gold = CDataManager.Instance.user.gold;
        // An ad click pays gold at once, sets remain_freegold_time to 900 and swaps in the gray ad
        // button.
        click("slot02(Clone)/button_ad");
        Assert.True(CDataManager.Instance.user.gold > gold);
        Assert.Equal(900, CGameManager.Instance.remain_freegold_time);
        Assert.NotNull(GameObject.Find("button_ad_gray"));

        // The like reward is one-time: the like count becomes 1, the mailbox count reads 2 and the
        // like button is gone.
        click("button_like");
        World.run_until(() => account.facebook_like_count == 1);
        Assert.Equal(2, account.mailbox_count);
        Assert.Null(GameObject.Find("button_like"));

        click("b_dressshop");
        Assert.True(ui(UI_STATE.POPUP_DRESS_SHOP).activeSelf);
    }

    // ---- laboratory

    [Fact]
    public void A_lab_skill_bought_for_cash_raises_its_level_and_the_lab_data_and_the_time_machine_pays_and_resets()
    {
        open("button_lab");
        // The first lab skill costs 100 cash, taking cash from 300 to 200, and raises lab skill
        // 2002 to level 1.
        click("slot01(Clone)/buy#1");
        World.run_until(() => account.cash == 200);
        Assert.Equal(1, CDataManager.Instance.user.lab_skill_inventory.find(2002).level);
        wait(0.5f);
        // Half a second later, auto_attack must equal 1 / (3·(1 + npc_auto_speed)) to four places.
        // For example, an npc_auto_speed of 0.5 gives 1 / 4.5 ≈ 0.2222.
        var data = CCoreManager.Instance.get_public_data();
        Assert.Equal(1f / (3f * (1f + data.active_skill.npc_auto_speed)), data.lab_skill.auto_attack, 4);

        // At stage 151 the time machine must pay a positive amount, and the popup shows it as x
        // followed by calculate_reward_skillpoint.
        CDataManager.Instance.user.stage_progress.stage = 151;
        click("slot01(Clone)/use");
        int reward = account.calculate_reward_skillpoint();
        Assert.True(reward > 0);
        Assert.Equal("x" + reward, text(UI_STATE.POPUP_TIMEMACHINE, "txt_reward"));
        click("popup_time/b_ok");
        // Accepting pays exactly that amount. The run then returns to stage 1 in IDLE, with up to
        // 60 seconds allowed.
        World.run_until(() => account.skill_point == reward);
        World.run_until(() => CGameManager.Instance.state == GameState.IDLE && CDataManager.Instance.user.stage_progress.stage == 1, 60);
    }

    // ---- mail

    [Fact]
    public void The_gift_button_counts_the_mails_and_taking_each_grants_it_and_shows_the_next()
    {
        open("button_shop");
        // The like reward puts two mails in the mailbox, and the extra second lets the gift
        // button's counter show 2.
        click("button_like");
        World.run_until(() => account.mailbox_count == 2);
        wait(1);
        Assert.Equal("2", GameObject.Find("b_gift").transform.Find("no/Label").GetComponent<UILabel>().text);

        // The first mail shows 10 diamonds, and taking it raises cash from 300 to 310 and shows
        // the 50-diamond mail. Taking that one brings cash to 360 and closes the popup.
        click("b_gift");
        World.run_until(() => ui(UI_STATE.POPUP_REWARD).activeSelf);
        Assert.Equal(Localization.Get("monetary_diamond") + " +10", text(UI_STATE.POPUP_REWARD, "txt"));
        click("popup_reward/button");
        World.run_until(() => account.cash == 310);
        Assert.Equal(Localization.Get("monetary_diamond") + " +50", text(UI_STATE.POPUP_REWARD, "txt"));
        click("popup_reward/button");
        World.run_until(() => account.cash == 360);
        Assert.False(ui(UI_STATE.POPUP_REWARD).activeSelf);
    }

    // ---- daily gift

    [Fact]
    public void The_first_login_of_a_day_shows_the_calendar_with_the_days_taken()
    {
        // A fresh boot is the day's first login, so the calendar opens on its own at attendance
        // day 1. Only day one's arrow is shown, and its label reads 10.
        World.boot();
        GameObject calendar = ui(UI_STATE.POPUP_DAILYGIFT);
        Assert.True(calendar.activeSelf);
        Assert.Equal(1, account.attendance_day);
        Assert.True(calendar.transform.Find("img1/arrow").gameObject.activeSelf);
        Assert.False(calendar.transform.Find("img2/arrow").gameObject.activeSelf);
        Assert.Equal("10", calendar.transform.Find("img1/no").GetComponent<UILabel>().text);
    }

    // ---- daily time events

    [Fact]
    public void A_daily_time_event_gives_its_buff_inside_its_hours_once_a_day()
    {
        World.boot();
        // Each event is tried at half past the hour before it starts and half past the hour after,
        // by pointing the server's clock at that local time in UTC. For example, the 12:00–14:00
        // event is tried at 11:30 (outside) and 13:30 (inside).
        foreach (var (type, skill, from) in new[] { (DailyTimeEventType.Daily_1200_1400, 31002, 12), (DailyTimeEventType.Daily_2000_2200, 31001, 20) })
        foreach (int hour in new[] { from - 1, from + 1 })
        {
            DateTime at = new DateTime(2026, 1, 1, hour, 30, 0, DateTimeKind.Local).ToUniversalTime();
            GameServerStandIn.GameServerHost.clock = () => at;      // the server's hour
            // Only the first of two claims inside the hours may grant the buff. The inventory is
            // cleared before each claim so a buff left by the first claim cannot satisfy the
            // second check.
            bool open = hour == from + 1;
            for (int i = 0; i < 2; i++)
            {
                CDataManager.Instance.user.buffskill_inven.skills.Clear();
                int answers = 0;
                CMirotraApiSender.reward_daily_time_event((int)type, _ => answers++);
                // The wait is on the answer count, so a refused claim must still answer once.
                World.run_until(() => answers == 1);
                Assert.Equal(open && i == 0, CDataManager.Instance.user.buffskill_inven.skills.Exists(s => s.ref_skill_idx == skill));
            }
        }
    }

    // ---- offline gold

    [Fact]
    public void Gold_earned_away_is_collected_at_ten_times_after_an_ad_and_running_timers_advance()
    {
        CGameManager game = World.boot();
        var buff = new BuffSkill { ref_skill_idx = 31001, buff_type = "x", apply_remain_time = 1000 };
        CDataManager.Instance.user.buffskill_inven.skills.Add(buff);
        // Ticks divided by 10^7 are whole seconds, so off_time is set 900 seconds back, and
        // resuming makes the off-time manager count that absence.
        CDataManager.Instance.game_data.off_time = DateTime.Now.Ticks / 10000000 - 900;
        game.local_offtime_manager.SendMessage("OnApplicationPause", false);

        // The expected offline gold is five times the first wave's gold at the current stage, and
        // the 900 seconds take the buff from 1000 down to about 100.
        double earned = RefMonsterWave.get_drop_gold_by_stageprogress(CDataManager.Instance.user.stage_progress.stage, 1) * 5.0;
        Assert.Equal(earned, game.local_offtime_manager.gold, 3);
        Assert.InRange(buff.apply_remain_time, 99, 100);

        wait(1);
        click("b_getcoin");
        double gold = CDataManager.Instance.user.gold;
        click("popup_money/b_ad");
        // The ad collects at least ten times the stored gold and less than eleven times. The
        // stored gold then returns to 0 and the money popup closes.
        Assert.InRange(CDataManager.Instance.user.gold - gold, earned * 10, earned * 11 - 1);
        Assert.Equal(0, game.local_offtime_manager.gold);
        Assert.False(ui(UI_STATE.POPUP_MONEY).activeSelf);
    }

    // ---- supply drone

    [Fact]
    public void The_drone_comes_after_five_minutes_and_again_after_a_refusal_and_its_box_taken_for_an_ad_grants_the_reward()
    {
        World.boot();
        CDroneManager.Instance.initialize();
        // The first drone must appear within 310 seconds, just past five minutes, and three more
        // seconds pass before its box is pressed.
        World.run_until(() => GameObject.Find("Drone(Clone)") != null, 310);
        wait(3);
        click("Drone(Clone)/box");
        World.run_until(() => ui(UI_STATE.POPUP_DRONE_BOX).activeSelf);
        // Cancelling the box popup sends the drone away within three seconds, and another must
        // arrive within the next 310 seconds.
        click("popup_ad/b_cancel");
        wait(3);
        Assert.Null(GameObject.Find("Drone(Clone)"));

        World.run_until(() => GameObject.Find("Drone(Clone)") != null, 310);
        wait(3);
        click("Drone(Clone)/box");
        // The wait ends once the account holds an offer index or the popup is open. An offer of
        // adv_type 1 is granted without the ad button, and any other type needs the popup's ad
        // button pressed.
        World.run_until(() => account.dronebox.ref_adv_idx != 0 || ui(UI_STATE.POPUP_DRONE_BOX).activeSelf);
        int offer = account.dronebox.ref_adv_idx;
        RefAdvertising reward = CTableManager.Instance.advertising[offer];
        long cash = account.cash;
        if (reward.adv_type != 1)
        {
            Assert.True(ui(UI_STATE.POPUP_DRONE_BOX).activeSelf);
            click("popup_ad/b_ad");
        }
        World.run_until(() => !ui(UI_STATE.POPUP_DRONE_BOX).activeSelf);
        wait(3);
        // A cash reward must raise cash by exactly reward_cash, and otherwise a reward_skill above
        // 30000 must appear as a buff.
        if (reward.reward_cash > 0) Assert.Equal(cash + reward.reward_cash, account.cash);
        else if (reward.reward_skill > 30000) Assert.True(CDataManager.Instance.user.buffskill_inven.skills.Exists(s => s.ref_skill_idx == reward.reward_skill));
    }

    // ---- video ads

    [Fact]
    public void Only_a_finished_view_pays_the_reward_that_asked_for_it()
    {
        open("button_shop");
        click("slot02(Clone)/button_ad");
        // Gold is read after the click, so only the results delivered below can change it.
        double gold = CDataManager.Instance.user.gold;
        // Skipped and Failed results must leave gold unchanged, and only Finished pays.
        CVideoAdManager.Instance.on_ad_result(ShowResult.Skipped);
        CVideoAdManager.Instance.on_ad_result(ShowResult.Failed);
        Assert.Equal(gold, CDataManager.Instance.user.gold);
        CVideoAdManager.Instance.on_ad_result(ShowResult.Finished);
        Assert.True(CDataManager.Instance.user.gold > gold);
    }

    // ---- extra-life and exit popups (no game code opens them; their own show() is called)

    static bool on(UI_STATE state, string path) => ui(state).transform.Find(path).gameObject.activeSelf;

    [Fact]
    public void The_gift_popup_offers_the_double_life_gauge_on_every_tenth_stage()
    {
        World.boot();
        // Stage 10 is a multiple of ten, so the gauge shows x2 with its txt label. At stage 7 it
        // shows x1 with txt (1) instead.
        CDataManager.Instance.user.stage_progress.stage = 10;
        CPopupGift.show();
        Assert.True(on(UI_STATE.POPUP_GIFT, "b_bonus_life/gage/x2") && on(UI_STATE.POPUP_GIFT, "b_bonus_life/gage/txt"));
        Assert.False(on(UI_STATE.POPUP_GIFT, "b_bonus_life/gage/x1"));

        // Hidden first so the next show starts from a closed popup.
        CUIManager.Instance.hide(UI_STATE.POPUP_GIFT);
        CDataManager.Instance.user.stage_progress.stage = 7;
        CPopupGift.show();
        Assert.True(on(UI_STATE.POPUP_GIFT, "b_bonus_life/gage/x1") && on(UI_STATE.POPUP_GIFT, "b_bonus_life/gage/txt (1)"));
        Assert.False(on(UI_STATE.POPUP_GIFT, "b_bonus_life/gage/x2"));
    }

    [Fact]
    public void The_exit_popup_offers_a_bomb_only_to_a_player_who_owns_one_and_has_none_in_use()
    {
        World.boot();
        // A fresh account owns no bomb, so only b_nobomb is shown.
        CPopupExit.show();
        Assert.True(on(UI_STATE.POPUP_EXIT, "b_nobomb"));
        Assert.False(on(UI_STATE.POPUP_EXIT, "b_bomb"));

        CUIManager.Instance.hide(UI_STATE.POPUP_EXIT);
        // With two bombs owned and none in use, the bomb group shows its use button and neither
        // no-bomb child is shown.
        account.item_bomb_count = 2;
        CPopupExit.show();
        Assert.True(on(UI_STATE.POPUP_EXIT, "b_bomb") && on(UI_STATE.POPUP_EXIT, "b_bomb/b_bomb_use"));
        Assert.False(on(UI_STATE.POPUP_EXIT, "b_nobomb") || on(UI_STATE.POPUP_EXIT, "b_bomb/b_nobomb"));

        // With a bomb already in use, its group offers the plain quit instead.
        CUIManager.Instance.hide(UI_STATE.POPUP_EXIT);
        CDataManager.Instance.game_data.use_bomb = 1;
        CPopupExit.show();
        Assert.True(on(UI_STATE.POPUP_EXIT, "b_bomb/b_nobomb"));
        Assert.False(on(UI_STATE.POPUP_EXIT, "b_bomb/b_bomb_use"));
    }
}
