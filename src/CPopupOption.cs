/*
 * Runs the options popup: music and effect volume, alarm, Facebook login, rating, language, a
 * support mail, a flag popup, and restore and ranking buttons that start hidden. show hides other
 * UI, opens the popup and calls refresh, which rewrites the four state labels and pauses the game.
 * on_cancel sends REFRESH_UI and resumes the game, so the pause and the resume bracket the time
 * the options are open. Each setting handler changes a value in game_option, redraws its own label
 * and saves. The rating questions chain through two-button message boxes whose static callbacks
 * are replaced before each box is shown.
 */
using System;
using UnityEngine;

public class CPopupOption : MonoBehaviour
{
	private UILabel label_music;

	private UILabel label_effect;

	private UILabel label_alarm;

	private UILabel label_facebook;

	void Awake()
	{
		CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_cancel");
		CUIManager.add_button_event(transform.Find("button_cancel").gameObject, gameObject, "on_cancel");
		CUIManager.add_button_event(transform.Find("b_music").gameObject, gameObject, "on_music");
		CUIManager.add_button_event(transform.Find("b_effect").gameObject, gameObject, "on_sound");
		CUIManager.add_button_event(transform.Find("b_alram").gameObject, gameObject, "on_alram");
		CUIManager.add_button_event(transform.Find("b_facebook").gameObject, gameObject, "on_facebook");
		CUIManager.add_button_event(transform.Find("b_rateus").gameObject, gameObject, "on_rateus");
		CUIManager.add_button_event(transform.Find("b_language").gameObject, gameObject, "on_language");
		CUIManager.add_button_event(transform.Find("b_contact").gameObject, gameObject, "on_contact");
		CUIManager.add_button_event(transform.Find("b_restore").gameObject, gameObject, "on_restore");
		CUIManager.add_button_event(transform.Find("b_flag").gameObject, gameObject, "on_flag");
		CUIManager.add_button_event(transform.Find("b_flag (1)").gameObject, gameObject, "on_ranking");
		// The restore and ranking buttons are bound above but hidden here, so their handlers run
		// only if something reactivates those buttons.
		transform.Find("b_restore").gameObject.SetActive(value: false);
		transform.Find("b_flag (1)").gameObject.SetActive(value: false);
		// The labels are cached once so the refresh helpers and handlers can rewrite text without
		// searching the hierarchy each time.
		label_music = transform.Find("b_music").Find("Label").GetComponent<UILabel>();
		label_effect = transform.Find("b_effect").Find("Label").GetComponent<UILabel>();
		label_alarm = transform.Find("b_alram").Find("Label").GetComponent<UILabel>();
		label_facebook = transform.Find("b_facebook").Find("log").GetComponent<UILabel>();
	}

	public void refresh()
	{
		refresh_bgm_button_state();
		refresh_fx_button_state();
		refresh_alarm_button_state();
		refresh_facebook_button_state();
		// This pause pairs with game_resume in on_cancel. Each reopening through show pauses the
		// game again.
		CSingletonMonobehaviour<CGameManager>.Instance.game_pause();
	}

	private void refresh_bgm_button_state()
	{
		SOUND_VOLUME sound_bgm = CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_bgm;
		string result = string.Empty;
		// Each volume level picks a localized word that goes into the button's template. A value
		// outside the four levels puts in an empty string.
		if (sound_bgm == SOUND_VOLUME.High)
		{
			result = Localization.Get("label_high");
		}
		else if (sound_bgm == SOUND_VOLUME.Middle)
		{
			result = Localization.Get("label_middle");
		}
		else if (sound_bgm == SOUND_VOLUME.Low)
		{
			result = Localization.Get("label_low");
		}
		else if (sound_bgm == SOUND_VOLUME.Off)
		{
			result = Localization.Get("label_off");
		}
		label_music.text = string.Format(Localization.Get("popup_option/b_music/Label"), result);
	}

	private void refresh_fx_button_state()
	{
		SOUND_VOLUME sound_fx = CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_fx;
		string result = string.Empty;
		if (sound_fx == SOUND_VOLUME.High)
		{
			result = Localization.Get("label_high");
		}
		else if (sound_fx == SOUND_VOLUME.Middle)
		{
			result = Localization.Get("label_middle");
		}
		else if (sound_fx == SOUND_VOLUME.Low)
		{
			result = Localization.Get("label_low");
		}
		else if (sound_fx == SOUND_VOLUME.Off)
		{
			result = Localization.Get("label_off");
		}
		label_effect.text = string.Format(Localization.Get("popup_option/b_effect/Label"), result);
	}

	private void refresh_alarm_button_state()
	{
		// Same pattern with two states; any other value puts in an empty word.
		ALARM_STATE alarm = CSingletonMonobehaviour<CDataManager>.Instance.game_option.alarm;
		string result = string.Empty;
		if (alarm == ALARM_STATE.On)
		{
			result = Localization.Get("label_on");
		}
		else if (alarm == ALARM_STATE.Off)
		{
			result = Localization.Get("label_off");
		}
		label_alarm.text = string.Format(Localization.Get("popup_option/b_alram/Label"), result);
	}

	private void refresh_facebook_button_state()
	{
		// The 'log' label is visible only while a Facebook session is logged in.
		label_facebook.gameObject.SetActive(global::Facebook.Unity.FB.IsLoggedIn);
	}

	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide_all();
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_OPTION);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupOption>().refresh();
	}

	private void on_backbutton()
	{
		on_cancel();
	}

	public void on_cancel()
	{
		// REFRESH_UI is sent before the game resumes so the game screen picks up the settings
		// changed here.
		CSingletonMonobehaviour<CGameManager>.Instance.game_state_manager.send_state_message(GameStateDefine.MESSAGE.REFRESH_UI);
		CSingletonMonobehaviour<CGameManager>.Instance.game_resume();
	}

	private void on_music()
	{
		Debug.Log("on_music");
		SOUND_VOLUME sound_bgm = CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_bgm;
		// Each press steps one level down, from High to Middle to Low to Off, and Off wraps back
		// to High. Then the label, the music player and the saved data are updated, in that order.
		if (sound_bgm == SOUND_VOLUME.High)
		{
			CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_bgm = SOUND_VOLUME.Middle;
		}
		else if (sound_bgm == SOUND_VOLUME.Middle)
		{
			CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_bgm = SOUND_VOLUME.Low;
		}
		else if (sound_bgm == SOUND_VOLUME.Low)
		{
			CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_bgm = SOUND_VOLUME.Off;
		}
		else if (sound_bgm == SOUND_VOLUME.Off)
		{
			CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_bgm = SOUND_VOLUME.High;
		}
		refresh_bgm_button_state();
		CSingletonMonobehaviour<CGameManager>.Instance.bgm_manager.refresh();
		CSingletonMonobehaviour<CDataManager>.Instance.save();
	}

	private void on_sound()
	{
		Debug.Log("on_sound");
		SOUND_VOLUME sound_fx = CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_fx;
		if (sound_fx == SOUND_VOLUME.High)
		{
			CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_fx = SOUND_VOLUME.Middle;
		}
		else if (sound_fx == SOUND_VOLUME.Middle)
		{
			CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_fx = SOUND_VOLUME.Low;
		}
		else if (sound_fx == SOUND_VOLUME.Low)
		{
			CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_fx = SOUND_VOLUME.Off;
		}
		else if (sound_fx == SOUND_VOLUME.Off)
		{
			CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_fx = SOUND_VOLUME.High;
		}
		refresh_fx_button_state();
		// The effect volume is read back from the option just assigned, so this line must stay
		// after the change above.
		NGUITools.soundVolume = GameOption.sound_fx_volume();
		CSingletonMonobehaviour<CDataManager>.Instance.save();
	}

	private void on_alram()
	{
		Debug.Log("on_alram");
		ALARM_STATE alarm = CSingletonMonobehaviour<CDataManager>.Instance.game_option.alarm;
		// Switches between On and Off. Here the new state is only shown on the label and saved.
		if (alarm == ALARM_STATE.On)
		{
			CSingletonMonobehaviour<CDataManager>.Instance.game_option.alarm = ALARM_STATE.Off;
		}
		else if (alarm == ALARM_STATE.Off)
		{
			CSingletonMonobehaviour<CDataManager>.Instance.game_option.alarm = ALARM_STATE.On;
		}
		refresh_alarm_button_state();
		CSingletonMonobehaviour<CDataManager>.Instance.save();
	}

	private void on_facebook()
	{
		Debug.Log("on_facebook");
		// Logging out also runs on_cancel, which resumes the game, and clears the cached Facebook
		// pictures. Logging in only redraws the label once the login manager reports back.
		if (global::Facebook.Unity.FB.IsLoggedIn)
		{
			global::Facebook.Unity.FB.LogOut();
			on_cancel();
			CFacebookPicture.clear();
		}
		else
		{
			CSingletonMonobehaviour<FacebookLoginManager>.Instance.login(on_facebook_login_result);
		}
	}

	private void on_facebook_login_result(string access_token)
	{
		// The token is ignored. The label follows FB.IsLoggedIn, so a failed login leaves it
		// hidden.
		refresh_facebook_button_state();
	}

	private void on_rateus()
	{
		Debug.Log("on_rateus");
		// The negative callback leads to the review prompt and the positive one to the support
		// prompt. Both must be assigned before show because the box keeps them in shared static
		// fields.
		CMessageBoxTwoButton.callback_negative = delegate
		{
			rateus_go_review();
		};
		CMessageBoxTwoButton.callback_positive = delegate
		{
			rateus_go_cs();
		};
		string title = Localization.Get("popup_twobutton/title@vote");
		string text = Localization.Get("popup_twobutton/txt@vote");
		string label_positive = Localization.Get("button_yes");
		string label_negative = Localization.Get("button_no");
		CMessageBoxTwoButton.show(title, text, label_positive, label_negative);
	}

	private void rateus_go_review()
	{
		// These assignments replace the callbacks set by on_rateus. The negative callback opens
		// the store and the positive one does nothing.
		CMessageBoxTwoButton.callback_negative = delegate
		{
			CSingletonMonobehaviour<CGameManager>.Instance.enter_the_store();
		};
		CMessageBoxTwoButton.callback_positive = delegate
		{
		};
		string title = Localization.Get("popup_twobutton/title@review");
		string text = Localization.Get("popup_twobutton/txt@review");
		string label_positive = Localization.Get("button_ok");
		string label_negative = Localization.Get("button_cancel");
		CMessageBoxTwoButton.show(title, text, label_positive, label_negative);
	}

	private void rateus_go_cs()
	{
		// Same shape as the review prompt, except that the negative callback opens the support
		// mail draft.
		CMessageBoxTwoButton.callback_negative = delegate
		{
			on_contact();
		};
		CMessageBoxTwoButton.callback_positive = delegate
		{
		};
		string title = Localization.Get("popup_twobutton/title@cs");
		string text = Localization.Get("popup_twobutton/txt@cs");
		string label_positive = Localization.Get("button_ok");
		string label_negative = Localization.Get("button_cancel");
		CMessageBoxTwoButton.show(title, text, label_positive, label_negative);
	}

	private void on_language()
	{
		Debug.Log("on_language");
		CPopupLanguage.show();
		CSingletonMonobehaviour<CDataManager>.Instance.save();
	}

	private void on_contact()
	{
		Debug.Log("on_contact");
		// Builds the same information block as the volunteer mail in the language popup, minus the
		// opening sentence. It is escaped the same way, with form-encoded '+' turned into %20.
		string value = string.Empty;
		value += "\n\n\n\n\n";
		value += "------------- Do Not Delete ------------" + "\r\n";
		value = value + "Title : " + "LAST ZOMBIE" + "\r\n";
		value = value + "Time : " + DateTime.Now.ToString() + "\r\n";
		value = value + "UserID : " + CSingletonMonobehaviour<CDataManager>.Instance.user.account.user_idx + "\r\n";
		value = value + "GuestID : " + CSingletonMonobehaviour<CDataManager>.Instance.user.account.guest_id + "\r\n";
		value = value + "SocialID : " + CSingletonMonobehaviour<CDataManager>.Instance.user.account.social_id + "\r\n";
		value = value + "App Version : " + Application.version + "\r\n";
		value = value + "Device : " + SystemInfo.deviceModel + "\r\n";
		value = value + "OS Version : " + SystemInfo.operatingSystem + "\r\n";
		value += "-------------------------------------------";
		string address = "cs@support.example";
		string subject = global::UnityEngine.WWW.EscapeURL("LAST ZOMBIE - CS").Replace("+", "%20");
		string body = global::UnityEngine.WWW.EscapeURL(value).Replace("+", "%20");
		Application.OpenURL("mailto:" + address + "?subject=" + subject + "&body=" + body);
	}

	private void on_restore()
	{
		Debug.Log("on_restore");
		CSingletonMonobehaviour<CUnityServiceManager>.Instance.inapp.RestorePurchases();
	}

	private void on_flag()
	{
		// Unlike show, this opens the flag popup on top without hiding the options, and tells it
		// to redraw its current page.
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_FLAG);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupFlag>().refresh_current_page();
	}

	private void on_ranking()
	{
		CPopupRank.show();
	}
}
