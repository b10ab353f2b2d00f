/*
 * Builds a hero list panel: Awake caches the gate-health and gold labels and starts a coroutine
 * that clones one wall row and one row per hero table entry from hidden templates. Update calls
 * refresh each frame to rewrite the labels and refresh the active rows. refresh_slot picks the
 * visible rows from the user's owned heroes and re-lays out the grid. Clones start inactive, so
 * rows appear only after refresh_slot, which show calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameServer.Models;
using GameServer.Models.userdata;

public class CMainListHero : MonoBehaviour
{
	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	UILabel       label_gate_health;
	UILabel       label_gold;

	List<CSlot>	slots;
	UIScrollView  scroll_view;
	UIGrid        ui_grid;

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	void Awake()
	{
		label_gate_health = transform.Find("no").GetComponent<UILabel>();
		label_gold        = transform.Find("money").GetComponent<UILabel>();
		CUIManager.add_button_event(transform.Find("b_exit").gameObject, gameObject, "on_exit");
		// StartCoroutine runs initialize_slot synchronously up to its first yield, so the slots
		// list is filled before Awake returns and before show's refresh_slot reads it.
		StartCoroutine(initialize_slot());
	}

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	IEnumerator initialize_slot()
	{
		this.slots = new List<CSlot>();
		slots.Clear();

		scroll_view   = transform.Find("Scroll view").GetComponent<UIScrollView>();
		ui_grid       = transform.Find("Scroll view").Find("UIGrid").GetComponent<UIGrid>();
		GameObject slot1         = transform.Find("Scroll view").Find("UIGrid").Find("slot01").gameObject;		
		GameObject slot2 		= transform.Find("Scroll view").Find("UIGrid").Find("slot02").gameObject;
		GameObject slot3 		= transform.Find("Scroll view").Find("UIGrid").Find("slot03").gameObject;
		GameObject slot4 		= transform.Find("Scroll view").Find("UIGrid").Find("slot04").gameObject;

		slot1.SetActive(false);
		slot2.SetActive(false);
		slot3.SetActive(false);
		slot4.SetActive(false);

		// Instantiating a deactivated template yields a deactivated clone, so each row stays
		// hidden until refresh_slot activates it; index 0 is the wall row.
		CWallSlot wall_slot = GameObject.Instantiate(slot1).AddComponent<CWallSlot>();
		wall_slot.transform.SetParent(ui_grid.transform, false);
		wall_slot.initialize();
		slots.Add(wall_slot);
				
		foreach (var cur in CSingletonMonobehaviour<CTableManager>.Instance.hero)
		{
			CHeroSlot slot = GameObject.Instantiate(slot2).AddComponent<CHeroSlot>();
			slot.transform.SetParent(ui_grid.transform, false);
			slot.set_data(cur.Value);
			slot.initialize();
			slots.Add(slot);
		}

		for(int i = 0, max_count = slots.Count; i < max_count; i++)
		{
			Transform trans_back = slots[i].transform.Find("back");
			UISprite back = trans_back.GetComponent<UISprite>();
			// Alternating row backgrounds: even indexes are fully transparent and odd ones get
			// alpha 0.06, e.g. slot 0 clear, slot 1 tinted, slot 2 clear.
			back.alpha = i % 2 == 0 ? 0.0f : 0.06f;
		}

		// Waiting for the end of the frame lets the new rows exist in the hierarchy before the
		// scroll view resets and the grid repositions them; the templates are destroyed only after
		// that.
		yield return new WaitForEndOfFrame();

		scroll_view.ResetPosition();
		ui_grid.Reposition();

		Destroy(slot1);
		Destroy(slot2);
		Destroy(slot3);
		Destroy(slot4);
	}

	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	void refresh()
	{
		double hp     = CWall.get_current_health();
		// The fraction is multiplied by 100 and printed with no decimals, e.g. 0.456 becomes 45.6
		// and shows as "46%".
		float  health = CWall.get_health_percent()*100;
		label_gate_health.text = string.Format("{0} ({1:f0}%)", CCurrencyConverter.get_currency_into_string(hp), health);
        label_gold.text        = CCurrencyConverter.get_currency_into_string(CSingletonMonobehaviour<CDataManager>.Instance.user.gold);

		foreach(CSlot slot in slots)
		{
			// Rows hidden by refresh_slot are skipped in the per-frame refresh.
			if(slot.gameObject.activeSelf)
			{
				slot.refresh();
			}
		}
	}
	
	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	// 영웅 슬롯의 상태를 갱신한다.
	// 슬롯이 브레이크되면 갱신시킨다.
	public void refresh_slot()
	{
        int last_hero_index = 0;
		for (int i = 0, max_count = slots.Count; i < max_count; i++)
		{
			if(i == 0 || i == 1) // Wall sot
			{
				slots[i].gameObject.SetActive(true);
				slots[i].refresh();

				continue;
			}

			int		ref_index			= i;
			int		unlock_order		= CSingletonMonobehaviour<CTableManager>.Instance.hero[ref_index].unlock_order;
				
			// A row is shown only when the user owns a hero whose ref_char_idx equals the
			// unlock_order stored for the hero table entry at this slot index.
			slots[i].gameObject.SetActive(CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.exists(x => x.ref_char_idx == unlock_order));	
			slots[i].refresh();

			// 열린 쿨롯 중 마지막 인덱스를 설정한다.
			if(slots[i].gameObject.activeSelf)
			{
				last_hero_index = i;
			}
		}

		ui_grid.Reposition();
	}

	public void refresh_slot_icon(int ref_hero_idx)
	{
		Debug.Log("refresh_slot_icon : " + ref_hero_idx);
		slots[ref_hero_idx].initialize();
	}

	
	//-----------------------------------------------------------------
	//! @param	
	//!	@return
	//-----------------------------------------------------------------
	void Update()
	{
		refresh();
	}

	// 새로운 영주 어드벤쳐를 해적상에게 주었다. 하지만 영주의 상세 화면을 열고있다.
	// 슬롯을 갱신하면 영주 innfo의 버튼이 날라간다!
	// 어쩔 수 없이 풀해금되었을때 스크롤뷰만 가운데로 옮겨준다.
	public void scroll_to_new_hero(int hero_idx)
	{
		if(!gameObject.activeSelf)
		{
			return;
		}

		if(hero_idx < 3 || hero_idx == 9)
		{
			return;
		}
		Vector3 hero_pos = slots[hero_idx].transform.position;
		hero_pos *= 1.1f;

		CMirotraUtility.ngui_scroll_to_target(scroll_view, hero_pos, 6.0f);
	}

	public void show()
	{
		// Activating first lets Awake run on the first show, so the slots exist before refresh and
		// refresh_slot use them.
		gameObject.SetActive(true);
		refresh();
		refresh_slot();
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}

	public void on_exit()
	{
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().set_list_type(ListType.None);
		CMainList.show();
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.MAIN_LIST);
	}

	public Transform find_slot(int index)
	{
		// An index at or past the end returns null instead of throwing.
		if(slots.Count > index)
		{
			return slots[index].transform;
		}
		return null;
	}
}
