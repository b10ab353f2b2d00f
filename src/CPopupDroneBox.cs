/*
 * Drone box popup that offers a reward for watching a video ad. refresh reads the advertising
 * entry named by the account's dronebox and shows either a diamond reward or a skill reward. While
 * the account has skip uses left, a skip button takes the place of the ad button. Closing always
 * goes through on_cancel, which hides the popup and also calls CDroneManager.cancel, even after a
 * reward has been taken.
 */
using System;
using UnityEngine;

public class CPopupDroneBox : MonoBehaviour
{
	private UISprite item_icon;
	private UILabel desc;
	private UIButton button_cancel;
	private UIButton button_ad;
	private UIButton button_ad_skip;

	private void Awake()
	{
		this.item_icon = this.transform.Find("item").GetComponent<UISprite>();
		this.desc = this.transform.Find("txt").GetComponent<UILabel>();
        // UILocalize is removed so that the reward text formatted in refresh stays in this label.
        UnityEngine.Object.Destroy(this.desc.GetComponent<UILocalize>());
		this.button_cancel = this.transform.Find("b_cancel").GetComponent<UIButton>();
		this.button_ad = this.transform.Find("b_ad").GetComponent<UIButton>();
		this.button_ad_skip = this.transform.Find("b_quick").GetComponent<UIButton>();
		CUIManager.add_button_event(this.transform.Find("bg").gameObject, base.gameObject, "on_cancel");
		CUIManager.add_button_event(this.transform.Find("b_exit").gameObject, base.gameObject, "on_cancel");
		CUIManager.add_button_event(this.transform.Find("b_cancel").gameObject, base.gameObject, "on_cancel");
		CUIManager.add_button_event(this.button_cancel.gameObject, base.gameObject, "on_cancel");
		CUIManager.add_button_event(this.button_ad.gameObject, base.gameObject, "on_ad");
		CUIManager.add_button_event(this.button_ad_skip.gameObject, base.gameObject, "on_ad_skip");
	}

	public void refresh()
	{
		int ref_adv_idx = CSingletonMonobehaviour<CDataManager>.Instance.user.account.dronebox.ref_adv_idx;
		RefAdvertising ref_advertising = CSingletonMonobehaviour<CTableManager>.Instance.advertising[ref_adv_idx];
		string icon_name = string.Empty;
		string reward_text = string.Empty;
		// A positive reward_cash takes priority. Otherwise the entry is treated as a skill reward,
		// and reward_skill is looked up in RefSkillList.
		if (ref_advertising.reward_cash > 0)
		{
			icon_name = "icon_reward_jewel";
			reward_text = string.Format("{0} {1}", Localization.Get("monetary_diamond"), ref_advertising.reward_cash);
		}
		else
		{
			RefSkillList ref_skill = RefSkillList.find(ref_advertising.reward_skill);
			icon_name = ref_skill.icon_name;
			reward_text = Localization.Get(ref_skill.description_name);
		}
		this.item_icon.spriteName = icon_name;
		this.desc.text = string.Format(Localization.Get("popup_ad/txt"), reward_text);
		int ad_skip_count = CSingletonMonobehaviour<CDataManager>.Instance.user.account.ad_skip_count;
		// With ad_skip_count 3, the skip button is shown with its label formatted from 3 and the
		// ad button is hidden; at 0, only the ad button is shown.
		if (0 < ad_skip_count)
		{
			this.button_ad_skip.transform.Find("txt (1)").GetComponent<UILabel>().text = string.Format(Localization.Get("popup_ad/b_quick/txt (1)"), ad_skip_count);
			this.button_ad_skip.gameObject.SetActive(true);
			this.button_ad.gameObject.SetActive(false);
		}
		else
		{
			this.button_ad_skip.gameObject.SetActive(false);
			this.button_ad.gameObject.SetActive(true);
		}
	}

	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_DRONE_BOX);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupDroneBox>().refresh();
	}

	private void on_cancel()
	{
		Debug.Log("on_cancel");
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_DRONE_BOX);
		CSingletonMonobehaviour<CDroneManager>.Instance.cancel();
	}

	private void on_ad()
	{
		Debug.Log("on_ad");
		if (CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready())
		{
			// The static callback is reassigned on every press, so only the most recent handler
			// receives the video result.
			CVideoAdManager.OnRewardedVideoFinished = delegate(bool is_success)
			{
				Debug.Log("done : " + is_success);
				if (is_success)
				{
					// A finished video grants the box with take_dronebox(false), while the skip
					// path passes true. A failed video cancels the drone instead.
					CSingletonMonobehaviour<CDroneManager>.Instance.take_dronebox(false);
					CAnalyticsManager.v2_video_ads("drone");
				}
				else
				{
					CSingletonMonobehaviour<CDroneManager>.Instance.cancel();
				}
				this.on_cancel();
			};
			CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad();
		}
		else
		{
			// When no ad is ready, both message box callbacks are set to empty delegates, so
			// dismissing the box leaves this popup open for another try.
			CMessageBoxOneButton.callback_negative = delegate()
			{
			};
			CMessageBoxOneButton.callback_positive = delegate()
			{
			};
			string title = Localization.Get("popup_onebutton/title@lack_ad");
			string desc = Localization.Get("popup_onebutton/txt@lack_ad");
			string btn_ok = Localization.Get("button_ok");
			CMessageBoxOneButton.show(title, desc, btn_ok);
		}
	}

	private void on_ad_skip()
	{
		Debug.Log("on_ad_skip");
		CSingletonMonobehaviour<CDroneManager>.Instance.take_dronebox(true);
		CAnalyticsManager.v2_video_ads("drone_skip");
		this.on_cancel();
	}

	private void on_backbutton()
	{
		this.on_cancel();
	}
}
