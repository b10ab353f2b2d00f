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
}
