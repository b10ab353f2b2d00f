/*
 * Shows the ranking popup with four tabs that share one CRankListCommon. Each tab handler
 * highlights its tab, hides the top-ten rows and asks the server for one board: single classic,
 * tournament total, tournament fame or survival. The reply callback then fills the shared list.
 * Opening through show may first raise the flag popup and then lands on the first tab.
 */
using UnityEngine;
using System.Collections.Generic;
using GameServer.Models.Ranking;
using GameServer.Models.Tournament;

public class CPopupRank : MonoBehaviour {

	CRankListCommon rank_list;
	List<CRankTapButton> taps;

	void Awake()
	{
		rank_list = gameObject.AddComponent<CRankListCommon>();
		taps = new List<CRankTapButton>();

		for (int i = 0; i < 4; ++i) {
			CRankTapButton tap = transform.Find(string.Format("tab{0}", (i+1))).gameObject.AddComponent<CRankTapButton>();
			// Handlers are bound by name, so tabN calls on_tapN, and renaming a handler unbinds
			// its tab.
			CUIManager.add_button_event(tap.gameObject, gameObject, string.Format("on_tap{0}", (i+1)));

			taps.Add(tap);
		}

		CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "close");
		CUIManager.add_button_event(transform.Find("b_exit").gameObject, gameObject, "close");
	}

	public void refresh()
	{
		CPopupFlag.show_by_condition();

		GameOption.ranking_popup_opened();

		on_tap1();
	}

	void enable_tap(int index)
	{
		for (int i = 0; i < taps.Count; ++i) {
			// All four tabs are switched off before the chosen one is switched on, so only that
			// tab stays enabled.
			taps[i].set_enable(false);
		}

		taps[index].set_enable(true);
	}

	void on_tap1()
	{
		enable_tap(0);
		
		rank_list.initialize();

		CMirotraApiSender.get_ranking_list(RankingDefine.MODE.SINGLE_CLASSIC, on_single_rank_list);
	}

	void on_single_rank_list(RankingInfoAck rankinfo)
	{
		rank_list.refresh(rankinfo, RankingDefine.MODE.SINGLE_CLASSIC);

	}

	void on_tap2()
	{
		enable_tap(1);

		rank_list.initialize();

		CMirotraApiSender.get_tournament_total_ranking_list(on_tournament_total_rank_list);
	}

	void on_tournament_total_rank_list(TournamentFameRankingAck rankinfo)
	{
		// An empty tournament board hides the around-user rows and the ranking header along with
		// the top ten, instead of showing blank rows.
		if (rankinfo.top_list.Count <= 0) {
			rank_list.set_visible(false);
			return;
		}

		rank_list.refresh_total_tournament(rankinfo);
	}

	void on_tap3()
	{
		enable_tap(2);
		
		rank_list.initialize();

		CMirotraApiSender.get_tournament_fame_ranking_list(on_tournament_fame_rank_list);
	}

	void on_tournament_fame_rank_list(TournamentFameRankingAck rankinfo)
	{
		if (rankinfo.top_list.Count <= 0) {
			rank_list.set_visible(false);
			return;
		}

		rank_list.refresh_fame(rankinfo);
	}

	void on_tap4()
	{
		enable_tap(3);
		
		rank_list.initialize();

		CMirotraApiSender.get_ranking_list(RankingDefine.MODE.SURVIVAL, on_survival_rank_list);
	}

	void on_survival_rank_list(RankingInfoAck rankinfo)
	{
		rank_list.refresh(rankinfo, RankingDefine.MODE.SURVIVAL);
	}

	void close()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_RANK);
	}

	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_RANK);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupRank>().refresh();
	}

	void on_backbutton()
	{
		close();
	}
}
