/*
 * Builds the shop list once, in a coroutine started from Awake, by cloning two hidden template
 * rows into a grid. Event rows come first (free gold always, the page-like reward until it has
 * been received), then store-table products, then in-app products, each group sorted by ascending
 * priority. Rows get alternating background alpha, and layout is reset at the end of the frame.
 * Update rewrites the jewel label every frame. scroll_to_inapp opens the shop if hidden, closes
 * two popups and scrolls to the first visible in-app row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameServer.Models.Account;

public class CMainListShop : MonoBehaviour
{
	private UILabel label_jewel = null;

	/// <summary>
	/// Every row created, in creation order; the striping, the in-app scroll target and
	/// refresh_limit_product all walk this list.
	/// </summary>
	private List<CSlot> slots = null;
	private UIScrollView scroll_view = null;
	private UIGrid ui_grid = null;

	private void Awake()
	{
		label_jewel = transform.Find("jewel").GetComponent<UILabel>();

		CUIManager.add_button_event(transform.Find("b_exit").gameObject, gameObject, "on_exit");
		CUIManager.add_button_event(transform.Find("b_dressshop").gameObject, gameObject, "on_dressshop");

		// slot
		StartCoroutine(initialize_slot());
	}

	IEnumerator initialize_slot()
	{
		slots = new List<CSlot>();
		slots.Clear();

		scroll_view = transform.Find("Scroll view").GetComponent<UIScrollView>();
		ui_grid = transform.Find("Scroll view").Find("UIGrid").GetComponent<UIGrid>();
		// Both templates are deactivated so they stay out of the grid; clones copy that state and
		// are switched on one by one below.
		GameObject slot = transform.Find("Scroll view").Find("UIGrid").Find("slot01").gameObject;
		slot.SetActive(false);
		GameObject slot_event = transform.Find("Scroll view").Find("UIGrid").Find("slot02").gameObject;
		slot_event.SetActive(false);

		// free gold
		{
			GameObject obj_slot = Instantiate(slot_event) as GameObject;
			// The component added to the clone, not the template, decides what kind of row it
			// becomes.
			CStoreEventSlot comp_slot_freegold = obj_slot.AddComponent<CStoreEventSlot>();
			comp_slot_freegold.gameObject.SetActive(true);
			// Passing false keeps the clone's local position and scale under the grid.
			comp_slot_freegold.transform.SetParent(ui_grid.transform, false);
			// set_data comes before initialize in every row here, so initialize can use the bound
			// data.
			comp_slot_freegold.set_data(CStoreEventSlot.EventType.FreeGold);
			comp_slot_freegold.initialize();
			slots.Add(comp_slot_freegold);
		}

		// page like
		if (CSingletonMonobehaviour<CDataManager>.Instance.user.account.is_received_facebook_like() == false)
		{
			GameObject obj_slot = Instantiate(slot_event) as GameObject;
			CStoreEventSlot comp_slot_pagelike = obj_slot.AddComponent<CStoreEventSlot>();
			comp_slot_pagelike.gameObject.SetActive(true);
			comp_slot_pagelike.transform.SetParent(ui_grid.transform, false);
			comp_slot_pagelike.set_data(CStoreEventSlot.EventType.PageLike);
			comp_slot_pagelike.initialize();
			slots.Add(comp_slot_pagelike);
		}

		// store list
		List<RefStoreList> store_list = new List<RefStoreList>();
		store_list.Clear();
		using (var enumerator = CSingletonMonobehaviour<CTableManager>.Instance.store_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				var pair = enumerator.Current;
				// Only product types 2, 3 and 4 are listed; other rows of the store table are
				// skipped.
				if (pair.Value.product_type == 2 || // critical
					pair.Value.product_type == 3 || // card
					pair.Value.product_type == 4)   // attack, recovery
				{
					store_list.Add(pair.Value);
				}
			}
		}

		// Lower priority values come first; List.Sort is not stable, so rows of equal priority may
		// appear in any order.
		store_list.Sort(delegate (RefStoreList x, RefStoreList y)
		{
			return x.priority.CompareTo(y.priority);
		});

		using (var enumerator = store_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				RefStoreList data = enumerator.Current;

				GameObject obj_slot = Instantiate(slot) as GameObject;
				CStoreProductSlot comp_slot_product = obj_slot.AddComponent<CStoreProductSlot>();
				comp_slot_product.gameObject.SetActive(true);
				comp_slot_product.transform.SetParent(ui_grid.transform, false);
				comp_slot_product.set_data(data);
				comp_slot_product.initialize();
				slots.Add(comp_slot_product);
			}
		}

		// store inapp
		List<RefStoreInapp> store_inapp = new List<RefStoreInapp>();
		store_inapp.Clear();
		using (var enumerator = CSingletonMonobehaviour<CTableManager>.Instance.store_inapp.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				var pair = enumerator.Current;
				// Private packages never get a row in this list.
				if (pair.Value.product_type == RefStoreInapp.INAPP_PRODUCT_TYPE.PRIVATE_PACKAGE)
					continue;

				store_inapp.Add(pair.Value);
			}
		}

		store_inapp.Sort(delegate (RefStoreInapp x, RefStoreInapp y)
		{
			return x.priority.CompareTo(y.priority);
		});

		using (var enumerator = store_inapp.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				RefStoreInapp data = enumerator.Current;

				// 구매한 한정 상품인 경우 생성하지 않음
				if (CSingletonMonobehaviour<CDataManager>.Instance.user.account.limited_inapps.Exists(x => x.ref_inapp_id == data.idx))
					continue;
				
				GameObject obj_slot = Instantiate(slot) as GameObject;
				CStoreInappSlot comp_slot_inapp = obj_slot.AddComponent<CStoreInappSlot>();
				comp_slot_inapp.gameObject.SetActive(true);
				comp_slot_inapp.transform.SetParent(ui_grid.transform, false);
				comp_slot_inapp.set_data(data);
				comp_slot_inapp.initialize();
				slots.Add(comp_slot_inapp);
			}
		}

		// bg
		int size = slots.Count;
		for (int i = 0; i < size; i++)
		{
			UISprite back = slots[i].transform.Find("back").GetComponent<UISprite>();
			// Even rows are transparent and odd rows are slightly tinted, e.g. rows 0 and 2 at
			// 0.0, rows 1 and 3 at 0.06.
			back.alpha = (i % 2) == 0 ? 0.0f : 0.06f;
		}

		// Layout waits until the end of the frame in which the rows were added before resetting
		// the scroll position and the grid.
		yield return new WaitForEndOfFrame();
		scroll_view.ResetPosition();
		ui_grid.Reposition();
	}

	void refresh()
	{
		label_jewel.text = CSingletonMonobehaviour<CDataManager>.Instance.user.account.cash.ToString();
	}

	/// <summary>
	/// Runs every frame while the shop is active, so the jewel count follows cash changes without
	/// an explicit call.
	/// </summary>
	private void Update()
	{
		refresh();
	}

	public void scroll_to_inapp()
	{
		Debug.Log("scroll_to_inapp");

		float delay = 0.0f;
		// When the shop is hidden it is opened through CMainList first and the scroll waits 0.21
		// seconds; when already visible the scroll starts with no wait.
		if (gameObject.activeSelf == false)
		{
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().set_list_type(ListType.Shop);
			CMainList.show();

			delay = 0.21f;
		}

		// skill 창 열려 있다면 닫기
		if (CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupEquipInfo>().gameObject.activeSelf)
		{
			CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_EQUIP_INFO);
		}
		if (CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupDressShop>().gameObject.activeSelf)
		{
			CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_DRESS_SHOP);
		}

		StartCoroutine(routine_scroll_to_inapp(delay));
	}

	/// <summary>
	/// Scrolls to the first shown in-app slot, found and placed after the delay, once a shop just
	/// opened has built and laid out its grid.
	/// </summary>
	IEnumerator routine_scroll_to_inapp(float delay)
	{
		yield return new WaitForSeconds(delay);
		// Rows hidden by refresh_limit_product are skipped; if no active in-app row exists,
		// nothing scrolls.
		CSlot target = slots.Find(x => x is CStoreInappSlot && x.gameObject.activeSelf);
		if (target != null)
			CMirotraUtility.ngui_scroll_to_target(scroll_view, target.transform.position, 6.0f);
	}

	public void show()
	{
		gameObject.SetActive(true);
		refresh();
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}

	public void on_exit()
	{
		// Resets the list type to None and shows the main list before hiding the MAIN_LIST state.
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().set_list_type(ListType.None);
		CMainList.show();

		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.MAIN_LIST);
	}

	void on_dressshop()
	{
		CPopupDressShop.show();
	}

	public void refresh_grid()
	{
		ui_grid.Reposition();
	}

	/// <summary>
	/// Hides each in-app row whose product now appears in the user's limited purchases, then
	/// re-lays out the grid.
	/// </summary>
	public void refresh_limit_product()
	{
		foreach (var slot in slots)
		{
			Type type = slot.GetType();
			// The test is an exact type match, so only CStoreInappSlot rows are checked.
			if (type != typeof(CStoreInappSlot))
				continue;

			int ref_store_inapp_idx = slot.GetComponent<CStoreInappSlot>().ref_data.idx;
			LimitedInapp limited_inapp = CSingletonMonobehaviour<CDataManager>.Instance.user.account.limited_inapps.Find(x => x.ref_inapp_id == ref_store_inapp_idx);
			if (limited_inapp != null)
			{
				slot.gameObject.SetActive(false);
			}
		}

		ui_grid.Reposition();
	}
}
