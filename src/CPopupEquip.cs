/*
 * Lists the user's items that can be put into one equipment group of one team slot, and shows them
 * in a scroll grid. show stores the team slot and group in static fields before create_item_list
 * starts the rebuild, and the rebuild reads them right away. Items are filtered by group, repair
 * state, use by other slots in the current preset and, for ammo and accessories, compatibility
 * with the equipped weapon. The results are sorted, striped and laid out, and a message is shown
 * when nothing qualifies.
 */
using GameServer.Models.userdata;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CPopupEquip : MonoBehaviour
{
    List<CEquipSlot> slots;
    GameObject origin_slot;
    UIScrollView scroll_view;
    UIGrid ui_grid;

    /// <summary>
    /// Static and set by show; the rebuild runs until its first yield as soon as StartCoroutine is
    /// called, so these must be set before create_item_list.
    /// </summary>
    public static CTeamSlot ref_slot;
    public static EQUIP_GROUP ref_equip_gruop;

    GameObject list_message;

    void Awake()
    {
        CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_exit");
        CUIManager.add_button_event(transform.Find("equipment").Find("b_exit").gameObject, gameObject, "on_exit");

        slots = new List<CEquipSlot>();
        slots.Clear();

        scroll_view = transform.Find("equipment").Find("Scroll view").GetComponent<UIScrollView>();
        ui_grid = transform.Find("equipment").Find("Scroll view").Find("UIGrid").GetComponent<UIGrid>();
        origin_slot = transform.Find("equipment").Find("Scroll view").Find("UIGrid").Find("slot01").gameObject;

        origin_slot.SetActive(false);
        ui_grid.animateSmoothly = false;

        list_message = transform.Find("equipment").Find("Label").gameObject;
    }

    IEnumerator initialize_slot()
    {
        foreach (CEquipSlot slot in slots)
            Destroy(slot.gameObject);
        slots.Clear();

        // Group values start at 1, so equip_items is indexed with group minus 1.
        int equip_group = (int)ref_equip_gruop;

        foreach (Item item in CSingletonMonobehaviour<CDataManager>.Instance.user.items.elements)
        {
            if (CSingletonMonobehaviour<CTableManager>.Instance.item_list[item.ref_item_idx].equip_group != equip_group)
            {
                continue;
            }

            if(item.state == Item.ITEM_STATE.REPAIR)
            {
                continue;
            }

            // Hides items that the current preset already uses, except the item this slot is
            // wearing in the same group.
            if(TeamPresetInventory.wearing_this_item_in_current_preset(item.item_idx) && ref_slot.ref_data.equip_items[equip_group-1].item_idx != item.item_idx)
            {
                continue;
            }

            //악세서리랑 무기 탄수 맞지 않으면 표시하지 않는다.
            if(ref_equip_gruop == EQUIP_GROUP.Ammo || ref_equip_gruop == EQUIP_GROUP.Accessory)
            {
                // Ammo and accessories are checked against the type of the slot's equipped weapon;
                // a 0 in the item type's equip table for that weapon type drops the item.
                RefItemList team_item = RefItemList.get_item(ref_slot.ref_data.equip_items[(int)EQUIP_GROUP.Weapon - 1].ref_item_idx);

                if (RefItemType.get_item_type(RefItemList.get_item(item.ref_item_idx).type).equip[team_item.type] == 0)
                {
                    continue;
                }
            }

            CEquipSlot slot = Instantiate(origin_slot).AddComponent<CEquipSlot>();
            slot.set_item(item);
            slot.initialize();
            slot.refresh();
            slots.Add(slot);
        }

        // Order: items this slot has equipped first, then items marked EQUIP, then higher rarity,
        // lower ref_item_idx, higher level, and higher item_idx last.
        slots.Sort((CEquipSlot x, CEquipSlot y) =>
        {
            if (x.state == CEquipSlot.State.Equip && y.state != CEquipSlot.State.Equip)
                return -1;
            if (x.state != CEquipSlot.State.Equip && y.state == CEquipSlot.State.Equip)
                return 1;
            if (x.item.state == Item.ITEM_STATE.EQUIP && y.item.state != Item.ITEM_STATE.EQUIP)
                return -1;
            if (x.item.state != Item.ITEM_STATE.EQUIP && y.item.state == Item.ITEM_STATE.EQUIP)
                return 1;

            if (x.ref_item_list.rarity < y.ref_item_list.rarity)
                return 1;
            if (x.ref_item_list.rarity > y.ref_item_list.rarity)
                return -1;

            if (x.item.ref_item_idx < y.item.ref_item_idx)
                return -1;
            if (x.item.ref_item_idx > y.item.ref_item_idx)
                return 1;

            if (x.item.level < y.item.level)
                return 1;
            if (x.item.level > y.item.level)
                return -1;

            return y.item.item_idx.CompareTo(x.item.item_idx);
        });


        // Clones are parented only after sorting, so their child order matches the sorted list.
        foreach (CEquipSlot slot in slots)
            slot.transform.SetParent(ui_grid.transform, false);

        // Alternating background alpha gives stripes: even rows get 0, odd rows get 0.12.
        for (int i = 0, k = slots.Count; i < k; ++i)
            slots[i].transform.Find("back").GetComponent<UISprite>().alpha = (i % 2 == 0) ? 0.0f : 0.12f;

        yield return new WaitForEndOfFrame();
        scroll_view.ResetPosition();
        ui_grid.Reposition();

        list_message.SetActive(slots.Count == 0? true: false);

    }

    public void create_item_list()
    {
        StopAllCoroutines();
        StartCoroutine(initialize_slot());
    }

    /// <summary>
    /// Updates the existing slots and the main list's team view without rebuilding or re-filtering
    /// the list.
    /// </summary>
    public void refresh()
    {
        foreach (CEquipSlot slot in slots)
            slot.refresh();

        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().team.refresh();
    }

    public static void show(CTeamSlot ref_slot, EQUIP_GROUP type)
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_EQUIP);
        CPopupEquip.ref_slot = ref_slot;
        ref_equip_gruop = type;
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupEquip>().create_item_list();
    }

    void on_backbutton()
    {
        on_exit();
    }

    void on_exit()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_EQUIP);
    }
}
