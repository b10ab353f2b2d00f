/*
 * Resets the engine, loads the design tables through CTableManager and spot-checks rows: an item's
 * type and damage, the hero count, waves by group, a laboratory entry and gacha rows; then loads
 * both localization sheets and checks an English lookup.
 */
using GameServer.Models.userdata;
using UnityEngine;
using Xunit;

public class TableTests
{
    [Fact]
    public void The_design_tables_and_localization_load_as_the_game_reads_them()
    {
        EngineLoop.reset();
        CTableManager.Instance.initialize();

        RefItemList grenade_launcher = RefItemList.get_item(10700001);
        Assert.Equal(107, grenade_launcher.type);
        Assert.True(grenade_launcher.damage > 0);
        Assert.Equal(9, CTableManager.Instance.hero.Count);

        var account = new UserAccount();
        Assert.Equal(1, RefMonsterWave.get_wave_info(account, WAVE_GROUP.Basic, 1).wave_group);
        Assert.Equal(2, RefMonsterWave.get_wave_info(account, WAVE_GROUP.Add, 5).wave_group);
        Assert.NotNull(RefLaboratory.find(RefLaboratory.COLD_SLEEP));
        Assert.Contains(CTableManager.Instance.gacha_group.Values, g => g.gacha_id == 2 && g.gacha_group_id == 3 && g.chance == 30);
        Assert.Contains(CTableManager.Instance.gacha_group_chance.Values, c => c.gacha_group_id == 2 && c.item_id == 10102001);

        Localization.LoadCSV(Resources.Load<TextAsset>("tables/Localization_data"), false);
        Localization.LoadCSV(Resources.Load<TextAsset>("tables/Localization_system"), true);
        // The language is chosen only after both sheets are loaded, and the lookup below expects
        // the English text.
        Localization.language = "English";
        Assert.Equal("OK", Localization.Get("button_ok"));
    }
}
