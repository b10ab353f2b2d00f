/*
 * Shows the player's equipment inventory in three tabs (weapon, ammo, accessory). Each tab click
 * stops any running rebuild, destroys the current rows, clones one CItemSlot per owned item of
 * that equip group, sorts them and parents them to the grid. The header shows item and craftsman
 * counts with add buttons that open a purchase dialog and, on confirmation, call the server and
 * redraw the counts. After each rebuild a tutorial pointer is placed either on the tab holding the
 * lowest-rarity broken item or on that item's row, depending on which repair, disassemble and
 * equip tutorials are done. refresh and show reopen the last chosen tab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameServer.Models;
using GameServer.Models.userdata;
using GameServer.Models.Item;

public class CMainListItem : MonoBehaviour
{
	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	UILabel       label_equipment_no;
	UISprite      button_equipment_b_add;
	UILabel       label_repairman_no;
	UISprite      button_repairman_b_add;
	UILabel       label_skillpoint;
	UISprite      button_tab1;
	UISprite      button_tab2;
	UISprite      button_tab3;
	UISprite      button_tab1_new_icon;
	UISprite      button_tab2_new_icon;	
	UISprite      button_tab3_new_icon;

	List<CItemSlot>	slots;
	UIScrollView    scroll_view;
	UIGrid          ui_grid;
	GameObject      slot_template;
	/// <summary>
	/// Remembers the last tab (1 to 3) so refresh reopens it; Awake sets it to 1.
	/// </summary>
	byte 			latest_tab_number;

	/// <summary>
	/// Pointer components attached to the three tab buttons, keyed by the equip group each tab
	/// lists.
	/// </summary>
	Dictionary<EQUIP_GROUP, CTutorialCommon> tutorial_on_taps;
	/// <summary>
	/// Pointer attached to an item row; it is destroyed along with that row when the list is
	/// rebuilt.
	/// </summary>
	CTutorialCommon                          tutorial_on_slot;
	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	void Awake()
	{
		label_equipment_no     = transform.Find("equipment/no").GetComponent<UILabel>();
		button_equipment_b_add = transform.Find("equipment/b_add").GetComponent<UISprite>();
		label_repairman_no     = transform.Find("repairment/no").GetComponent<UILabel>();
		button_repairman_b_add = transform.Find("repairment/b_add").GetComponent<UISprite>();
		label_skillpoint       = transform.Find("point").GetComponent<UILabel>();
		button_tab1            = transform.Find("tab1").GetComponent<UISprite>();
		button_tab2            = transform.Find("tab2").GetComponent<UISprite>();
		button_tab3            = transform.Find("tab3").GetComponent<UISprite>();
		button_tab1_new_icon   = transform.Find("tab1/new").GetComponent<UISprite>();
		button_tab2_new_icon   = transform.Find("tab2/new").GetComponent<UISprite>();
		button_tab3_new_icon   = transform.Find("tab3/new").GetComponent<UISprite>();

		// New-item badges start hidden until refresh_new_icon reads the game manager flags.
		button_tab1_new_icon.enabled = false;
		button_tab2_new_icon.enabled = false;
		button_tab3_new_icon.enabled = false;

		CUIManager.add_button_event(button_equipment_b_add.gameObject, gameObject, "on_equipment_add");
		CUIManager.add_button_event(button_repairman_b_add.gameObject, gameObject, "on_repairman_add");
		CUIManager.add_button_event(button_tab1.gameObject, gameObject, "on_tab1");
		CUIManager.add_button_event(button_tab2.gameObject, gameObject, "on_tab2");
		CUIManager.add_button_event(button_tab3.gameObject, gameObject, "on_tab3");
		CUIManager.add_button_event(transform.Find("b_exit").gameObject, gameObject, "on_exit");

		slots = new List<CItemSlot>();
		slots.Clear();

		scroll_view = transform.Find("Scroll view").GetComponent<UIScrollView>();
		ui_grid     = transform.Find("Scroll view").Find("UIGrid").GetComponent<UIGrid>();
		slot_template = transform.Find("Scroll view").Find("UIGrid").Find("item").gameObject;
		slot_template.SetActive(false);
		latest_tab_number = 1;
		ui_grid.animateSmoothly = false;

		// Each tab button gets its own CTutorialCommon so show_tutorial_pointer_on_lowest_item_tap
		// can point at the tab matching an item's equip group.
		tutorial_on_taps = new Dictionary<EQUIP_GROUP, CTutorialCommon>();
		tutorial_on_taps.Add(EQUIP_GROUP.Weapon, button_tab1.gameObject.AddComponent<CTutorialCommon>());
		tutorial_on_taps.Add(EQUIP_GROUP.Ammo, button_tab2.gameObject.AddComponent<CTutorialCommon>());
		tutorial_on_taps.Add(EQUIP_GROUP.Accessory, button_tab3.gameObject.AddComponent<CTutorialCommon>());
	}

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	IEnumerator initialize_slot(EQUIP_GROUP equip_group)
    {
		// Object.Destroy is deferred to the end of the current frame, so the old rows stay in the
		// grid until then, while the list itself is cleared at once.
		foreach(CItemSlot item in slots)
        {
            GameObject.Destroy(item.gameObject);
        }
		slots.Clear();

		foreach(Item item in CSingletonMonobehaviour<CDataManager>.Instance.user.items.elements)
		{
			RefItemList itemlist = CSingletonMonobehaviour<CTableManager>.Instance.item_list[item.ref_item_idx];
			// The equip group comes from the item table entry for the item's ref_item_idx; items
			// of other groups get no row.
			if(itemlist.equip_group != (int)equip_group)
				continue;

			CItemSlot slot = GameObject.Instantiate(this.slot_template).AddComponent<CItemSlot>();
			slot.set_item(item);
			slot.initialize();
			slot.refresh();
			slots.Add(slot);

			bool is_new_item = 
				CSingletonMonobehaviour<CDataManager>.Instance.game_data.caching_new_item.Exists(x => x == item.item_idx);
			slot.refresh_new_icon(is_new_item);
		}

		// 렌지 : item_rank >> race_idx >> 시간역순  
		slots.Sort((CItemSlot x, CItemSlot y)
			=> {
				// Sorts by rarity descending, then ref_item_idx ascending, then item_idx
				// descending; e.g. rarity 3 sorts before rarity 1, equal rarities with refs 5 and
				// 7 put 5 first, and equal refs with item_idx 40 and 12 put 40 first.
				if(x.ref_data.rarity < y.ref_data.rarity)
				{
					return 1;
				}
				else if(x.ref_data.rarity > y.ref_data.rarity)
				{
					return -1;
				}

				if(x.item.ref_item_idx < y.item.ref_item_idx)
				{
					return -1;
				}
				else if(x.item.ref_item_idx > y.item.ref_item_idx)
				{
					return 1;
				}

				return y.item.item_idx.CompareTo(x.item.item_idx);
			});

		foreach (CItemSlot slot in slots)
		{
			// Rows are parented in sorted order, so each becomes the grid's next child in that
			// order.
			slot.transform.SetParent(ui_grid.transform, false);
		}

		// Waiting for the end of the frame lets the destroyed rows leave the hierarchy before
		// Reposition lays out the remaining ones.
		yield return new WaitForEndOfFrame();

		ui_grid.Reposition();

		// The tab pointer is decided before the row pointer because placing a row pointer hides
		// all tab pointers.
		show_tutorial_pointer_on_tap();
		create_tutorial_pointer();
    }

	void create_tutorial_pointer()
	{
		if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.repair) &&
			CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.disassemble) )
		{
			return;
		}

		// Unity's overloaded null check treats a destroyed component as null, so after a rebuild
		// destroys the row holding the pointer a new one can be attached; otherwise only one row
		// pointer exists at a time.
		if(tutorial_on_slot != null)
		{
			return;
		}

		/////////////////////////////////////////////////
		// 갯수 : 3개/0개, 수리불필요/수리필요
		Item broken_item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(obj => obj.get_item_state() == Item.ITEM_STATE.BROKEN);
		if (broken_item == null)
		{
			return;
		}

		// The pointer goes on a row only if the lowest-rarity broken item is in the tab now shown;
		// otherwise this returns and any tab pointer placed earlier stays.
		CItemSlot slot = find_lowest_rarity_broken_item_slot();
		if (slot == null)
		{
			return;
		}

		// Once repair is done the row pointer is for disassembly, which also requires the equip
		// tutorial to be done.
		if ( CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.repair))
		{
			show_disassemble_tutorial();
		}
		else
		{
			hide_tutorial_on_taps();
			tutorial_on_slot = slot.gameObject.AddComponent<CTutorialCommon>();
			tutorial_on_slot.show();
		}
	}

	CItemSlot find_lowest_rarity_broken_item_slot()
	{
		Item broken_item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find_lowest_rarity_broken_item();
		if (broken_item == null)
		{
			return null;
		}

		// Matches by item_idx and returns null when that item belongs to another tab.
		return slots.Find(obj => obj.item.item_idx == broken_item.item_idx);
	}

	void show_disassemble_tutorial()
	{
		if(CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.disassemble))
		{
			return;
		}

		// The disassemble pointer waits until the equip tutorial is done.
		if( CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.equip) == false )
		{
			return;
		}
		
		CItemSlot slot = find_lowest_rarity_broken_item_slot();
		if (slot == null)
		{
			return;
		}

		hide_tutorial_on_taps();
		tutorial_on_slot = slot.gameObject.AddComponent<CTutorialCommon>();
		tutorial_on_slot.show();
	}

	// 조건이 있다. 만들 장비가 없으면 보여주면 안된다!
	void show_tutorial_pointer_on_tap()
	{
		if(CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.repair) &&
		   CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.disassemble) )
		{
			return;
		}

		/////////////////////////////////////////////////
		// 갯수 : 3개/0개, 수리불필요/수리필요
		Item broken_item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(obj => obj.get_item_state() == Item.ITEM_STATE.BROKEN);
		if(broken_item == null)
		{
			return;
		}

		// While repair is pending the tab of the lowest-rarity broken item is pointed at; while
		// only disassemble is pending the same happens, but only once equip is done.
		if(CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.repair) == false)
		{
			show_tutorial_pointer_on_lowest_item_tap();
		}
		else if(CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.disassemble) == false)
		{
			// 수리된 아이템을 해제시키는 튜토리얼 확인
			if(CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.equip) == false)
			{
				return;
			}
			show_tutorial_pointer_on_lowest_item_tap();
		}
	}

	void show_tutorial_pointer_on_lowest_item_tap()
	{
		Item broken_item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find_lowest_rarity_broken_item();
		if(broken_item == null)
		{
			return;
		}

		CItemSlot slot = find_lowest_rarity_broken_item_slot();
		// When the item's row is already in the current tab the row pointer covers it, so no tab
		// pointer is shown.
		if( slot != null)
		{
			return;
		}

		// The dictionary lookup throws if the item's equip group is not one of the three keys
		// added in Awake.
		EQUIP_GROUP equip_group = (EQUIP_GROUP)RefItemList.get_item(broken_item.ref_item_idx).equip_group;
		tutorial_on_taps[equip_group].show();
		tutorial_on_taps[equip_group].update_depth(17);
	}

	void hide_tutorial_on_taps()
	{
		foreach(var pair in tutorial_on_taps)
		{
			pair.Value.hide();
		}
	}

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	public void refresh()
    {
		refresh_inventory_count(CSingletonMonobehaviour<CDataManager>.Instance.user.items.get_count(),
								CSingletonMonobehaviour<CDataManager>.Instance.user.account.item_inven);
		// Available craftsmen are owned minus working, e.g. 3 owned with 1 working shows "2/3".
		refresh_craftsman_count(CSingletonMonobehaviour<CDataManager>.Instance.user.account.craftsman_inven - CSingletonMonobehaviour<CDataManager>.Instance.user.account.working_craftsmen,
								CSingletonMonobehaviour<CDataManager>.Instance.user.account.craftsman_inven);

		// Reopening the tab rebuilds the whole item list; an unexpected tab number falls back to
		// tab 1.
		if(latest_tab_number == 1)
			on_tab1();
		else if(latest_tab_number == 2)
			on_tab2();
		else if(latest_tab_number == 3)
			on_tab3();
		else
			on_tab1();

		label_skillpoint.text = CCurrencyConverter.get_currency_into_string(CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point);
    }

	public void refresh_new_icon()
    {
        button_tab1_new_icon.enabled = CSingletonMonobehaviour<CGameManager>.Instance.new_item_group1;
        button_tab2_new_icon.enabled = CSingletonMonobehaviour<CGameManager>.Instance.new_item_group2;
        button_tab3_new_icon.enabled = CSingletonMonobehaviour<CGameManager>.Instance.new_item_group3;
	}

	public void refresh_craftsman()
	{			
		refresh_craftsman_count(CSingletonMonobehaviour<CDataManager>.Instance.user.account.craftsman_inven - CSingletonMonobehaviour<CDataManager>.Instance.user.account.working_craftsmen,
								CSingletonMonobehaviour<CDataManager>.Instance.user.account.craftsman_inven);
	}

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	void refresh_inventory_count(int current, int max)
	{
		// The current count is wrapped in an NGUI color tag, so only the number before the slash
		// is colored.
		label_equipment_no.text = string.Format("[ffc500]{0}[-]/{1}", current, max);
		
		// At a max of 250 the add button is hidden; nothing in this class shows it again.
		if(max == 250)
		{
			button_equipment_b_add.gameObject.SetActive(false);
		}
	}

	void refresh_craftsman_count(int current, int max)
	{
		label_repairman_no.text = string.Format("[c0ff00]{0}[-]/{1}", current, max);

		// Same rule for craftsmen, hiding the add button at a max of 5.
		if(max == 5)
		{
			button_repairman_b_add.gameObject.SetActive(false);
		}
	}

	void on_equipment_add()
	{
		// The dialog's callbacks are static, so each open replaces whatever handlers an earlier
		// caller set; cancel does nothing here.
		CMessageBoxTwoButtonBuy.callback_negative = () =>
		{

		};
		CMessageBoxTwoButtonBuy.callback_positive = () =>
		{
			equipment_add();
		};
		
		// The message shows the current capacity and that capacity plus 5, e.g. 30 and 35.
		string message_text = string.Format(Localization.Get("popup_twobutton/txt@add_inven"),
											CSingletonMonobehaviour<CDataManager>.Instance.user.account.item_inven,
											(CSingletonMonobehaviour<CDataManager>.Instance.user.account.item_inven + 5));
		CMessageBoxTwoButtonBuy.show(10002, message_text);
	}

	void equipment_add()
	{
		// The count is redrawn and the diamond use logged inside the callback passed to the server
		// call, reading capacity from the account data at that point.
		CMirotraApiSender.add_item_inventory
		(
		obj=>
		{
			int count = CSingletonMonobehaviour<CDataManager>.Instance.user.items.get_count();
			int max   = CSingletonMonobehaviour<CDataManager>.Instance.user.account.item_inven;
			refresh_inventory_count(count, max);

			CAnalyticsManager.v2_use_diamond("add_inventory");
			CAnalyticsManager.v2_use_diamond_add_inventory( max );
		});
	}

	void on_repairman_add()
	{
		CMessageBoxTwoButtonBuy.callback_negative = () =>
		{

		};
		CMessageBoxTwoButtonBuy.callback_positive = () =>
		{
			repairman_add();
		};

		// The message shows the current craftsman capacity and that capacity plus 1, e.g. 3 and 4.
		string message_text = string.Format(Localization.Get("popup_twobutton/txt@add_craftsman"),
											CSingletonMonobehaviour<CDataManager>.Instance.user.account.craftsman_inven,
											(CSingletonMonobehaviour<CDataManager>.Instance.user.account.craftsman_inven + 1));
		CMessageBoxTwoButtonBuy.show(10003, message_text);
	}

	void repairman_add()
	{
		CMirotraApiSender.add_craftsman
		(
		obj=>
		{
			// Available craftsmen are recomputed the same way as in refresh.
			int current = CSingletonMonobehaviour<CDataManager>.Instance.user.account.craftsman_inven - CSingletonMonobehaviour<CDataManager>.Instance.user.account.working_craftsmen;
			int max     = CSingletonMonobehaviour<CDataManager>.Instance.user.account.craftsman_inven;

			refresh_craftsman_count(current, max);

			CAnalyticsManager.v2_use_diamond("add_repairman");
			CAnalyticsManager.v2_use_diamond_add_repairman( max );
		});
	}

	void on_tab1()
    {
		// Stopping coroutines cancels a rebuild from an earlier tab still waiting for the end of
		// frame, so its Reposition and tutorial calls do not run against the new list.
		StopAllCoroutines();
        StartCoroutine(initialize_slot(EQUIP_GROUP.Weapon) );
		latest_tab_number = 1;
        
        // 버튼 활성
        button_tab1.spriteName = "b_brown_over";
        button_tab2.spriteName = "b_brown";
        button_tab3.spriteName = "b_brown";

        // 폰트 색상
        transform.Find("tab1/title").GetComponent<UILabel>().color = CMirotraUtility.hexToColor("680402FF");
        transform.Find("tab2/title").GetComponent<UILabel>().color = CMirotraUtility.hexToColor("FFC800FF");
        transform.Find("tab3/title").GetComponent<UILabel>().color = CMirotraUtility.hexToColor("FFC800FF");
    }

	void on_tab2()
    {
		StopAllCoroutines();
        StartCoroutine(initialize_slot(EQUIP_GROUP.Ammo) );
		latest_tab_number = 2;
        
        // 버튼 활성
        button_tab1.spriteName = "b_brown";
        button_tab2.spriteName = "b_brown_over";
        button_tab3.spriteName = "b_brown";

        // 폰트 색상
        transform.Find("tab1/title").GetComponent<UILabel>().color = CMirotraUtility.hexToColor("FFC800FF");
        transform.Find("tab2/title").GetComponent<UILabel>().color = CMirotraUtility.hexToColor("680402FF");
        transform.Find("tab3/title").GetComponent<UILabel>().color = CMirotraUtility.hexToColor("FFC800FF");
    }

	void on_tab3()
    {
		StopAllCoroutines();
        StartCoroutine(initialize_slot(EQUIP_GROUP.Accessory) );
		latest_tab_number = 3;
        
        // 버튼 활성
        button_tab1.spriteName = "b_brown";
        button_tab2.spriteName = "b_brown";
        button_tab3.spriteName = "b_brown_over";

        // 폰트 색상
        transform.Find("tab1/title").GetComponent<UILabel>().color = CMirotraUtility.hexToColor("FFC800FF");
        transform.Find("tab2/title").GetComponent<UILabel>().color = CMirotraUtility.hexToColor("FFC800FF");
        transform.Find("tab3/title").GetComponent<UILabel>().color = CMirotraUtility.hexToColor("680402FF");
    }

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	public void on_exit()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().set_list_type(ListType.None);
		CMainList.show();
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.MAIN_LIST);
    }

    //-----------------------------------------------------------------
    //! @param	
    //!	@return
    //-----------------------------------------------------------------
	public void show()
    {
        // Activating before refresh is required because StartCoroutine, used by the tab handlers,
        // cannot start on an inactive object.
        gameObject.SetActive(true);
		refresh();
		refresh_new_icon();
    }

	public void hide()
    {
		gameObject.SetActive(false);
	}

	public Transform find_first_item_slot()
	{
		// Returns the first row in sorted order, or null when the current tab has no items.
		if(slots.Count <= 0)
			return null;
		return slots[0].transform; 
	}
}
