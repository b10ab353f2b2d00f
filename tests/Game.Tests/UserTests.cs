using GameServer.Models.userdata;
using Xunit;

public class UserTests
{
    [Fact]
    public void A_server_user_replaces_the_client_user_with_sorted_presets_restored_game_data_and_matched_skills()
    {
        World.fresh();
        CTableManager.Instance.initialize();
        User server = World.login();
        var saved = new User { gold = 1234.5 };
        saved.tutorial_state.complete(TutorialState.TYPE.hire);
        server.game_data = saved.make_gamedata();
        TeamPreset preset = server.team_presets.elements[0];
        var second = new TeamSlot();
        second.initialize(2);
        second.update_slot_number(2);
        // Slot 2 goes in ahead of slot 1, so the [1, 2] check passes only if the copy sorts the
        // slots by number.
        preset.slots.Insert(0, second);
        Character hero = server.heroes.elements[0];
        var upgraded = new Skill { ref_char_idx = hero.ref_char_idx, ref_skill_idx = hero.active_skill.ref_skill_idx, level = 7 };
        server.skill_inven.skills.RemoveAll(s => s.ref_char_idx == upgraded.ref_char_idx && s.ref_skill_idx == upgraded.ref_skill_idx);
        server.skill_inven.skills.Add(upgraded);

        var client = new User();
        client.update_from_server(server);

        Assert.Same(server.heroes, client.heroes);
        Assert.Same(server.items, client.items);
        Assert.Equal(new[] { 1, 2 }, client.team_presets.elements[0].slots.ConvertAll(s => s.slot_num));
        Assert.Equal(1234.5, client.gold);
        Assert.True(client.tutorial_state.is_completed(TutorialState.TYPE.hire));
        Assert.Same(upgraded, client.heroes.elements[0].active_skill);

        server.account.ban_remain_time = 60;
        var banned = new User();
        banned.update_from_server(server);
        Assert.Same(server.account, banned.account);
        Assert.Null(banned.heroes);
        Assert.Equal(0, banned.gold);
    }
}
