/*
 * Lets the player choose the interface language from eleven buttons and highlights the one that
 * matches Localization.language. Awake binds the buttons and builds two color pairs. Each language
 * handler writes a language name into Localization.language and calls refresh, which paints every
 * button in the normal pair and then the matching one in the selected pair. show hides all other
 * UI first, so this popup replaces the option popup, and on_cancel returns there through
 * CPopupOption.show. One more button opens a mail draft that carries account and device details.
 */
using System;
using UnityEngine;

public class CPopupLanguage : MonoBehaviour
{
	/// <summary>
	/// Fill color for the button of the active language. This field and the three below are set
	/// only in Awake, so refresh depends on Awake having run first.
	/// </summary>
	private Color selected_button_color;

	private Color selected_label_color;

	/// <summary>
	/// Fill and text colors that every button is reset to before the active one is highlighted.
	/// </summary>
	private Color normal_button_color;

	private Color normal_label_color;

	void Awake()
	{
		CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_cancel");
		CUIManager.add_button_event(transform.Find("button_cancel").gameObject, gameObject, "on_cancel");
		// b_lan01 to b_lan11 each map to one handler. The button-to-language mapping lives both in
		// those handlers and in the chain in refresh, so adding a language means editing both
		// places.
		CUIManager.add_button_event(transform.Find("b_lan01").gameObject, gameObject, "on_language1");
		CUIManager.add_button_event(transform.Find("b_lan02").gameObject, gameObject, "on_language2");
		CUIManager.add_button_event(transform.Find("b_lan03").gameObject, gameObject, "on_language3");
		CUIManager.add_button_event(transform.Find("b_lan04").gameObject, gameObject, "on_language4");
		CUIManager.add_button_event(transform.Find("b_lan05").gameObject, gameObject, "on_language5");
		CUIManager.add_button_event(transform.Find("b_lan06").gameObject, gameObject, "on_language6");
		CUIManager.add_button_event(transform.Find("b_lan07").gameObject, gameObject, "on_language7");
		CUIManager.add_button_event(transform.Find("b_lan08").gameObject, gameObject, "on_language8");
		CUIManager.add_button_event(transform.Find("b_lan09").gameObject, gameObject, "on_language9");
		CUIManager.add_button_event(transform.Find("b_lan10").gameObject, gameObject, "on_language10");
		CUIManager.add_button_event(transform.Find("b_lan11").gameObject, gameObject, "on_language11");
		CUIManager.add_button_event(transform.Find("b_volunteer").gameObject, gameObject, "on_volunteer");
		// The colors are parsed from hex strings once here rather than on every refresh.
		selected_button_color = CMirotraUtility.hexToColor("FFC600FF");
		selected_label_color = CMirotraUtility.hexToColor("FFFFFFFF");
		normal_button_color = CMirotraUtility.hexToColor("FFFFFFFF");
		normal_label_color = CMirotraUtility.hexToColor("000000FF");
	}

	public void refresh()
	{
		// Every button is reset first so the one highlighted before does not keep its color when
		// the language changes. Without this reset, two buttons would end up highlighted.
		transform.Find("b_lan01").GetComponent<UISprite>().color = normal_button_color;
		transform.Find("b_lan02").GetComponent<UISprite>().color = normal_button_color;
		transform.Find("b_lan03").GetComponent<UISprite>().color = normal_button_color;
		transform.Find("b_lan04").GetComponent<UISprite>().color = normal_button_color;
		transform.Find("b_lan05").GetComponent<UISprite>().color = normal_button_color;
		transform.Find("b_lan06").GetComponent<UISprite>().color = normal_button_color;
		transform.Find("b_lan07").GetComponent<UISprite>().color = normal_button_color;
		transform.Find("b_lan08").GetComponent<UISprite>().color = normal_button_color;
		transform.Find("b_lan09").GetComponent<UISprite>().color = normal_button_color;
		transform.Find("b_lan10").GetComponent<UISprite>().color = normal_button_color;
		transform.Find("b_lan11").GetComponent<UISprite>().color = normal_button_color;
		transform.Find("b_lan01/Label").GetComponent<UILabel>().color = normal_label_color;
		transform.Find("b_lan02/Label").GetComponent<UILabel>().color = normal_label_color;
		transform.Find("b_lan03/Label").GetComponent<UILabel>().color = normal_label_color;
		transform.Find("b_lan04/Label").GetComponent<UILabel>().color = normal_label_color;
		transform.Find("b_lan05/Label").GetComponent<UILabel>().color = normal_label_color;
		transform.Find("b_lan06/Label").GetComponent<UILabel>().color = normal_label_color;
		transform.Find("b_lan07/Label").GetComponent<UILabel>().color = normal_label_color;
		transform.Find("b_lan08/Label").GetComponent<UILabel>().color = normal_label_color;
		transform.Find("b_lan09/Label").GetComponent<UILabel>().color = normal_label_color;
		transform.Find("b_lan10/Label").GetComponent<UILabel>().color = normal_label_color;
		transform.Find("b_lan11/Label").GetComponent<UILabel>().color = normal_label_color;
		// Names are compared with exact, case-sensitive equality and must match the strings the
		// on_language handlers write. A language that is not in this chain leaves every button in
		// the normal colors. The order runs from b_lan01 for Korean to b_lan11 for French.
		if (Localization.language == "Korean")
		{
			transform.Find("b_lan01").GetComponent<UISprite>().color = selected_button_color;
			transform.Find("b_lan01/Label").GetComponent<UILabel>().color = selected_label_color;
		}
		else if (Localization.language == "English")
		{
			transform.Find("b_lan02").GetComponent<UISprite>().color = selected_button_color;
			transform.Find("b_lan02/Label").GetComponent<UILabel>().color = selected_label_color;
		}
		else if (Localization.language == "Japanese")
		{
			transform.Find("b_lan03").GetComponent<UISprite>().color = selected_button_color;
			transform.Find("b_lan03/Label").GetComponent<UILabel>().color = selected_label_color;
		}
		else if (Localization.language == "ChineseSimplified")
		{
			transform.Find("b_lan04").GetComponent<UISprite>().color = selected_button_color;
			transform.Find("b_lan04/Label").GetComponent<UILabel>().color = selected_label_color;
		}
		else if (Localization.language == "ChineseTraditional")
		{
			transform.Find("b_lan05").GetComponent<UISprite>().color = selected_button_color;
			transform.Find("b_lan05/Label").GetComponent<UILabel>().color = selected_label_color;
		}
		else if (Localization.language == "Spanish")
		{
			transform.Find("b_lan06").GetComponent<UISprite>().color = selected_button_color;
			transform.Find("b_lan06/Label").GetComponent<UILabel>().color = selected_label_color;
		}
		else if (Localization.language == "Portuguese")
		{
			transform.Find("b_lan07").GetComponent<UISprite>().color = selected_button_color;
			transform.Find("b_lan07/Label").GetComponent<UILabel>().color = selected_label_color;
		}
		else if (Localization.language == "German")
		{
			transform.Find("b_lan08").GetComponent<UISprite>().color = selected_button_color;
			transform.Find("b_lan08/Label").GetComponent<UILabel>().color = selected_label_color;
		}
		else if (Localization.language == "Russian")
		{
			transform.Find("b_lan09").GetComponent<UISprite>().color = selected_button_color;
			transform.Find("b_lan09/Label").GetComponent<UILabel>().color = selected_label_color;
		}
		else if (Localization.language == "Indonesian")
		{
			transform.Find("b_lan10").GetComponent<UISprite>().color = selected_button_color;
			transform.Find("b_lan10/Label").GetComponent<UILabel>().color = selected_label_color;
		}
		else if (Localization.language == "French")
		{
			transform.Find("b_lan11").GetComponent<UISprite>().color = selected_button_color;
			transform.Find("b_lan11/Label").GetComponent<UILabel>().color = selected_label_color;
		}
	}

	public static void show()
	{
		// Hiding everything first means the option popup is closed while this one is open.
		// on_cancel reopens it.
		CSingletonMonobehaviour<CUIManager>.Instance.hide_all();
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_LANGUAGE);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupLanguage>().refresh();
	}

	private void on_backbutton()
	{
		on_cancel();
	}

	private void on_cancel()
	{
		Debug.Log("on_cancel");
		// Going back reopens the option popup instead of only hiding this one. CPopupOption.show
		// also runs its refresh, which pauses the game again.
		CPopupOption.show();
	}

	private void on_language1()
	{
		Debug.Log("on_language1 : Korean");
		// Setting the language and then calling refresh moves the highlight at once. Every
		// on_languageN handler repeats these two steps with its own name.
		Localization.language = "Korean";
		refresh();
	}

	private void on_language2()
	{
		Debug.Log("on_language2 : English");
		Localization.language = "English";
		refresh();
	}

	private void on_language3()
	{
		Debug.Log("on_language3 : Japanese");
		Localization.language = "Japanese";
		refresh();
	}

	private void on_language4()
	{
		Debug.Log("on_language4 : ChineseSimplified");
		Localization.language = "ChineseSimplified";
		refresh();
	}

	private void on_language5()
	{
		Debug.Log("on_language5 : ChineseTraditional");
		Localization.language = "ChineseTraditional";
		refresh();
	}

	private void on_language6()
	{
		Debug.Log("on_language6 : Spanish");
		Localization.language = "Spanish";
		refresh();
	}

	private void on_language7()
	{
		Debug.Log("on_language7 : Portuguese");
		Localization.language = "Portuguese";
		refresh();
	}

	private void on_language8()
	{
		Debug.Log("on_language8 : German");
		Localization.language = "German";
		refresh();
	}

	private void on_language9()
	{
		Debug.Log("on_language9 : Russian");
		Localization.language = "Russian";
		refresh();
	}

	private void on_language10()
	{
		Debug.Log("on_language10 : Indonesian");
		Localization.language = "Indonesian";
		refresh();
	}

	private void on_language11()
	{
		Debug.Log("on_language11 : French");
		Localization.language = "French";
		refresh();
	}

	private void on_volunteer()
	{
		Debug.Log("on_volunteer");
		// The body is one sentence and five blank lines, then a block between dashed rules. The
		// block lists the title, local time, user, guest and social IDs, app version, device model
		// and OS.
		string value = string.Empty;
		value += "I would like to help you translate a language.";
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
		string address = "contact@support.example";
		// EscapeURL form-encodes spaces as '+', which would show up literally in a mailto draft,
		// so each '+' is turned into %20. A real '+' in the text is already encoded as %2B, so the
		// replace leaves it alone. Example: 'a b' becomes 'a+b' and then 'a%20b'.
		string subject = global::UnityEngine.WWW.EscapeURL("LAST ZOMBIE - TRANSLATE").Replace("+", "%20");
		string body = global::UnityEngine.WWW.EscapeURL(value).Replace("+", "%20");
		// Opening the mailto URL hands the draft to the device's mail app; nothing is sent from
		// here.
		Application.OpenURL("mailto:" + address + "?subject=" + subject + "&body=" + body);
	}
}
