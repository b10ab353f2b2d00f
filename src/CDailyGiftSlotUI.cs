/*
 * Fills one day cell of the daily gift list: an arrow when is_attendance is true, the localized
 * day label, and an icon chosen by reward kind, checking cash first, then skill, then gacha.
 */
using UnityEngine;

public class CDailyGiftSlotUI : MonoBehaviour 
{
	private UISprite		sprite_img;
	private UILabel			label_no;
	
	private GameObject		obj_arrow;
	private UILabel			label_day;
	
	void Awake()
	{
		sprite_img	= base.GetComponent<UISprite>();
		label_no	= transform.Find("no").GetComponent<UILabel>(); 
		
		obj_arrow	= transform.Find("arrow").gameObject;
		label_day	= transform.Find("day").GetComponent<UILabel>();
		
		label_no.text = "";
	}

	public void refresh(RefLoginBonusReward refreward, bool is_attendance, int day)
	{
		obj_arrow.SetActive(is_attendance);
		label_day.text = string.Format(Localization.Get("popup_dailygift/day"), day);

        Debug.Log(string.Format("{0}, skill_id {1}", day, refreward.skill_id));

		// Only cash rewards write a count. Awake cleared the count label, so other reward kinds
		// show none.
		if (refreward.cash > 0)
		{
			label_no.text				= refreward.cash.ToString();
			sprite_img.spriteName		= "icon_reward_jewel";
		}
		else if (refreward.skill_id > 0)
		{
			sprite_img.spriteName		= RefSkillList.find(refreward.skill_id).icon_name;
		}
		else if (refreward.gacha_id > 0)
		{
			sprite_img.spriteName		= RefGacha.find(refreward.gacha_id).icon_name;
		}
	}
}
