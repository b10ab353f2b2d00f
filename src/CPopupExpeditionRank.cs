/*
 * Expedition ranking popup. refresh hides every row, requests the tournament ranking, and shows
 * the wait panel unless expedition_now is 1. The reply fills up to five top rows (rank1 to rank5)
 * and up to three rows around the player (rank6 to rank8). It also starts a one-second countdown
 * of the remaining time and shows the player's current reward tier and the next tier.
 */
using GameServer.Models.Ranking;
using GameServer.Models.Tournament;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CPopupExpeditionRank : MonoBehaviour
{
	private CExpeditionCurrentPrizeUI current_prize;

	private CExpeditionCurrentPrizeUI next_prize;

	private UILabel label_remain_time;

	private List<CExpeditionRankSlotUI> toplist;

	private List<CExpeditionRankSlotUI> list_around_owner;

	private GameObject wait;

	private UILabel wait_label_remain_time;

	private void Awake()
	{
		this.current_prize = base.transform.Find("prize").gameObject.AddComponent<CExpeditionCurrentPrizeUI>();
		this.next_prize = base.transform.Find("prize_next").gameObject.AddComponent<CExpeditionCurrentPrizeUI>();
		this.toplist = new List<CExpeditionRankSlotUI>();
		this.list_around_owner = new List<CExpeditionRankSlotUI>();
		int last_rank = 5;
		for (int i = 1; i <= last_rank; i++)
		{
			this.toplist.Add(base.transform.Find(string.Format("rank{0}", i)).gameObject.AddComponent<CExpeditionRankSlotUI>());
		}
		last_rank = 8;
		for (int j = 6; j <= last_rank; j++)
		{
			this.list_around_owner.Add(base.transform.Find(string.Format("rank{0}", j)).gameObject.AddComponent<CExpeditionRankSlotUI>());
		}
		this.label_remain_time = base.transform.Find("time").GetComponent<UILabel>();
		CUIManager.add_button_event(base.transform.Find("b_reward_list").gameObject, base.gameObject, "on_reward_list");
		CUIManager.add_button_event(base.transform.Find("bg").gameObject, base.gameObject, "close");
		CUIManager.add_button_event(base.transform.Find("b_exit").gameObject, base.gameObject, "close");
		this.wait = base.transform.Find("wait").gameObject;
		this.wait_label_remain_time = base.transform.Find("wait/time").GetComponent<UILabel>();
		this.wait_label_remain_time.text = string.Empty;
        // UILocalize is removed so the countdown text written by refresh_remain_time stays in this
        // label.
        UnityEngine.Object.Destroy(this.wait_label_remain_time.GetComponent<UILocalize>());
	}

	private void close()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_EXPEDITION_RANK);
	}

	private void on_reward_list()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_EXPEDITION_PRIZE);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupExpeditionPrize>().refresh();
	}

	public void refresh()
	{
		CPopupFlag.show_by_condition();
		GameOption.ranking_popup_opened();
		// Rows are hidden first, so when a reply has fewer entries than rows, the extra rows stay
		// hidden instead of showing old data.
		this.hide_all_slots();
		CSingletonMonobehaviour<CTournamentManager>.Instance.get_tournament_ranking_list(new Action<TournamentRankingAck>(this.on_received_ranking_list));
		if (CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_now == 1)
		{
			this.wait.SetActive(false);
		}
		else
		{
			this.wait.SetActive(true);
		}
	}

	public void hide_wait_object()
	{
		this.wait.SetActive(false);
	}

	private void hide_all_slots()
	{
		for (int i = 0; i < this.toplist.Count; i++)
		{
			this.toplist[i].gameObject.SetActive(false);
		}
		for (int j = 0; j < this.list_around_owner.Count; j++)
		{
			this.list_around_owner[j].gameObject.SetActive(false);
		}
		this.current_prize.gameObject.SetActive(false);
		this.next_prize.gameObject.SetActive(false);
	}

	private void on_received_ranking_list(TournamentRankingAck response)
	{
		// Stopping the earlier countdown means a second reply does not leave two timers writing to
		// the labels.
		base.StopAllCoroutines();
		base.StartCoroutine(this.routine_countdown(response.remain_time));
		// Only as many rows as there are entries get filled, so three top entries fill rank1 to
		// rank3 and leave rank4 and rank5 hidden.
		int count = Mathf.Min(this.toplist.Count, response.top_list.Count);
		for (int i = 0; i < count; i++)
		{
			UserRankingInfo top_info = response.top_list[i];
			this.toplist[i].gameObject.SetActive(true);
			this.toplist[i].refresh(top_info, response.grade);
			// Even indexes pass true and odd indexes pass false. set_owner_color below then
			// overrides the player's own row.
			this.toplist[i].set_back_color(i % 2 == 0);
			if (top_info.user_idx == CSingletonMonobehaviour<CDataManager>.Instance.user.account.user_idx)
			{
				this.toplist[i].set_owner_color();
			}
		}
		count = Mathf.Min(this.list_around_owner.Count, response.around_user.Count);
		for (int j = 0; j < count; j++)
		{
			UserRankingInfo around_info = response.around_user[j];
			this.list_around_owner[j].gameObject.SetActive(true);
			this.list_around_owner[j].refresh(around_info, response.grade);
			this.list_around_owner[j].set_back_color(j % 2 == 0);
			if (around_info.user_idx == CSingletonMonobehaviour<CDataManager>.Instance.user.account.user_idx)
			{
				this.list_around_owner[j].set_owner_color();
			}
		}
		// The player's prize is taken only from around_user. If the player is not found there,
		// both prize panels stay hidden, even if the player appears in the top rows.
		UserRankingInfo owner_info = response.around_user.Find((UserRankingInfo obj) => obj.user_idx == CSingletonMonobehaviour<CDataManager>.Instance.user.account.user_idx);
		if (owner_info == null)
		{
			this.current_prize.gameObject.SetActive(false);
			this.next_prize.gameObject.SetActive(false);
		}
		else
		{
			this.current_prize.gameObject.SetActive(true);
			RefExpeditionRewardRanking current_reward = RefExpeditionRewardRanking.find((int)owner_info.percentage);
			this.current_prize.refresh(owner_info.rank, current_reward);
			// For tier idx 1 or below, no next panel is shown. Otherwise tier idx - 1 is looked up
			// as the next one.
			if (current_reward.idx <= 1)
			{
				this.next_prize.gameObject.SetActive(false);
			}
			else
			{
				this.next_prize.gameObject.SetActive(true);
				RefExpeditionRewardRanking next_reward = RefExpeditionRewardRanking.find_by_idx(current_reward.idx - 1);
				// The rank shown for the next tier is total_count times its percent_max percent,
				// truncated. With 2000 players and percent_max 5, that gives rank 100.
				int rank = (int)((float)response.total_count * (next_reward.percent_max / 100f));
				// With few players the product can drop below 1; 10 players at 5 percent gives 0,
				// so the rank is clamped to 1.
				rank = Mathf.Max(rank, 1);
				this.next_prize.refresh(rank, next_reward);
			}
		}
	}

	private void refresh_remain_time(int sec)
	{
		string text = string.Format(Localization.Get("popup_expedition_rank/time"), CMirotraUtility.convert_to_time_v2(sec));
		this.label_remain_time.text = text;
		// The main label and the wait panel label get the same text, so the countdown shows on
		// whichever one is visible.
		this.wait_label_remain_time.text = text;
	}

	private IEnumerator routine_countdown(int remain_time)
	{
		WaitForSeconds sec = new WaitForSeconds(1f);
		// The label updates once per second from remain_time down to 1 and is then set to 0. A
		// remain_time of 0 or less shows 0 right away.
		while (0 < remain_time)
		{
			this.refresh_remain_time(remain_time);
			yield return sec;
			remain_time--;
		}
		this.refresh_remain_time(0);
		yield break;
	}

	private void on_backbutton()
	{
		this.close();
	}
}
