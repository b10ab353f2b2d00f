/*
 * Drives a ranking board of ten top rows and three rows around the player, reused by every ranking
 * mode. Each refresh hides the top rows, sets visibility and fills the around-user rows from the
 * reply. It then shows one top row per entry, in list order. The variants differ in which list
 * they read, whether the fame flag is passed and where each row's grade comes from.
 */
using System.Collections.Generic;
using GameServer.Models.Ranking;
using GameServer.Models.Tournament;
using UnityEngine;

public class CRankListCommon : MonoBehaviour {

	List<CRankSlotUI> around_user_slots;
	List<CRankSlotUI> slots;
	GameObject obj_ranking;

	void Awake()
	{
		slots = new List<CRankSlotUI>();

		// Top rows are found as rank1 to rank10 and indexed by list position, so entry 0 goes to
		// rank1.
		for (int i = 0; i < 10; ++i) {
			slots.Add(transform.Find(string.Format("rank{0}", i+1)).gameObject.AddComponent<CRankSlotUI>());
		}

		obj_ranking = transform.Find("ranking").gameObject;

		around_user_slots = new List<CRankSlotUI>();
		// Around-user rows are rank11, rank12 and rank13; index 1, rank12, is the middle one.
		for (int i = 11; i <= (11+2); ++i) {
			around_user_slots.Add(transform.Find(string.Format("rank{0}", i)).gameObject.AddComponent<CRankSlotUI>());
		}
	}

	public void initialize()
	{
		hide_slots();
	}

	/// <summary>
	/// Only the top ten rows are hidden here; the around-user rows are switched only by
	/// set_visible.
	/// </summary>
	void hide_slots()
	{
		for (int i = 0; i < slots.Count; ++i) {
			slots[i].gameObject.SetActive(false);
		}
	}

	public void set_visible(bool flag)
	{
		for (int i = 0; i < around_user_slots.Count; ++i) {
			around_user_slots[i].gameObject.SetActive(flag);
		}

		obj_ranking.SetActive(flag);

		if (flag == false) {
			hide_slots();
		}
	}

	void update_around_user_slots(List<UserRankingInfo> list, bool is_fame, RankingDefine.MODE mode) 
	{
		for (int i = 0; i < around_user_slots.Count; ++i) {
			if (list == null) {
				around_user_slots[i].refresh_blank(is_fame, mode, false);
				continue;
			}

			if (i < list.Count) {
				around_user_slots[i].refresh(list[i], is_fame, mode);
				around_user_slots[i].refresh_grade(list[i].grade);
			} else {
				around_user_slots[i].refresh_blank(is_fame, mode, false);
			}
		}

		// Worked case: with two entries, rows 0 and 1 are filled and row 2 is blanked. If neither
		// nickname equals the player's, row 1 is redrawn by refresh_blank with its last argument
		// true. A null list blanks all three rows and then redraws row 1 the same way.
		bool existed = list != null && list.Exists((UserRankingInfo obj) => {
			return obj.nickname.Equals(CSingletonMonobehaviour<CDataManager>.Instance.user.account.nickname);
		});

		if (existed == false && around_user_slots.Count >= 2) {
			around_user_slots[1].refresh_blank(is_fame, mode, true);
		}
	}

	public void refresh(RankingInfoAck rankinfo, RankingDefine.MODE mode)
	{
		hide_slots();

		set_visible(true);
		update_around_user_slots(rankinfo.around_user, false, mode);

		for (int i = 0; i < rankinfo.list.Count; ++i) {
			slots[i].gameObject.SetActive(true);
			slots[i].refresh(rankinfo.list[i], false, mode);
			slots[i].refresh_grade(rankinfo.list[i].grade);
		}
	}

	public void refresh(TournamentRankingAck rankinfo)
	{
		hide_slots();

		// This variant matches the player by user_idx, not by nickname. It shows the around-user
		// rows only when the player is among them, and gives every top row the single grade from
		// the reply.
		UserRankingInfo owner_info = rankinfo.around_user.Find((UserRankingInfo obj) => {
			return obj.user_idx == CSingletonMonobehaviour<CDataManager>.Instance.user.account.user_idx;
		});
		if (owner_info != null) {
			set_visible(true);
			update_around_user_slots(rankinfo.around_user, false, RankingDefine.MODE.SINGLE_CLASSIC);
		} else {
			set_visible(false);
		}

		for (int i = 0; i < rankinfo.top_list.Count; ++i) {
			slots[i].gameObject.SetActive(true);
			slots[i].refresh(rankinfo.top_list[i], false, RankingDefine.MODE.SINGLE_CLASSIC);
			slots[i].refresh_grade(rankinfo.grade);
		}
	}

	public void refresh_fame(TournamentFameRankingAck rankinfo)
	{
		hide_slots();

		set_visible(true);
		// refresh_fame differs from refresh_total_tournament only by passing true as the fame flag
		// to every row.
		update_around_user_slots(rankinfo.around_user, true, RankingDefine.MODE.SINGLE_CLASSIC);

		for (int i = 0; i < rankinfo.top_list.Count; ++i) {
			slots[i].gameObject.SetActive(true);
			slots[i].refresh(rankinfo.top_list[i], true, RankingDefine.MODE.SINGLE_CLASSIC);
			slots[i].refresh_grade(rankinfo.top_list[i].grade);
		}
	}

	public void refresh_total_tournament(TournamentFameRankingAck rankinfo)
	{
		hide_slots();

		set_visible(true);
		update_around_user_slots(rankinfo.around_user, false, RankingDefine.MODE.SINGLE_CLASSIC);

		for (int i = 0; i < rankinfo.top_list.Count; ++i) {
			slots[i].gameObject.SetActive(true);
			slots[i].refresh(rankinfo.top_list[i], false, RankingDefine.MODE.SINGLE_CLASSIC);
			slots[i].refresh_grade(rankinfo.top_list[i].grade);
		}
	}
}
