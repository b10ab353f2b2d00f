using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void Booting_from_the_start_scene_logs_in_and_reaches_the_first_wave_of_stage_1()
    {
        CGameManager game = World.boot();

        Assert.False(string.IsNullOrEmpty(CDataManager.Instance.user.account.token));
        Assert.True(game.spawn_manager.get_monster_count() > 0);
        Transform stage = CUIManager.Instance.get_object(UI_STATE.MAIN).transform.Find("day/no");
        Assert.Equal("1", stage.GetComponent<UILabel>().text);
    }
}
