/*
 * Shows the gold earned while the game was away and offers three ways to claim it. The player can
 * take it as is, take ten times the amount after a rewarded video, or take ten times the amount by
 * spending an ad-skip credit through the server. Awake caches the gold label and both ad buttons,
 * and refresh shows exactly one of the two buttons. Every claim goes through add_offtime_gold,
 * which pays out the pool, saves and empties it.
 */
using UnityEngine;
using GameServer.Models.Account;

public class CPopupMoney : MonoBehaviour
{
	private UILabel label_gold;

	private GameObject button_ad;

	private GameObject button_ad_skip;

	void Awake()
	{
		CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_exit");
		CUIManager.add_button_event(transform.Find("b_ad").gameObject, gameObject, "on_ad");
		CUIManager.add_button_event(transform.Find("b_quick").gameObject, gameObject, "on_ad_skip");
		CUIManager.add_button_event(transform.Find("b_ok").gameObject, gameObject, "on_ok");
		label_gold = transform.Find("txt2").GetComponent<UILabel>();
		button_ad = transform.Find("b_ad").gameObject;
		button_ad_skip = transform.Find("b_quick").gameObject;
	}

	private void refresh()
	{
		label_gold.text = CCurrencyConverter.get_currency_into_string(CSingletonMonobehaviour<CGameManager>.Instance.local_offtime_manager.gold);
		int ad_skip_count = CSingletonMonobehaviour<CDataManager>.Instance.user.account.ad_skip_count;
		// Example: with a count of 3, the quick button shows with 3 placed into the localized
		// template and the video button hides. With 0 or less, only the video button shows.
		if (ad_skip_count > 0)
		{
			button_ad_skip.transform.Find("txt (1)").GetComponent<UILabel>().text = string.Format(Localization.Get("popup_ad/b_quick/txt (1)"), ad_skip_count);
			button_ad_skip.SetActive(true);
			button_ad.SetActive(false);
		}
		else
		{
			button_ad_skip.SetActive(false);
			button_ad.SetActive(true);
		}
	}

	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_MONEY);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupMoney>().refresh();
	}

	private void on_backbutton()
	{
		on_exit();
	}

	private void on_exit()
	{
		Debug.Log("on_exit");
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_MONEY);
	}

	private void on_ad()
	{
		Debug.Log("on_ad");
		if (CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready())
		{
			// The static callback is set before the video starts so it is in place when the result
			// arrives. On failure nothing is paid and the popup stays open.
			CVideoAdManager.OnRewardedVideoFinished = delegate(bool is_success)
			{
				Debug.Log("done : " + is_success);
				if (is_success)
				{
					add_offtime_gold(10f);
					on_exit();
					CAnalyticsManager.v2_video_ads("offline_gold");
				}
			};
			CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad();
		}
		else
		{
			// Empty handlers replace whatever an earlier message box left in these shared static
			// fields.
			CMessageBoxOneButton.callback_negative = delegate
			{
			};
			CMessageBoxOneButton.callback_positive = delegate
			{
			};
			string title = Localization.Get("popup_onebutton/title@lack_ad");
			string text = Localization.Get("popup_onebutton/txt@lack_ad");
			string label_positive = Localization.Get("button_ok");
			CMessageBoxOneButton.show(title, text, label_positive);
		}
	}

	private void on_ad_skip()
	{
		Debug.Log("on_ad_skip");
		// Gold is paid only inside the server callback, once the skip credit has been used. The
		// response object is not read.
		CMirotraApiSender.use_ad_skip(delegate(DecreaseAdSkipCountAck response)
		{
			add_offtime_gold(10f);
			on_exit();
			CAnalyticsManager.v2_video_ads("offline_gold_skip");
		});
	}

	private void on_ok()
	{
		Debug.Log("on_ad");
		add_offtime_gold(1f);
		on_exit();
	}

	private void add_offtime_gold(float ratio)
	{
		// Example: a pool of 250 with ratio 10 adds 2500 gold. Setting the pool to zero afterwards
		// stops the same offline gold from being claimed twice.
		double gold = CSingletonMonobehaviour<CGameManager>.Instance.local_offtime_manager.gold * ratio;
		CSingletonMonobehaviour<CDataManager>.Instance.user.add_gold(gold);
		CSingletonMonobehaviour<CDataManager>.Instance.save();
		CSingletonMonobehaviour<CGameManager>.Instance.local_offtime_manager.gold = 0.0;
	}
}
