using GameServer.Models.userdata;
using Xunit;

public class ApiTests
{
    [Fact]
    public void A_new_guest_logs_in_and_a_second_request_with_its_token_changes_the_account()
    {
        World.fresh();
        User user = World.login();

        Assert.False(string.IsNullOrEmpty(user.account.token));
        Assert.Equal(1, user.stage_progress.stage);
        CTableManager.Instance.initialize();
        CDataManager.Instance.initialize();
        CDataManager.Instance.update_from_server(user);
        UserAccount account = CDataManager.Instance.user.account;
        int craftsmen = account.craftsman_inven;
        long cash = account.cash;

        bool answered = false;
        CMirotraApiSender.add_craftsman(ack => answered = true);
        World.run_until(() => answered);

        Assert.Equal(craftsmen + 1, account.craftsman_inven);
        Assert.True(account.cash < cash);
    }

    [Fact]
    public void A_request_the_account_cannot_afford_reaches_the_game_managers_error_handler_as_NotEnoughCash()
    {
        World.boot();
        UserAccount account = CDataManager.Instance.user.account;
        int answers = 0;
        while (account.cash >= 100)
        {
            CMirotraApiSender.add_craftsman(ack => answers++);
            int before = answers;
            World.run_until(() => answers > before);
        }
        int craftsmen = account.craftsman_inven;
        CMirotraApiSender.add_craftsman(ack => answers++);
        UnityEngine.EngineLoop.run_seconds(1);

        Assert.Equal(craftsmen, account.craftsman_inven);
        UnityEngine.GameObject box = CUIManager.Instance.get_object(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON);
        Assert.True(box.activeSelf);
        Assert.Equal(Localization.Get("popup_twobutton/title@lack_cash"), box.transform.Find("title").GetComponent<UILabel>().text);
    }
}
