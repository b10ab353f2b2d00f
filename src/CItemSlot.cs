/*
 * Shows one inventory item as a clickable slot. set_item loads the item together with its
 * reference row and full repair time. initialize draws the icon, the +level label and the state
 * overlays, and Update calls refresh every frame to drive the repair countdown. When a repair runs
 * out and the equipment popup does not claim this slot, refresh returns the item to the normal
 * state, redraws it and frees one craftsman. A click opens the equipment popup for this item and
 * clears its new-item mark; set_item has to run before initialize or the first Update, since both
 * read item and ref_data.
 */
using UnityEngine;
using System;

public class CItemSlot : CSlot {
    UISprite icon;
    UILabel level;
    UISprite icon_need_repair;
    UISprite icon_new_item;
    UISprite icon_mounted_item;

    /// <summary>
    /// Holds the repair overlay under the child named repair. The slider and time label are found
    /// by the child names level and time, so a missing child makes the constructor throw when
    /// GetComponent is called on a null Find result.
    /// </summary>
    [Serializable]
    public class RepairInfo
    {
        public Transform root;
        public UISlider slider_remain_time;
        public UILabel label_time;

        public RepairInfo(Transform root)
        {
            this.root = root;
            this.slider_remain_time = root.Find("level").GetComponent<UISlider>();
            this.label_time = root.Find("time").GetComponent<UILabel>();
        }
    }

    RepairInfo custom_repair;

    // data
    public GameServer.Models.userdata.Item item;
    public RefItemList ref_data;

    /// <summary>
    /// Full repair duration for the item's rarity, set in set_item; refresh divides the remaining
    /// time by it to get the slider fraction.
    /// </summary>
    float fix_time;//내구도 최대시간

    /// <summary>
    /// Finds every child widget by name, so a prefab lacking Label, icon_repair, new, check or
    /// repair fails here. It also routes clicks on this object to on_show.
    /// </summary>
    void Awake ()
    {
        icon = GetComponent<UISprite> ();
        level = this.transform.Find ("Label").GetComponent<UILabel> ();

        icon_need_repair = transform.Find ("icon_repair").GetComponent<UISprite>();
        icon_new_item = transform.Find ("new").GetComponent<UISprite>();
        icon_mounted_item = transform.Find("check").GetComponent<UISprite>();
        custom_repair = new RepairInfo(transform.Find("repair"));

        CUIManager.add_button_event (this.gameObject, this.gameObject, "on_show");

        DestroyObject (this.GetComponent<UIButtonOffset> ());
    }
    void Update ()
    {
        refresh ();
    }

    /// <summary>
    /// Resolves the reference row from ref_item_idx, then the full repair time from that row's
    /// rarity, so fix_time always matches the item passed last.
    /// </summary>
    public void set_item(GameServer.Models.userdata.Item data)//아이템 주는 쪽에서 호출 해주는 식.
    {
        item = data;
        ref_data = CSingletonMonobehaviour<CTableManager>.Instance.item_list[data.ref_item_idx];
        fix_time = CSingletonMonobehaviour<CTableManager>.Instance.item_rarity[ref_data.rarity].fix_time;
    }

    public override void initialize ()
    {
        Debug.Log("CItemSlot - initialize");

        gameObject.SetActive(true);
        icon.spriteName = ref_data.icon_name;
        // A level of 0 hides the label; level 3 shows +3.
        if (item.level != 0)
        {
            level.text = string.Format("+{0}", item.level);
            level.enabled = true;
        }
        else
        {
            level.enabled = false;
        }

        // Every overlay is switched off first so a slot reused for another item keeps no marks
        // from the previous one; afterwards at most one of the broken icon or the repair overlay
        // comes back on.
        icon_need_repair.enabled = false;
        icon_new_item.enabled = false;
        icon_mounted_item.enabled = false;
        custom_repair.root.gameObject.SetActive(false);

        GameServer.Models.userdata.Item.ITEM_STATE state = item.get_item_state();
        if (state == GameServer.Models.userdata.Item.ITEM_STATE.BROKEN)
        {
            icon_need_repair.enabled = true;
        }
        else if(state == GameServer.Models.userdata.Item.ITEM_STATE.REPAIR)
        {
            custom_repair.root.gameObject.SetActive(true);
        }

        // The mounted check comes from the team preset lookup by item_idx and does not depend on
        // the repair state.
        if(TeamPresetInventory.wearing_this_item(item.item_idx) == true)
        {
            icon_mounted_item.enabled = true;
        }
        else
        {
            icon_mounted_item.enabled = false;
        }
    }

    public override void refresh()
    {
        // Only items under repair do work here; once the state leaves REPAIR, this per-frame call
        // does nothing.
        if (item.get_item_state() == GameServer.Models.userdata.Item.ITEM_STATE.REPAIR)
        {
            // With fix_time 600 and 150 seconds left the slider shows 0.25, emptying as the repair
            // runs down.
            custom_repair.slider_remain_time.value = item.repair_remain_time / fix_time;
            
            custom_repair.label_time.text = CCoreSettings.convert_remain_time(item.repair_remain_time);

            // When the equipment popup reports this slot as its own, the method returns without
            // touching the state, so the check repeats each frame until the popup no longer claims
            // it.
            if(item.repair_remain_time <= 0)//crafy에서 시간 바뀌는 거 체크
            {
                if(CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupEquipInfo>().is_mine(this) == true)
                {
                    Debug.LogWarning("현재 보고있는 아이템이므로 CPopupEquipInfo에서 처리함.");
                    return;
                }
                Debug.Log("done");
                // Setting NORMAL before initialize redraws the slot without the repair overlay and
                // keeps the next frame out of this branch, so the craftsman count drops by exactly
                // one per finished repair.
                item.state = GameServer.Models.userdata.Item.ITEM_STATE.NORMAL;
                initialize();
                CSingletonMonobehaviour<CDataManager>.Instance.user.account.working_craftsmen--;
                CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.refresh_craftsman();
            }
        }
    }

    /// <summary>
    /// Shows or hides the new-item mark; initialize always turns it off.
    /// </summary>
    public void refresh_new_icon(bool flag)//나가기버튼이나 뒤로가기눌렀을때 호출 시키고.
    {
        icon_new_item.enabled = flag;
    }

    // private
    void checked_for_new()//확인을 했다는...
    {
        //체크를 아이템 하나만 하는게 아니라 전체를 해야해서 이리..
        if (CSingletonMonobehaviour<CDataManager>.Instance.game_data.caching_new_item.Exists(x=> x == item.item_idx) == true)
        {
            // The new-item list is shared by all slots, so this item's entry is removed there and
            // the game manager's refresh_new_item runs before the slot hides its own mark; an item
            // not in the list changes nothing.
            CSingletonMonobehaviour<CDataManager>.Instance.game_data.caching_new_item.Remove(item.item_idx);
            CSingletonMonobehaviour<CGameManager>.Instance.refresh_new_item();

            refresh_new_icon(false);
        }
    }

    // event
    void on_show ()
    {
        Debug.Log ("on_show");

        // The popup receives this slot as well as the item, which is what its is_mine check in
        // refresh compares against; the new mark is cleared only after the popup is shown.
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupEquipInfo>().set_data(item, this);
        CPopupEquipInfo.show();

        checked_for_new();
    }
}
