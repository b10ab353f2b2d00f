/*
 * Shows one achievement group as a list slot, along with the progress bar inside it.
 * CAchievementSlotUI.refresh_data takes an Achievement from the server and picks the reference
 * tiers to display: filled and empty stars, the reward button state, progress toward the next
 * tier, and the reward amount. Pressing the reward button sends the stored achievement to the
 * server. The reply goes back through refresh_data, and then the popup's cash label and the
 * achievement count are updated. CAchievementProgressUI keeps the last goal so that its
 * one-argument refresh can reuse it.
 */
using UnityEngine;
using System.Collections.Generic;
using GameServer.Models.Account;

public class CAchievementProgressUI : MonoBehaviour
{
	private UISlider slider_progress;
	private UILabel label_progress;

	private float goal;

	void Awake()
	{
		slider_progress = this.gameObject.GetComponent<UISlider>();
		label_progress = this.transform.Find("no").GetComponent<UILabel>();
	}

	public void refresh(long progress)
	{
		slider_progress.value = progress;
		label_progress.text = progress.ToString() + "/" + ((long)goal).ToString();
	}

	/// <summary>
	/// Fills the slider with the ratio as a 0..1 fraction computed in double, so progress 30 and
	/// goal 120 give 0.25. The goal is stored for later one-argument refresh calls.
	/// </summary>
	public void refresh(long progress, long goal)
	{
		this.goal = goal;
		slider_progress.value = (float)((double)progress / (double)goal);
		label_progress.text = CCurrencyConverter.get_currency_into_string(progress) + "/" + CCurrencyConverter.get_currency_into_string(goal);
	}
}

public class CAchievementSlotUI : CSlot
{
	private UISprite sprite_title;
	private UILabel label_title;
	private List<CAchievementStarSlot> stars;
	private CAchievementProgressUI progress;
	private GameObject obj_button;
	private UILabel label_reward;
	private GameObject obj_button_disable;
	private UILabel label_reward_disable;
	private Achievement achievement;

	public int achievement_group_id
	{
		get; private set;
	}

	void Awake()
	{
		Transform tr_star = this.transform.Find("star");
		stars = new List<CAchievementStarSlot>();
		// Six star slots are built from children star1 to star6, and show_stars never activates
		// more than these six, whatever the group's tier count.
		for (int i = 0; i < 6; i++)
		{
			Transform star = tr_star.Find(string.Format("star{0}",i + 1));
			stars.Add(star.gameObject.AddComponent<CAchievementStarSlot>());
		}

		progress = this.transform.Find("level").gameObject.AddComponent<CAchievementProgressUI>();
		this.sprite_title = this.transform.Find("img").GetComponent<UISprite>();
		this.label_title = this.transform.Find("name").GetComponent<UILabel>();
		this.obj_button = this.transform.Find("button").gameObject;
		this.label_reward = this.obj_button.transform.Find("no").GetComponent<UILabel>();
		this.obj_button_disable = this.transform.Find("button_off").gameObject;
		this.label_reward_disable = this.obj_button_disable.transform.Find("no").GetComponent<UILabel>();
		// The reward button calls on_take_reward by name on this object.
		CUIManager.add_button_event(this.obj_button, this.gameObject, "on_take_reward");
	}

	public override void initialize ()
	{

	}

	public override void refresh ()
	{

	}

	void on_take_reward()
	{
		// Does nothing until refresh_data has stored an achievement.
		if (achievement == null)
		{
			return;
		}

		CMirotraApiSender.take_achievement_reward(this.achievement, on_received_reward);
	}

	/// <summary>
	/// Redraws this slot from the achievement in the reply, then has the notifier recount
	/// achievements and the popup reread the user's cash.
	/// </summary>
	private void on_received_reward(AchievementRewardAck response)
	{
		this.refresh_data(response.achievement);
		CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_refresh_achievement_count();
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupAchievement>().refresh_have_cash();
	}

	private void hide_stars()
	{
		for (int i = 0; i < this.stars.Count; i++)
		{
			this.stars[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Activates the first total_count stars, up to six, and fills the first enable_tier_level of
	/// them. For example, total 4 and level 2 show four stars with two filled. Stars beyond
	/// total_count keep the state hide_stars left, which is why callers hide first.
	/// </summary>
	private void show_stars(int total_count, int enable_tier_level)
	{
		for (int i = 0; i < total_count; i++)
		{
			if (i >= this.stars.Count)
			{
				break;
			}

			this.stars[i].gameObject.SetActive(true);
			if (i < enable_tier_level)
			{
				this.stars[i].set_visible(true);
				continue;
			}
			this.stars[i].set_visible(false);
		}
	}

	/// <summary>
	/// Shows or hides both buttons together; enable_button then decides which of the two stays on.
	/// </summary>
	private void set_visible_button(bool flag)
	{
		this.obj_button.SetActive(flag);
		this.obj_button_disable.SetActive(flag);
	}

	private void enable_button(bool flag)
	{
		this.obj_button.SetActive(flag);
		this.obj_button_disable.SetActive(!flag);
	}

	private void show_reward_text(RefAchievement refachievement)
	{
		label_reward.text = string.Format("+{0}", refachievement.reward);
		label_reward_disable.text = string.Format("+{0}", refachievement.reward);
	}

	private void refresh_data(RefAchievement refachievement)
	{
		this.achievement_group_id = refachievement.group;
		this.label_title.text = Localization.Get(refachievement.description_name);
		this.sprite_title.spriteName = refachievement.icon_name;
	}

	public void refresh_data(GameServer.Models.Account.Achievement achievement)
	{
		this.achievement = achievement;

		int total_count = RefAchievement.calculate_total_count_in_group(achievement.group_id);
		RefAchievement latest_acheive = RefAchievement.find_latest_by_progress(achievement.group_id, achievement.progress);
		if (latest_acheive != null)
		{
			this.hide_stars();
			this.show_stars(total_count, this.achievement.reward_tier);
		}
		else
		{
			//no achievement
			this.hide_stars();
			this.show_stars(total_count, 0);
		}

		// A pending reward shows the active button. With none, the grey button shows instead, and
		// once the achievement is finished both buttons are hidden.
		bool is_avaliable_reward = this.achievement.has_remain_reward();
        if (is_avaliable_reward)
		{
			this.set_visible_button(true);
			this.enable_button(is_avaliable_reward);
		}
		else
		{
			this.enable_button(false);

			if (this.achievement.is_finished())
			{
				this.set_visible_button(false);
			}
		}

		// The title, icon and progress goal come from the tier after reward_tier. When no such
		// tier exists, the tier matched by current progress is used instead.
		RefAchievement next = RefAchievement.find(achievement.group_id, achievement.reward_tier + 1);
		if (next != null)
		{
			this.update_progress(achievement.progress, next.condition);
			this.refresh_data(next);
		}
		else
		{
			RefAchievement current = RefAchievement.find_current_by_progress(achievement.group_id, achievement.progress);
			this.update_progress(achievement.progress, current.condition);
			this.refresh_data(current);
		}

		// The reward text comes from next_reward_tier, which need not be the tier used for the
		// title above.
		RefAchievement next_reward = RefAchievement.find(this.achievement.group_id, this.achievement.next_reward_tier);
		this.show_reward_text(next_reward);
	}

	private void update_progress(long progress, long goal)
	{
		this.progress.refresh(progress, goal);
	}
}
