/*
 * Runs the achievement popup. The static show opens the popup state, asks the server for
 * achievements, and shows the user's current cash. The reply rebuilds the scroll list with one
 * CAchievementSlotUI per achievement and then refreshes the list. Closing by background, exit
 * button or back button has the event notifier recount achievements before the popup is hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using GameServer.Models.Account;

public class CPopupAchievement : MonoBehaviour
{
	private CUIScrollList scroll_list;
	private UILabel label_cash;

	void Awake()
	{
		scroll_list	= this.transform.Find("list").gameObject.AddComponent<CUIScrollList>();
		label_cash = this.transform.Find("jewel").GetComponent<UILabel>();
		//
		CUIManager.add_button_event(this.transform.Find("bg").gameObject, this.gameObject, "close");
		CUIManager.add_button_event(this.transform.Find("b_exit").gameObject, this.gameObject, "close");
	}

	private void make_slots(List<Achievement> list)
	{
		scroll_list.initialize_slot();
		for (int i = 0; i < list.Count; i++)
		{
			// Each slot is filled right after it is added, in the order of the server list.
			CAchievementSlotUI slot = (CAchievementSlotUI)scroll_list.add_slot<CAchievementSlotUI>();
			slot.refresh_data(list[i]);
		}
	}

	public void refresh()
	{
		CMirotraApiSender.get_achievements(on_achievement_loaded);
	}

	public void refresh_have_cash()
	{
		label_cash.text = CSingletonMonobehaviour<CDataManager>.Instance.user.account.cash.ToString();
	}

	private void on_achievement_loaded(AchievementProgressAck response)
	{
		this.make_slots(response.list);
		this.scroll_list.refresh();
	}

	private void close()
	{
		CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_refresh_achievement_count();
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_ACHIEVEMENT);
	}

	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_ACHIEVEMENT);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupAchievement>().refresh();
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupAchievement>().refresh_have_cash();
	}

	private void on_backbutton()
	{
		this.close ();
	}
}
