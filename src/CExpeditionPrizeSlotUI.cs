/*
 * One row of the expedition prize list, bound to a single reward tier. initialize stores the tier
 * and sets the icon and percent band once, and refresh later rewrites the diamond and gacha text
 * from the stored tier, so initialize must come first.
 */
using UnityEngine;

public class CExpeditionPrizeSlotUI : MonoBehaviour
{
	private UILabel label_no;

	private UILabel label_txt1;

	private UILabel label_txt2;

	private UISprite sprite_icon;

	private RefExpeditionRewardRanking ref_reward;

	private void Awake()
	{
		this.label_no = base.transform.Find("no").GetComponent<UILabel>();
		this.label_txt1 = base.transform.Find("txt").GetComponent<UILabel>();
		this.label_txt2 = base.transform.Find("txt2").GetComponent<UILabel>();
		this.sprite_icon = base.transform.Find("item").GetComponent<UISprite>();
	}

	public void initialize(RefExpeditionRewardRanking ref_reward)
	{
		this.ref_reward = ref_reward;
		this.sprite_icon.spriteName = RefGacha.find(this.ref_reward.gacha_id).icon_name;
		// Tier idx 1 or below shows only its upper bound, such as "5%"; other tiers show a band,
		// so percent_min 5 and percent_max 10 give "5%~10%".
		if (this.ref_reward.idx <= 1)
		{
			this.label_no.text = string.Format("{0}%", this.ref_reward.percent_max);
		}
		else
		{
			this.label_no.text = string.Format("{0}%~{1}%", this.ref_reward.percent_min, this.ref_reward.percent_max);
		}
	}

	public void refresh()
	{
		this.label_txt1.text = string.Format("{0} +{1}", Localization.Get("monetary_diamond"), this.ref_reward.cash);
		this.label_txt2.text = string.Format("{0} x{1}", Localization.Get(RefGacha.find(this.ref_reward.gacha_id).description_name), this.ref_reward.gacha_count);
	}
}
