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

        Localization.LoadCSV(Resources.Load<TextAsset>("tables/Localization_data"), false);
        Localization.LoadCSV(Resources.Load<TextAsset>("tables/Localization_system"), true);
        Localization.language = "English";
        Assert.Equal("OK", Localization.Get("button_ok"));
    }
}
