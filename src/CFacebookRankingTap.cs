/*
 * Fills the friend-ranking tab in three asynchronous steps: load the friend list, send every
 * friend's id to ask for their scores, then build one slot per returned entry. The list stays
 * hidden and a loading overlay is shown until the friends are loaded. The overlay is hidden before
 * the scores are requested.
 */
using System.Collections.Generic;
using UnityEngine;
using GameServer.Models.Account;

public class CFacebookRankingTap : MonoBehaviour {

	CUIScrollList scroll_list;
	UILabel label_gift_item;

	void Awake()
	{
		scroll_list = gameObject.AddComponent<CUIScrollList>();

		label_gift_item = transform.Find("bottom").Find("txt").GetComponent<UILabel>();
	}

	public void refresh()
	{
		label_gift_item.text = Localization.Get(CSingletonMonobehaviour<CTableManager>.Instance.skill_list[34001].description_name);

		scroll_list.gameObject.SetActive(false);

		CNetLoading.show();
		CSingletonMonobehaviour<FacebookFriendManager>.Instance.load(on_load_finished);
	}

	void on_load_finished()
	{
		CNetLoading.hide();

		request_scores();
	}

	void request_scores()
	{
		List<string> social_ids = new List<string>();
		for (int i = 0; i < CSingletonMonobehaviour<FacebookFriendManager>.Instance.userlist.friends.data.Count; ++i) {
			social_ids.Add(CSingletonMonobehaviour<FacebookFriendManager>.Instance.userlist.friends.data[i].id);
		}

		CMirotraApiSender.get_friends_score(social_ids, on_receive_scores);
	}

	void on_receive_scores(FriendScoreAck response)
	{
		make_list(response);
	}

	void make_list(FriendScoreAck result)
	{
		scroll_list.gameObject.SetActive(true);
		// The scroll list is reset before new slots are added, so a second refresh does not append
		// to the old rows.
		scroll_list.initialize_slot();

		for (int i = 0; i < result.list.Count; ++i) {
			FriendScoreSlot data = result.list[i];

			// Slots are added in the order of the response, so the rows appear in the server's
			// order.
			CFacebookRankingSlotUI slot = (CFacebookRankingSlotUI)scroll_list.add_slot<CFacebookRankingSlotUI>();
			slot.set_data(data);
		}

		scroll_list.refresh();

		// After the list is built, the player's own row is found through is_me and its background
		// is recolored to mark it.
		CFacebookRankingSlotUI slot_mine = (CFacebookRankingSlotUI)scroll_list.find((CSlot obj) => {
			return ((CFacebookRankingSlotUI)obj).is_me();
		});

		Color color = CMirotraUtility.hexToColor("FF6C00FF");
		slot_mine.GetComponent<CSlotBackground>().change_color(color);
	}
}
