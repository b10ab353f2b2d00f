/*
 * Drives the main screen's side buttons: tournament visit and wait buttons, gift mailbox, offline
 * coin collection, achievement badge and survival buttons. Awake finds each child by path, wires
 * clicks to the on_ handlers, adds helper components and subscribes to the achievement-count
 * event. Update calls refresh every frame. refresh recomputes the tournament, mailbox and coin
 * buttons from the tournament manager, data manager and game manager singletons. The visit
 * button's text, icon and countdown come from refresh_visit_button, whose coroutine ticks once per
 * second. The achievement badge changes only when the event fires.
 */
using UnityEngine;

public class CMainButton : MonoBehaviour {
	// -------------------------------------------------------
	public class SimpleGameObject {
		private GameObject target;
		public SimpleGameObject(GameObject target)
		{
			this.target = target;
		}
		/// <summary>
		/// Returns early when the object is already active, so the per-frame refresh does not call
		/// SetActive again. hide mirrors this for the inactive state.
		/// </summary>
		public void show()
		{
			if (this.target.activeSelf)
			{
				return;
			}
			this.target.SetActive(true);
		}
		public void hide()
		{
			if (!this.target.activeSelf)
			{
				return;
			}
			this.target.SetActive(false);
		}
	}

	// ------------------------------
	//labels
	private UILabel label_mailbox_count;
	/// <summary>
	/// obj_visit and obj_visit_wait are two versions of the tournament button, and
	/// refresh_tournament_button keeps exactly one of them active.
	/// </summary>
	private GameObject obj_visit;
	private GameObject obj_visit_wait;
	private UILabel label_expedition_text;
	private UILabel label_expedition_playing_remain;
	/// <summary>
	/// State icons on the visit button: each timed branch of refresh_visit_button shows one of them
	/// and hides the other two.
	/// </summary>
	private SimpleGameObject sprite_expedition_open;
	private SimpleGameObject sprite_expedition_rank;
	private SimpleGameObject sprite_expedition_wait;
	private UILabel label_expedition_remain;
	/// <summary>
	/// Badge on the achievement button, updated through the achievement-count event subscribed in
	/// initialize rather than by refresh.
	/// </summary>
	private GameObject obj_achievement_reward;
	private UILabel label_achievement_reward;

	private GameObject obj_getcoin;
	private double off_gold;

	//others
	private CSurvivalButtonManager survival_button_manager;

	//tutorial
	private CTutorialCommon tutorial_tournament;

	/// <summary>
	/// Transform.Find returns null for a missing path, so a renamed child makes the following
	/// GetComponent or gameObject access throw. initialize runs last, after the badge fields its
	/// handler writes are assigned.
	/// </summary>
	void Awake()
	{
		//labels
		this.label_mailbox_count = this.transform.Find("b_gift").Find("no").Find("Label").GetComponent<UILabel>();
		CUIManager.add_button_event(this.transform.Find("left/b_rank").gameObject, this.gameObject, "on_rank");
		CUIManager.add_button_event(this.transform.Find("left/b_ach").gameObject, this.gameObject, "on_achieve");
		CUIManager.add_button_event(this.transform.Find("left/b_visit").gameObject, this.gameObject, "on_tournament");
		CUIManager.add_button_event(this.transform.Find("b_gift").gameObject, this.gameObject, "on_gift");
		CUIManager.add_button_event(this.transform.Find("b_getcoin").gameObject, this.gameObject, "on_getcoin");

		CFacebookQuickUI facebook_ui = this.gameObject.AddComponent<CFacebookQuickUI>();

		this.obj_visit = this.transform.Find("left/b_visit").gameObject;
		this.label_expedition_text = this.obj_visit.transform.Find("Label").GetComponent<UILabel>();
		this.label_expedition_playing_remain = this.obj_visit.transform.Find("time").GetComponent<UILabel>();
		this.sprite_expedition_open = new SimpleGameObject(this.obj_visit.transform.Find("open").gameObject);
		this.sprite_expedition_rank = new SimpleGameObject(this.obj_visit.transform.Find("rank").gameObject);
		this.sprite_expedition_wait = new SimpleGameObject(this.obj_visit.transform.Find("wait").gameObject);

		this.obj_visit_wait = this.transform.Find("left/b_visit_wait").gameObject;
		this.label_expedition_remain = this.obj_visit_wait.transform.Find("Label").GetComponent<UILabel>();

		this.obj_getcoin = this.transform.Find("b_getcoin").gameObject;

		Transform button_achievement = this.transform.Find("left/b_ach");
		this.obj_achievement_reward = button_achievement.Find("no").gameObject;
		this.label_achievement_reward = this.obj_achievement_reward.transform.Find("Label").GetComponent<UILabel>();

		//others
		this.survival_button_manager = this.gameObject.AddComponent<CSurvivalButtonManager>();

		//tutorial
		this.tutorial_tournament = this.transform.Find("left/b_visit").gameObject.AddComponent<CTutorialCommon>();
		this.tutorial_tournament.update_depth(10);

		this.initialize();
	}

	void initialize()
	{
		// Removing before adding keeps a single subscription if initialize runs more than once;
		// removing a handler that is not subscribed has no effect.
		CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_refresh_achievement_count -= this.refresh_achievement;
		CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_refresh_achievement_count += this.refresh_achievement;
	}

	public void refresh_tournament_button()
	{
		// The visit button shows when joining is open, or, when it is not, while remain_to_finish
		// is above zero. Example: can_join false and remain_to_finish 0 leave the flag false, so
		// the wait button shows instead.
		bool visit_button_flag = CSingletonMonobehaviour<CTournamentManager>.Instance.can_join_tournament == true ? true : false;

		if (CSingletonMonobehaviour<CTournamentManager>.Instance.can_join_tournament == false)
		{
			if (0 < CSingletonMonobehaviour<CTournamentManager>.Instance.remain_to_finish)
			{
				visit_button_flag = true;
			}
		}

		//----
		this.obj_visit.SetActive(visit_button_flag);
		this.obj_visit_wait.SetActive((visit_button_flag == true) ? false : true);

		this.refresh_tournament_tutorial();

		//----
		this.refresh_visit_button();

		// The start countdown text is written on every call, even while the wait button is hidden.
		this.label_expedition_remain.text = CMirotraUtility.convert_to_time_v3(CSingletonMonobehaviour<CTournamentManager>.Instance.remain_to_start);
	}

	/// <summary>
	/// The pointer shows only when all three checks pass: the stage achievement is reached, the
	/// tournament tutorial is not completed, and no expedition is in progress.
	/// </summary>
	private void refresh_tournament_tutorial()
	{
		//정복시작 하기 전에는 무조건 종료
		if (this.is_available_tournament() == false)
		{
			this.tutorial_tournament.hide();
			return;
		}

		//튜토리얼을 깬 경우
		if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.tournament) == true)
		{
			this.tutorial_tournament.hide();
			return;
		}

		//정복중이면 끈다.
		if (CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_now == 1)
		{
			this.tutorial_tournament.hide();
			return;
		}

		this.tutorial_tournament.show();
	}


	/// <summary>
	/// Branches are checked in priority order: expedition in progress, then time left to join, then
	/// time left until results. The first match sets the label, the icon and the countdown source.
	/// When none match, only the label is set, and the icons and any running countdown keep their
	/// previous state.
	/// </summary>
	private void refresh_visit_button()
	{
		if (CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_now == 1)
		{
			// StopAllCoroutines stops every coroutine on this component, so only one countdown
			// runs. Because refresh reaches here from Update, the countdown restarts from the
			// current value on each call.
			base.StopAllCoroutines();
			base.StartCoroutine(this.routine_expedition_playing_countdown(CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_remain_time));

			//----
			CUIManager.set_localize(this.label_expedition_text, "main_button/b_visit/Label2");
			this.sprite_expedition_open.hide();
			this.sprite_expedition_rank.show();
			this.sprite_expedition_wait.hide();
			return;
		}

		if (0 < CSingletonMonobehaviour<CTournamentManager>.Instance.remain_to_join)
		{
			base.StopAllCoroutines();
			base.StartCoroutine(this.routine_expedition_playing_countdown(CSingletonMonobehaviour<CTournamentManager>.Instance.remain_to_join));

			//----
			CUIManager.set_localize(this.label_expedition_text, "main_button/b_visit/Label");
			this.sprite_expedition_open.show();
			this.sprite_expedition_rank.hide();
			this.sprite_expedition_wait.hide();
			return;
		}

		//씰원 정복은 다끝났지만 랭킹이 갱신되지 않음.
		if (0 < CSingletonMonobehaviour<CTournamentManager>.Instance.remain_to_finish)
		{
			base.StopAllCoroutines();
			base.StartCoroutine(this.routine_expedition_playing_countdown(CSingletonMonobehaviour<CTournamentManager>.Instance.remain_to_finish));

			//----
			CUIManager.set_localize(this.label_expedition_text, "main_button/b_visit/Label2");
			this.sprite_expedition_open.hide();
			this.sprite_expedition_rank.hide();
			this.sprite_expedition_wait.show();
			return;
		}

		//-----
		//정복 거리
		CUIManager.set_localize(this.label_expedition_text, "main_button/b_visit/Label");
	}

	public void refresh_mainbox_button()
	{
		int count = CSingletonMonobehaviour<CDataManager>.Instance.user.account.mailbox_count;
		if (0 < count)
		{
			// The gift button is found by path on every call, and its count label is written only
			// when there is mail.
			this.transform.Find("b_gift").gameObject.SetActive(true);
			this.label_mailbox_count.text = count.ToString();
		}
		else
		{
			this.transform.Find("b_gift").gameObject.SetActive(false);
		}
	}

	public void refresh_getcoin_button()
	{
		// Any positive offline gold shows the collect-coin button; zero or less hides it.
		bool has_off_gold = CSingletonMonobehaviour<CGameManager>.Instance.local_offtime_manager.gold > 0 ? true : false;

		//----
		this.obj_getcoin.SetActive(has_off_gold);
	}

	/// <summary>
	/// Covers the tournament, mail and coin buttons only; survival and achievement parts have their
	/// own entry points.
	/// </summary>
	public void refresh()
	{
		//정복
		this.refresh_tournament_button();

		//선물함
		this.refresh_mainbox_button();

		//getcoin
		this.refresh_getcoin_button();
	}

	//------------------------------------------------------------
	void Update()
	{
		// Refreshing every frame makes the buttons follow manager data without explicit calls from
		// elsewhere.
		this.refresh();
	}

	//------------------------------------------------------------
	private void on_rank()
	{
		CPopupRank.show();
	}
	private void on_achieve()
	{
		Debug.Log("on_achieve");

		CPopupAchievement.show();
	}

	private bool is_available_tournament()
	{
		// The REACH_STAGE achievement checked with 50 gates both the tutorial pointer and the
		// expedition popup.
		return CSingletonMonobehaviour<CDataManager>.Instance.user.account.achievement_manager.is_achieved(RefAchievement.Type.REACH_STAGE, 50);
	}

	private void on_tournament()
	{
		//진행중이라면 랭킹
		if (0 < CSingletonMonobehaviour<CTournamentManager>.Instance.remain_to_finish)
		{
			CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_EXPEDITION_RANK);
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupExpeditionRank>().refresh();
			return;
		}

		//----
		if (true == this.is_available_tournament())
		{
			// Marking the tournament tutorial complete here makes refresh_tournament_tutorial hide
			// the pointer from then on.
			this.tutorial_tournament.complete(TutorialState.TYPE.tournament);
			CPopupExpedition.show();
		}
		else
		{
			// An ineligible player gets a one-button message with empty positive and negative
			// callbacks.
			string message = string.Format(Localization.Get("popup_onebutton/txt@join"), 51);
			CMessageBoxOneButton.callback_positive += () => {};
			CMessageBoxOneButton.callback_negative += () => {};
			CMessageBoxOneButton.show(Localization.Get("popup_onebutton/title@join"), message, Localization.Get("button_ok"));
		}
	}

	private void on_gift()
	{
		UnityEngine.Debug.Log("on_gift");

		// The popup opens only from the server callback. A mailbox_idx of zero counts as nothing
		// to show, so no popup opens.
		CMirotraApiSender.get_mailbox_rewardinfo((GameServer.Models.Account.MailBoxInfoAck obj) =>
		{
			if (obj.mailbox_idx == 0)
			{
				return;
			}

			CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_REWARD);
			CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupReward>().refresh(obj);
		});
	}

	private void on_getcoin()
	{
		UnityEngine.Debug.Log("on_getcoin");
		CPopupMoney.show();
	}

	public void refresh_survival()
	{
		// During an expedition the survival buttons are hidden and not refreshed; otherwise they
		// are shown and refreshed.
		if (CSingletonMonobehaviour<CDataManager>.Instance.user.account.expedition_now == 1)
		{
			this.survival_button_manager.set_visible(false);
		}
		else
		{
			this.survival_button_manager.set_visible(true);
			this.survival_button_manager.refresh();
		}
	}

	/// <summary>
	/// Sets visibility directly, without checking expedition state or refreshing.
	/// </summary>
	public void enable_survival_button(bool flag)
	{
		this.survival_button_manager.set_visible(flag);
	}


	//업적보상개수 갱신
	private void refresh_achievement()
	{
		//보상을 받을 수 있는 개수
		int count = CSingletonMonobehaviour<CDataManager>.Instance.user.account.achievement_manager.get_remain_reward_count();

		// A count of zero or less hides the badge; any positive count shows it with the number.
		if (count <= 0)
		{
			this.obj_achievement_reward.SetActive(false);
			return;
		}

		this.obj_achievement_reward.SetActive(true);
		this.label_achievement_reward.text = count.ToString();
	}

	//정복 진행중 남은 시간
	private void refresh_expedition_playing_remain_time(int sec)
	{
		this.label_expedition_playing_remain.text = CMirotraUtility.convert_to_time_v4(sec);
	}

	/// <summary>
	/// Shows the current value, waits one second, then subtracts one, and ends on a final 0.
	/// Example: remain_time 3 shows 3, 2 and 1 one second apart, then 0; a value of 0 or less shows
	/// 0 at once. One WaitForSeconds instance is reused on every pass.
	/// </summary>
	private System.Collections.IEnumerator routine_expedition_playing_countdown(int remain_time)
	{
		WaitForSeconds sec = new WaitForSeconds(1.0f);

		while (0 < remain_time)
		{
			this.refresh_expedition_playing_remain_time(remain_time);
			yield return sec;
			remain_time -= 1;
		}

		this.refresh_expedition_playing_remain_time(0);
	}
}
