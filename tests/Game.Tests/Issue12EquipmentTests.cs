using System.Linq;
using GameServer.Models.userdata;
using UnityEngine;
using Xunit;

// Issue 12, equipment: drops and boxes, the list, equip and take off, enhance, disassemble, repair,
// storage and repairers, the equip tutorial; each through the game's own buttons as the start joins them.
public class Issue12EquipmentTests
{
    const int SMG = 10201001, RIFLE = 10100001;

    static User user => CDataManager.Instance.user;
    static void click(string path) => Program.run("click " + path);
    static T ui<T>() where T : Component => CUIManager.Instance.get_component<T>();
    static Transform find(UI_STATE state, string path) => CUIManager.Instance.get_object(state).transform.Find(path);

    // The first box of the first wave, tapped on the field.
    static Item open_first_box()
    {
        World.run_until(() => Object.FindObjectOfType<CDropItem>() != null, 30);
        click("DropItem(Clone)");
        World.run_until(() => user.items.elements.Count == 1);
        return user.items.elements[0];
    }

    // An item given through the API test page's dev path.
    static Item dev_item(int ref_item_idx)
    {
        Item item = null;
        CMirotraApiSender.DEV_ADD_ITEM(ref_item_idx, 1, items => item = items[0]);
        World.run_until(() => item != null);
        return item;
    }

    static void dev_cash(int cash)
    {
        long now = -1;
        CMirotraApiSender.DEV_ADD_CASH(cash, c => now = c);
        World.run_until(() => now >= 0);
    }

    static void dev_skill_point(int points)
    {
        int now = -1;
        CMirotraApiSender.DEV_ADD_SKILLPOINT(points, p => now = p);
        World.run_until(() => now >= 0);
    }

    static void wait(float seconds) => EngineLoop.run_seconds(seconds);
    static TeamSlot hero_slot => TeamPresetInventory.get_team_preset(user.get_active_preset_number()).slots[0];
    static CCharacter hero => CGameManager.Instance.hero_manager.get_hero_info(hero_slot.ref_char_idx).character;
    static CItemSlot[] item_slots => CUIManager.Instance.get_object(UI_STATE.MAIN_LIST).GetComponentsInChildren<CItemSlot>();

    // ---- 1. drops and boxes
    [Fact]
    public void Tapping_a_wave_drop_opens_its_box_into_the_inventory_with_the_pop_up_and_new_badges()
    {
        World.boot();
        Item item = open_first_box();
        wait(0.2f);

        Assert.Equal(Item.ITEM_STATE.BROKEN, item.state);
        Assert.Contains(item.item_idx, CDataManager.Instance.game_data.caching_new_item);
        Assert.True(find(UI_STATE.MENU_BUTTON, "button_item/new").GetComponent<UISprite>().enabled);
        CMainItemUp up = CUIManager.Instance.get_object(UI_STATE.MAIN).GetComponentsInChildren<CMainItemUp>().Single();
        Assert.Equal(RefItemList.get_item(item.ref_item_idx).icon_name, up.icon.spriteName);
    }

    // ---- 2. the equipment list
    [Fact]
    public void The_item_button_lists_the_owned_item_in_its_tab_with_level_state_and_storage_count()
    {
        World.boot();
        Item item = open_first_box();
        click("button_item");
        wait(0.5f);

        Assert.Equal("[ffc500]1[-]/" + user.account.item_inven, find(UI_STATE.MAIN_LIST, "item/equipment/no").GetComponent<UILabel>().text);
        CItemSlot slot = item_slots.Single();
        Assert.Equal(item, slot.item);
        Assert.True(slot.transform.Find("icon_repair").GetComponent<UISprite>().enabled); // broken
        Assert.True(slot.transform.Find("new").GetComponent<UISprite>().enabled);
        click("main_list/item/tab2");
        wait(0.5f);
        Assert.Empty(item_slots);
    }

    // ---- 3. equip and take off
    [Fact]
    public void Equipping_on_a_hero_of_the_team_changes_its_weapon_at_once_and_taking_off_gives_back_the_basic_one()
    {
        World.boot();
        Item smg = dev_item(SMG);
        click("button_team");
        click("slot01(Clone)/b_item1");
        wait(0.5f);
        click("popup_equip/equipment/Scroll view/UIGrid/slot01(Clone)/b_equip");
        World.run_until(() => hero_slot.equip_items[0].item_idx == smg.item_idx);
        wait(0.5f);
        Assert.Equal(SMG, hero.weapon.ref_item.idx);

        click("popup_equip/equipment/Scroll view/UIGrid/slot01(Clone)/b_remove");
        World.run_until(() => hero_slot.equip_items[0].item_idx != smg.item_idx);
        wait(0.5f);
        Assert.Equal(RIFLE, hero.weapon.ref_item.idx);
    }
}
