/*
 * Lists invitable Facebook friends in a scroll list. refresh hides the list and shows a loading
 * indicator while FacebookInviteManager loads. on_load_finished then adds one slot per loaded
 * friend and shows the list again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CFacebookInviteTap : MonoBehaviour
{
	private CUIScrollList scroll_list;

	private void Awake()
	{
		this.scroll_list = base.gameObject.AddComponent<CUIScrollList>();
	}

	public void refresh()
	{
		// The list stays hidden until the load callback runs, so rows from an earlier load are not
		// shown while waiting.
		this.scroll_list.gameObject.SetActive(false);
		CNetLoading.show();
		CSingletonMonobehaviour<FacebookInviteManager>.Instance.load(new Action(this.on_load_finished));
	}

	private void on_load_finished()
	{
		CNetLoading.hide();
		this.scroll_list.gameObject.SetActive(true);
		this.scroll_list.initialize_slot();
		List<FacebookUser> list = CSingletonMonobehaviour<FacebookInviteManager>.Instance.userlist.invitable_friends.data;
		for (int i = 0; i < list.Count; i++)
		{
			CFacebookInviteSlotUI slot = (CFacebookInviteSlotUI)this.scroll_list.add_slot<CFacebookInviteSlotUI>();
			slot.set_data(list[i]);
		}
		this.scroll_list.refresh();
	}
}
