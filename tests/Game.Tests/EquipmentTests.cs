/*
 * Plays equipment flows through the game's own UI by clicking object paths, then checks the
 * client's User in CDataManager and, where it matters, the server record or the saved preferences.
 * Items reach the account in one of two ways: tapping wave drop boxes on the field, or the dev API
 * calls, which skip the UI. The static properties re-read live state on each use: the user, the
 * first slot of the active preset, that slot's hero character, and the active item slots in the
 * main list. Many clicks are followed by a short wait so that the pop-up or list they open is
 * built before the next click looks for it.
 */
using System.Linq;
using GameServer.Models.userdata;
using UnityEngine;
using Xunit;

// Equipment: drops and boxes, the list, equip and take off, enhance, disassemble, repair,
// storage and repairers, the equip tutorial; each through the game's own buttons as the start joins them.
public class EquipmentTests
{
    /// <summary>
    /// SMG is the item given through the dev path. RIFLE is the weapon the first hero falls back to
    /// once an equipped item is taken off.
    /// </summary>
    const int SMG = 10201001, RIFLE = 10100001;

    static User user => CDataManager.Instance.user;
    static void click(string path) => World.click(path);
    static T ui<T>() where T : Component => CUIManager.Instance.get_component<T>();
    static Transform find(UI_STATE state, string path) => CUIManager.Instance.get_object(state).transform.Find(path);

    // The first box on the field (of the first wave, at the start), tapped.
    static Item open_first_box()
    {
        // The item count is taken before the tap, so the new item is expected at index count,
        // appended at the end of the list.
        int count = user.items.elements.Count;
        // Waits up to 30 for a wave's drop to appear on the field before tapping it by its clone
        // name.
        World.run_until(() => Object.FindObjectOfType<CDropItem>() != null, 30);
        click("DropItem(Clone)");
        World.run_until(() => user.items.elements.Count == count + 1);
        return user.items.elements[count];
    }

    // An item given through the API test page's dev path.
    static Item dev_item(int ref_item_idx)
    {
        Item item = null;
        // The callback keeps the first of the returned items; run_until then waits until that
        // callback has run.
        CMirotraApiSender.DEV_ADD_ITEM(ref_item_idx, 1, items => item = items[0]);
        World.run_until(() => item != null);
        return item;
    }

    static void dev_skill_point(int points)
    {
        // -1 marks "not answered yet"; any non-negative total from the callback ends the wait.
        int now = -1;
        CMirotraApiSender.DEV_ADD_SKILLPOINT(points, p => now = p);
        World.run_until(() => now >= 0);
    }

    static void wait(float seconds) => EngineLoop.run_seconds(seconds);
    /// <summary>
    /// Re-read on every use, so it follows the active preset number and that preset's first slot at
    /// the time of the call.
    /// </summary>
    static TeamSlot hero_slot => TeamPresetInventory.get_team_preset(user.get_active_preset_number()).slots[0];
    static CCharacter hero => CGameManager.Instance.hero_manager.get_hero_info(hero_slot.ref_char_idx).character;
    /// <summary>
    /// GetComponentsInChildren without its include-inactive flag leaves out slots whose objects are
    /// inactive.
    /// </summary>
    static CItemSlot[] item_slots => CUIManager.Instance.get_object(UI_STATE.MAIN_LIST).GetComponentsInChildren<CItemSlot>();

    // ---- drops and boxes
    [Fact]
    public void Tapping_a_wave_drop_opens_its_box_into_the_inventory_with_the_pop_up_and_new_badges()
    {
        World.boot();
        Item item = open_first_box();
        wait(0.2f);

        // Items out of boxes arrive broken, are cached as new, and light the item button's new
        // badge.
        Assert.Equal(Item.ITEM_STATE.BROKEN, item.state);
        Assert.Contains(item.item_idx, CDataManager.Instance.game_data.caching_new_item);
        Assert.True(find(UI_STATE.MENU_BUTTON, "button_item/new").GetComponent<UISprite>().enabled);
        // Single() requires exactly one item pop-up, showing the icon from the item table.
        CMainItemUp up = CUIManager.Instance.get_object(UI_STATE.MAIN).GetComponentsInChildren<CMainItemUp>().Single();
        Assert.Equal(RefItemList.get_item(item.ref_item_idx).icon_name, up.icon.spriteName);
    }

    [Fact]
    public void With_the_inventory_full_a_box_pays_its_monsters_gold_by_the_servers_user_not_the_games_gold_skill()
    {
        CGameManager game = World.boot();
        // Fills every inventory place with dev items so that the next box cannot add an item.
        for (int i = 0; i < user.account.item_inven; i++) dev_item(SMG);
        World.run_until(() => Object.FindObjectOfType<CDropItem>() != null, 30);      // wave 1's last zombie is down
        game.skill_manager.use_skill(10205);      // Mirana's gold skill, +50% on the game's side
        // Waits until the core's public data shows the skill's gold chance, so the bonus is really
        // active during the tap.
        World.run_until(() => CCoreManager.Instance.get_public_data().active_skill.gold_chance > 0);

        double gold = user.gold;
        click("DropItem(Clone)");
        // The gold gained is a tenth of a stage 1 monster type 101's health, with no +50%. If that
        // health were 200, gold would rise by 20 and not 30.
        Assert.Equal(CCoreSettings.get_monster_health(1, 1, CTableManager.Instance.monster_type[101].status) * 0.1, user.gold - gold, 6);
    }

    // ---- the equipment list
    [Fact]
    public void The_item_button_lists_the_owned_item_in_its_tab_with_level_state_and_storage_count()
    {
        World.boot();
        Item item = open_first_box();
        click("button_item");
        wait(0.5f);

        // The count is shown as the number of owned items in a colour tag over the inventory size,
        // for example "[ffc500]1[-]/" followed by item_inven.
        Assert.Equal("[ffc500]1[-]/" + user.account.item_inven, find(UI_STATE.MAIN_LIST, "item/equipment/no").GetComponent<UILabel>().text);
        CItemSlot slot = item_slots.Single();
        Assert.Equal(item, slot.item);
        Assert.True(slot.transform.Find("icon_repair").GetComponent<UISprite>().enabled); // broken
        Assert.True(slot.transform.Find("new").GetComponent<UISprite>().enabled);
        // The box item's equip group is not 2, so tab2 lists no active slots.
        click("main_list/item/tab2");
        wait(0.5f);
        Assert.Empty(item_slots);
    }

    // ---- equip and take off
    [Fact]
    public void Equipping_on_a_hero_of_the_team_changes_its_weapon_at_once_and_taking_off_gives_back_the_basic_one()
    {
        World.boot();
        Item smg = dev_item(SMG);
        click("button_team");
        // Opens the equip pop-up for the first hero's first item place; the pop-up's first slot is
        // the SMG.
        click("slot01(Clone)/b_item1");
        wait(0.5f);
        click("popup_equip/equipment/Scroll view/UIGrid/slot01(Clone)/b_equip");
        World.run_until(() => hero_slot.equip_items[0].item_idx == smg.item_idx);
        // Half a second lets the hero's weapon object be swapped before its item index is read.
        wait(0.5f);
        Assert.Equal(SMG, hero.weapon.ref_item.idx);

        click("popup_equip/equipment/Scroll view/UIGrid/slot01(Clone)/b_remove");
        World.run_until(() => hero_slot.equip_items[0].item_idx != smg.item_idx);
        wait(0.5f);
        Assert.Equal(RIFLE, hero.weapon.ref_item.idx);

        // A weapon the worn ammo does not fit takes the ammo off, in the saved data too.
        byte preset = user.get_active_preset_number();
        // The ammo is equipped first and the heavy machine gun second, so the gun is what pushes
        // the ammo off.
        foreach (Item item in new[] { dev_item(20101001), dev_item(10401001) })      // light ammo, then a heavy machine gun
        {
            bool done = false;
            // The equip group comes from the item table and is passed as both the old and the new
            // group.
            EQUIP_GROUP group = (EQUIP_GROUP)RefItemList.get_item(item.ref_item_idx).equip_group;
            CMirotraApiSender.equip_item(hero_slot, group, preset, hero_slot.ref_char_idx, group, item.ref_item_idx, item.item_idx, r => done = true);
            World.run_until(() => done);
        }
        // Reads the user back from the preferences under its guest id, so the check covers the
        // saved data and not only memory.
        User saved = PlayerPrefsPro.GetClass<User>(user.account.guest_id);
        // equip_items is indexed by group minus one, and an item index of 0 means the place is
        // empty.
        Assert.Equal(0, saved.team_presets.find(p => p.preset_number == preset).slots[0].equip_items[(int)EQUIP_GROUP.Ammo - 1].item_idx);

        // The weapon slot emptied and filled again holds one weapon object.
        hero.mount_info.unmount(EQUIP_GROUP.Weapon);
        hero.mount_info.mount(EQUIP_GROUP.Weapon, SMG);
        wait(0.5f);
        // After unmount then mount, exactly one CWeapon may remain under the weapon root.
        Assert.Single(hero.mount_info.root_weapon.GetComponentsInChildren<CWeapon>());
    }

    // The item's info pop-up from its slot in its tab of the equipment list.
    static void open_info(Item item = null)
    {
        // With no item given, this uses the account's first item.
        item ??= user.items.elements[0];
        // The item list is opened only when it is hidden, so an open list is not clicked again.
        if (!CUIManager.Instance.get_object(UI_STATE.MAIN_LIST).activeSelf) click("button_item");
        // Tabs are named by the item's equip group number, so an item of group 1 sits under
        // "tab1".
        click("main_list/item/tab" + RefItemList.get_item(item.ref_item_idx).equip_group);
        wait(0.5f);
        // The suffix is the item's 1-based position among the active slots of that tab.
        click("item(Clone)#" + (System.Array.FindIndex(item_slots, x => x.item == item) + 1));
    }

    static bool pointer_on(Transform button)
    {
        CTutorialPointer pointer = button.GetComponentInChildren<CTutorialPointer>();
        return pointer != null && pointer.is_visible();
    }

    // ---- enhance
    [Fact]
    public void Enhancing_raises_the_level_for_its_skill_point_cost_and_the_damage_follows()
    {
        World.boot();
        Item smg = dev_item(SMG);
        dev_skill_point(1000);
        // The cost is for raising level 0 to 1 and is derived from the item's normal payback.
        int cost = CCoreSettings.get_item_upgrade_cost(smg.normal_payback, 0);
        open_info();
        // Under "powered", b_repair is the enhance button; the two-button box confirms it.
        click("popup_equip_info/powered/b_repair");
        click("popup_twobutton/b_ok");
        World.run_until(() => smg.level == 1);

        Assert.Equal(1000 - cost, user.account.skill_point);
        // The expected damage is the SMG's table damage at level 1 in NORMAL state, formatted with
        // two decimals and shown in a green tag.
        string damage = CCoreSettings.damage_to_string_F2(CCoreSettings.get_item_damage(Item.ITEM_STATE.NORMAL, RefItemList.get_item(SMG).damage, 1));
        Assert.Contains("[54FF00]" + damage + "[-]", find(UI_STATE.POPUP_EQUIP_INFO, "info/info1").GetComponent<UILabel>().text);
    }

    // ---- disassemble
    [Fact]
    public void Disassembling_a_broken_box_item_turns_it_into_skill_points_and_completes_its_tutorial()
    {
        World.boot();
        Item item = open_first_box();
        // Completing the equip and repair tutorials first leaves disassemble as the one the
        // pointer shows on b_break.
        user.tutorial_state.complete(TutorialState.TYPE.equip);
        user.tutorial_state.complete(TutorialState.TYPE.repair);
        int points = user.account.skill_point;
        open_info();
        Assert.True(pointer_on(find(UI_STATE.POPUP_EQUIP_INFO, "repair/b_break")));

        click("popup_equip_info/repair/b_break");
        click("popup_twobutton/b_ok");
        World.run_until(() => user.items.get_count() == 0);

        // Disassembling pays back the item's broken_payback in skill points.
        Assert.Equal(points + item.broken_payback, user.account.skill_point);
        Assert.True(user.tutorial_state.is_completed(TutorialState.TYPE.disassemble));
    }

    [Fact]
    public void Disassemble_all_of_a_rarity_takes_every_broken_item_of_it_for_their_payback()
    {
        World.boot();
        Item first = open_first_box();
        World.run_until(() => Object.FindObjectOfType<CDropItem>() != null, 30);
        click("DropItem(Clone)");
        World.run_until(() => user.items.get_count() == 2);
        Item second = user.items.elements[1];
        // Both boxes' items must share a rarity, or disassemble-all would not take both.
        Assert.Equal(RefItemList.get_item(first.ref_item_idx).rarity, RefItemList.get_item(second.ref_item_idx).rarity);
        int points = user.account.skill_point;
        click("button_item");
        wait(0.5f);
        click("item(Clone)#1");
        click("popup_equip_info/repair/b_break");
        // In the three-button box, "b_no" is the choice that takes every broken item of the
        // rarity.
        click("popup_threebutton/b_no");
        World.run_until(() => user.items.get_count() == 0);

        Assert.Equal(points + first.broken_payback + second.broken_payback, user.account.skill_point);
        Assert.Empty(item_slots);
    }

    // ---- repair
    [Fact]
    public void A_broken_item_goes_to_a_repairer_with_its_countdown_on_the_slot_and_cash_finishes_it_at_once()
    {
        World.boot();
        Item item = open_first_box();
        long cash = user.account.cash;
        click("button_item");
        click("main_list/item/b_exit");
        click("button_item");      // reopened, the list points at the broken item's slot again
        // After the list is closed and reopened, the broken item's slot holds a tutorial marker.
        Assert.NotEmpty(item_slots.Single().GetComponentsInChildren<CTutorialCommon>());
        open_info();
        Assert.True(pointer_on(find(UI_STATE.POPUP_EQUIP_INFO, "repair/b_repair")));
        click("popup_equip_info/repair/b_repair");
        World.run_until(() => item.state == Item.ITEM_STATE.REPAIR);
        wait(0.5f);

        // One item under repair occupies one repairer.
        Assert.Equal(1, user.account.working_craftsmen);
        Assert.True(user.tutorial_state.is_completed(TutorialState.TYPE.repair));
        Assert.Equal(CCoreSettings.convert_remain_time(item.repair_remain_time), item_slots.Single().transform.Find("repair/time").GetComponent<UILabel>().text);
        // The cash cost is read from the remaining time before the finish button is clicked.
        int cost = CCoreSettings.get_repair_finish_cost(item.repair_remain_time);
        click("popup_equip_info/time/b_repair");
        click("popup_twobutton/b_ok");
        World.run_until(() => item.state == Item.ITEM_STATE.NORMAL);

        Assert.Equal(cash - cost, user.account.cash);
        Assert.Equal(0, user.account.working_craftsmen);
    }

    [Fact]
    public void A_repair_left_to_run_out_frees_its_repairer_once_and_the_server_then_lets_it_be_worn()
    {
        World.boot();
        Item item = open_first_box();
        open_info();
        click("popup_equip_info/repair/b_repair");
        World.run_until(() => item.state == Item.ITEM_STATE.REPAIR);
        // Waits for the repair's remaining time plus 3 seconds for the item to turn NORMAL on its
        // own.
        World.run_until(() => item.state == Item.ITEM_STATE.NORMAL, item.repair_remain_time + 3);
        wait(1);
        Assert.Equal(0, user.account.working_craftsmen);

        click("main_list/item/b_exit");
        click("button_team");
        click("slot01(Clone)/b_item1");
        wait(0.5f);
        click("popup_equip/equipment/Scroll view/UIGrid/slot01(Clone)/b_equip");
        // The server accepts the repaired item as equipment, so the hero slot takes its index.
        World.run_until(() => hero_slot.equip_items[0].item_idx == item.item_idx);
    }

    [Fact]
    public void A_cancel_gives_the_repair_back_broken_and_an_ad_takes_three_hours_off_it()
    {
        World.boot();
        Item item;
        do item = open_first_box();      // up to the stage boss's box: an hour's repair or more
        while (CTableManager.Instance.item_rarity[RefItemList.get_item(item.ref_item_idx).rarity].fix_time < 3600);
        open_info(item);
        click("popup_equip_info/repair/b_repair");
        World.run_until(() => item.state == Item.ITEM_STATE.REPAIR);
        // Under "time", b_allclear cancels the repair and the item goes back to BROKEN, freeing
        // the repairer.
        click("popup_equip_info/time/b_allclear");
        click("popup_twobutton/b_ok");
        World.run_until(() => item.state == Item.ITEM_STATE.BROKEN);
        Assert.Equal(0, user.account.working_craftsmen);

        open_info(item);
        click("popup_equip_info/repair/b_repair");
        World.run_until(() => item.state == Item.ITEM_STATE.REPAIR);
        click("popup_equip_info/time/b_break");
        World.run_until(() => item.state == Item.ITEM_STATE.NORMAL, 5); // the repair less the ad's three hours
        Assert.Equal(0, user.account.working_craftsmen);
    }

    [Fact]
    public void With_no_free_repairer_the_message_box_offers_to_hire_one()
    {
        World.boot();
        Item first = open_first_box();
        World.run_until(() => Object.FindObjectOfType<CDropItem>() != null, 30);
        click("DropItem(Clone)");
        World.run_until(() => user.items.get_count() == 2);
        // Sends both broken items to repair one after another; ToList keeps the loop stable while
        // the list changes.
        foreach (Item item in user.items.elements.ToList())
        {
            open_info(item);
            click("popup_equip_info/repair/b_repair");
            wait(0.5f);
            click("popup_equip_info/b_exit");
        }

        // The second repair finds no free repairer, so the box asks about hiring one.
        Assert.Equal(Localization.Get("popup_twobutton/title@lack_craftsman"), find(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON, "title").GetComponent<UILabel>().text);
        click("popup_twobutton/b_ok");
        wait(0.5f);
        // Confirming opens the buy box for a repairer.
        Assert.True(CUIManager.Instance.get_object(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_BUY).activeSelf);
    }

    [Fact]
    public void A_worn_item_offers_taking_it_off_everywhere_in_place_of_disassemble()
    {
        World.boot();
        Item smg = dev_item(SMG);
        click("button_team");
        click("slot01(Clone)/b_item1");
        wait(0.5f);
        click("popup_equip/equipment/Scroll view/UIGrid/slot01(Clone)/b_equip");
        World.run_until(() => TeamPresetInventory.wearing_this_item(smg.item_idx));
        click("popup_equip/equipment/b_exit");
        click("main_list/team/b_exit");
        open_info(smg);
        // While the item is worn, the disassemble button is hidden on its info pop-up.
        Assert.False(find(UI_STATE.POPUP_EQUIP_INFO, "powered/b_break").gameObject.activeSelf);

        // Under "powered", b_allclear takes the worn item off.
        click("popup_equip_info/powered/b_allclear");
        World.run_until(() => !TeamPresetInventory.wearing_this_item(smg.item_idx));
        Assert.True(find(UI_STATE.POPUP_EQUIP_INFO, "powered/b_break").gameObject.activeSelf);
        // Taking it off puts the hero's basic RIFLE back in the first equip place.
        Assert.Equal(RIFLE, hero_slot.equip_items[0].ref_item_idx);
    }

    // ---- storage and repairers
    [Fact]
    public void Buying_storage_and_a_repairer_for_cash_raises_the_counts()
    {
        World.boot();
        long cash = user.account.cash;
        int storage = user.account.item_inven, repairers = user.account.craftsman_inven;
        click("button_item");
        // Each b_add opens the buy box, and b_money pays for it with cash.
        click("main_list/item/equipment/b_add");
        click("popup_twobutton_buy/b_money");
        World.run_until(() => user.account.item_inven > storage);
        click("main_list/item/repairment/b_add");
        click("popup_twobutton_buy/b_money");
        World.run_until(() => user.account.craftsman_inven > repairers);

        // One storage purchase adds 5 places and one repairer purchase adds 1.
        Assert.Equal(storage + 5, user.account.item_inven);
        Assert.Equal(repairers + 1, user.account.craftsman_inven);
        // Cash falls by the listed buy prices of store entries 10002 and 10003.
        Assert.Equal(cash - RefStoreList.find(10002).buy_cash - RefStoreList.find(10003).buy_cash, user.account.cash);
        Assert.Equal("[ffc500]0[-]/" + (storage + 5), find(UI_STATE.MAIN_LIST, "item/equipment/no").GetComponent<UILabel>().text);
    }

    [Fact]
    public void Without_the_cash_the_lack_of_cash_box_opens_the_shop()
    {
        World.boot();
        click("button_item");
        // Keeps buying repairers, up to 20 times, until the two-button box appears because cash
        // ran out.
        for (int i = 0; i < 20 && CUIManager.Instance.get_object(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON).activeSelf == false; i++)
        {
            click("main_list/item/repairment/b_add");
            click("popup_twobutton_buy/b_money");
            wait(0.5f);
        }

        Assert.Equal(Localization.Get("popup_twobutton/title@lack_cash"), find(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON, "title").GetComponent<UILabel>().text);
        // Confirming the lack-of-cash box opens the main list's shop.
        click("popup_twobutton/b_ok");
        wait(0.5f);
        Assert.True(ui<CMainList>().shop.gameObject.activeSelf);
    }

    // ---- equip tutorial
    [Fact]
    public void The_equip_tutorial_points_at_equip_while_an_item_fits_and_completes_on_equipping()
    {
        World.boot();
        dev_item(SMG);
        click("button_team");
        click("slot01(Clone)/b_item1");
        wait(0.5f);
        Transform equip = find(UI_STATE.POPUP_EQUIP, "equipment/Scroll view/UIGrid/slot01(Clone)/b_equip");
        // While an item fits the slot, the equip button carries a visible tutorial pointer.
        Assert.True(pointer_on(equip));

        click("popup_equip/equipment/Scroll view/UIGrid/slot01(Clone)/b_equip");
        World.run_until(() => user.tutorial_state.is_completed(TutorialState.TYPE.equip));
        // Once equipping completes the tutorial, the pointer is no longer visible.
        Assert.False(pointer_on(equip));
    }
}
