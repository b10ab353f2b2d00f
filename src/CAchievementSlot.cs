/*
 * Shows one achievement row with a tier icon, title, five stars, a progress bar and a reward
 * button. Awake caches the child widgets by path and wires the button; initialize must run next to
 * bind the row index, the per-tier table and the player's record; refresh then redraws from that
 * record. Claiming a reward through on_get_reward marks the current tier done and advances
 * tier_level, which is 1-based and read as ref_data[tier_level-1], so tier 1 uses entry 0.
 */
using UnityEngine;

public class CAchievementSlot : MonoBehaviour
{
	private UISprite icon = null;
	private UILabel title = null;
	private UIButton reward_button = null;
	private UILabel reward_button_text = null;
	private GameObject[] star = null;
	private UISlider progress = null;
	private UILabel progress_text = null;

	private int ref_idx = 0;
	private RefAchievement[] ref_data = null;
	private AchievementInfo ref_info = null;

	private void Awake()
	{
		Debug.Log("CAchievementSlot - Awake");

		CUIManager.add_button_event(transform.Find("button").gameObject, gameObject, "on_get_reward");

		icon = transform.Find("icon").GetComponent<UISprite>();
		title = transform.Find("line").GetComponent<UILabel>();
		reward_button = transform.Find("button").GetComponent<UIButton>();
		reward_button_text = transform.Find("button").Find("money").GetComponent<UILabel>();

		// Each entry is the "on" child of a star widget, toggled by refresh from the matching
		// is_completed flag.
		star = new GameObject[5];
		star[0] = transform.Find("star1").Find("on").gameObject;
		star[1] = transform.Find("star2").Find("on").gameObject;
		star[2] = transform.Find("star3").Find("on").gameObject;
		star[3] = transform.Find("star4").Find("on").gameObject;
		star[4] = transform.Find("star5").Find("on").gameObject;

		progress = transform.Find("bar").GetComponent<UISlider>();
		progress_text = transform.Find("bar").Find("no").GetComponent<UILabel>();
	}

	public void initialize(int idx, RefAchievement[] data, AchievementInfo info)
	{
		Debug.Log("CAchievementSlot - initialize");

		ref_idx = idx;
		ref_data = data;
		ref_info = info;

		icon.spriteName = ref_data[ref_info.tier_level-1].icon_name;
		title.text = ref_data[ref_info.tier_level-1].name;

		// Tier 5 stays at 5 once claimed, so its own completion flag tells a claimed last tier.
		if(ref_info.is_completed[4])
		{
			progress.gameObject.SetActive(false);
			reward_button.gameObject.SetActive(false);
		}
	}

	public void refresh()
	{
		Debug.Log("CAchievementSlot - refresh");

		for (int i = 0; i < 5; i++)
		{
			star[i].SetActive(ref_info.is_completed[i]);
		}
		
		double current = ref_info.ref_value;
		double condition = ref_data[ref_info.tier_level-1].condition;

		// Fill ratio, e.g. current 30 against condition 50 gives 0.6.
		progress.value = (float)(current / condition);

		if(ref_idx == 11)
		{
			// 게임 시간
			progress_text.text = string.Format("{0} / {1}", new System.TimeSpan((long)current*10000000), new System.TimeSpan((long)condition*10000000));
		}
		else
		{
			progress_text.text = string.Format("{0} / {1}", current, condition);
		}

		// The button is enabled once progress meets the condition, so 50 of 50 enables it.
		reward_button.isEnabled = condition <= current ? true : false;

		reward_button_text.text = ref_data[ref_info.tier_level - 1].reward.ToString();
	}

	private void on_get_reward()
	{
		Debug.Log("on_get_reward");

		double current = ref_info.ref_value;
		double condition = ref_data[ref_info.tier_level-1].condition;
		// Repeats the button's test so a tap is ignored when the condition is not yet met.
		if (current < condition)
			return;

		ref_info.is_completed[ref_info.tier_level-1] = true;
		// Claiming tier 5 moves tier_level to 6, which the check below pulls back to 5.
		ref_info.tier_level++;

		// max tier is "5"
		if(5 < ref_info.tier_level)
		{
			ref_info.tier_level = 5;

			progress.gameObject.SetActive(false);
			reward_button.gameObject.SetActive(false);
		}
	}
}
