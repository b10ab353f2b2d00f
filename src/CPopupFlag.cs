/*
 * Lets the player choose a national flag from pages of twenty buttons and sends the choice to the
 * server. CPopupFlag pages through the flag table, fills CFlagSlotUI buttons and preselects the
 * player's current flag. A touched button reports back to CPopupFlag.on_touch, which moves the
 * highlight and the selected flag. Confirming always asks a question first, and only the positive
 * answer calls on_change. show_by_condition opens the popup only when GameOption.is_ranking_opened
 * is false and the player has no flag.
 */
using UnityEngine;
using System.Collections.Generic;
using GameServer.Models.Account;

public class CFlagSlotUI : MonoBehaviour {

	UISprite sprite_body;
	UILabel label_country;
	UISprite sprite_flag;

	/// <summary>
	/// Table row this button is showing. refresh sets it, and it is kept while the button is
	/// hidden.
	/// </summary>
	public RefNationalFlag refflag {
		get;
		private set;
	}

	void Awake()
	{
		sprite_body = GetComponent<UISprite>();
		label_country = transform.Find("Label").GetComponent<UILabel>();
		sprite_flag = transform.Find("flag").GetComponent<UISprite>();

		CUIManager.add_button_event(gameObject, gameObject, "on_touch");
	}
	
	public void refresh(RefNationalFlag refflag)
	{
		this.refflag = refflag;

		label_country.text = refflag.text;
		sprite_flag.spriteName = refflag.resource;
	}

	void on_touch()
	{
		// The button does not handle the touch itself; the popup's on_touch decides the selection
		// across all twenty buttons.
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupFlag>().on_touch(this);
	}

	public void selected()
	{
		sprite_body.color = CMirotraUtility.hexToColor("FFC600FF");
		label_country.color = Color.white;
	}

	public void deselected()
	{
		sprite_body.color = Color.white;
		label_country.color = Color.black;
	}
}

public class CPopupFlag : MonoBehaviour {

	/// <summary>
	/// Zero-based index of the page shown, changed by on_left, on_right and refresh.
	/// </summary>
	int current_page_index;
	/// <summary>
	/// Flag that confirming would apply. It must be non-null before refresh_button or on_change
	/// run, because both throw otherwise.
	/// </summary>
	RefNationalFlag ref_selected_flag;
	List<CFlagSlotUI> slots;
	int count_per_page = 20;

	GameObject button_ok;
	UIButton button_gray;

	void Awake()
	{
		slots = new List<CFlagSlotUI>();
		
		for (int i = 0; i < count_per_page; ++i) {
			// Buttons are found as b_flag01 through b_flag20, one-based and zero-padded to two
			// digits, so slots[0] is b_flag01.
			CFlagSlotUI slot = transform.Find(string.Format("b_flag{0:D2}", (i+1))).gameObject.AddComponent<CFlagSlotUI>();
			slots.Add(slot);
		}

		button_ok = transform.Find("b_ok").gameObject;
		button_gray = transform.Find("b_ok_gray").GetComponent<UIButton>();

		CUIManager.add_button_event(transform.Find("b_left").gameObject, gameObject, "on_left");
		CUIManager.add_button_event(transform.Find("b_right").gameObject, gameObject, "on_right");
		CUIManager.add_button_event(button_ok, gameObject, "on_ok");
		CUIManager.add_button_event(transform.Find("button_cancel").gameObject, gameObject, "on_cancel");
		CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_cancel");
	}

	void close()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_FLAG);
	}

	void on_backbutton()
	{
		on_cancel();
	}

	void on_cancel()
	{
		close();
	}

	void on_ok()
	{
		// A flag value of 0 or below means none has been chosen yet, so the first choice gets a
		// plain yes/no question. A later change shows the purchase prompt for a fixed store
		// product.
		if (CSingletonMonobehaviour<CDataManager>.Instance.user.account.national_flag <= 0) {
			string title = Localization.Get("popup_twobutton/title@question");;
			string txt = Localization.Get("popup_twobutton/txt@question");;
			string button_ok = Localization.Get("button_ok");
			string button_cancel = Localization.Get("button_cancel");

			// The message box callbacks are static fields, so each confirmation replaces the
			// handlers an earlier one set. The empty handlers clear any old ones.
			CMessageBoxTwoButton.callback_positive = () => {
				on_change();
			};
			
			CMessageBoxTwoButton.callback_negative = () => {
			};

			CMessageBoxTwoButton.callback_close = () => {
			};
			
			CMessageBoxTwoButton.show(title, txt, button_cancel, button_ok);
		} else {
			string txt = Localization.Get("popup_twobutton/txt@question");;

			CMessageBoxTwoButtonBuy.callback_positive = () => {
				on_change();
			};
			
			CMessageBoxTwoButtonBuy.callback_negative = () => {
			};

			RefStoreList store_product = RefStoreList.find(10004);
			CMessageBoxTwoButtonBuy.show(store_product.icon_name, store_product.buy_cash, txt);
		}
	}

	void on_change()
	{
		if (ref_selected_flag == null) {
			throw new System.Exception("Selected flag is null.");
		}

		// The popup closes before the request goes out, and on_flag_changed hides the same state
		// again when the reply comes.
		close();

		CMirotraApiSender.change_flag(ref_selected_flag.idx, on_flag_changed);
	}

	void on_flag_changed(ChangeFlagAck ack)
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_FLAG);
	}

	void on_left()
	{
		if (current_page_index <= 0) {
			return;
		}

		current_page_index--;

		refresh(current_page_index);
	}

	void on_right()
	{
		if (CSingletonMonobehaviour<CTableManager>.Instance.national_flags.Count <= 0) {
			return;
		}

		// Worked case: with 45 flags the last page is (45 - 1) / 20 = 2, so pages 0, 1 and 2 exist
		// and on_right stops at 2.
		int max_page_index = (CSingletonMonobehaviour<CTableManager>.Instance.national_flags.Count - 1) / count_per_page;
		if (current_page_index >= max_page_index) {
			return;
		}
		
		current_page_index++;

		refresh(current_page_index);
	}

	void clear()
	{
		for (int i = 0; i < slots.Count; ++i) {
			slots[i].gameObject.SetActive(false);
		}
	}

	public void refresh_current_page()
	{
		int page_index = find_page_index(CSingletonMonobehaviour<CDataManager>.Instance.user.account.national_flag);
		refresh(page_index);
	}

	bool is_selected_mine()
	{
		return CSingletonMonobehaviour<CDataManager>.Instance.user.account.national_flag == ref_selected_flag.idx;
	}

	void refresh_button()
	{
		if (ref_selected_flag == null) {
			throw new System.Exception("selected flag is null!!");
		}

		// When the selection is the flag the player already has, the OK button is swapped for the
		// gray one, which has no event bound, so the same flag cannot be confirmed.
		if (is_selected_mine()) {
			button_ok.gameObject.SetActive(false);
			button_gray.gameObject.SetActive(true);
		} else {
			button_ok.gameObject.SetActive(true);
			button_gray.gameObject.SetActive(false);
		}
	}

	void refresh(int page)
	{
		// All buttons are hidden first, so a short last page shows none of the previous page's
		// buttons.
		clear();

		if (CSingletonMonobehaviour<CTableManager>.Instance.national_flags.Count <= 0) {
			return;
		}

		current_page_index = page;
		
		int begin = current_page_index * count_per_page;
		int end = begin + count_per_page - 1;

		// Worked case: page 2 of 45 flags gives begin 40 and end 59, and end is clamped to 44.
		// Buttons 0 to 4 then show flags 40 to 44, and the other fifteen stay hidden.
		begin = Mathf.Clamp(begin, 0, CSingletonMonobehaviour<CTableManager>.Instance.national_flags.Count - 1);
		end = Mathf.Clamp(end, 0, CSingletonMonobehaviour<CTableManager>.Instance.national_flags.Count - 1);
		
		int slot_index = 0;
		for (int i = begin; i <= end; ++i) {
			slots[slot_index].gameObject.SetActive(true);
			slots[slot_index].refresh(CSingletonMonobehaviour<CTableManager>.Instance.national_flags[i]);
			slots[slot_index].deselected();
			slot_index ++;
		}

		// After filling, the player's current flag is selected if it is on this page; otherwise
		// find falls back to the first button.
		int flag = CSingletonMonobehaviour<CDataManager>.Instance.user.account.national_flag;
		select(find(flag));
	}

	void select(CFlagSlotUI slot)
	{
		ref_selected_flag = slot.refflag;

		slot.selected();

		refresh_button();
	}

	/// <summary>
	/// Returns the shown button for a flag idx, or slots[0] when none matches.
	/// </summary>
	CFlagSlotUI find(int flag)
	{
		// Hidden slots keep the refflag from an earlier page (or have none yet), so only the
		// slots shown on this page can match.
		CFlagSlotUI item = slots.Find((CFlagSlotUI obj) => {
			return obj.gameObject.activeSelf && obj.refflag.idx == flag;
		});

		if (item == null) {
			return slots[0];
		} else {
			return item;
		}
	}

	int find_page_index(int flag)
	{
		RefNationalFlag item = RefNationalFlag.find(flag);
		if (item == null) {
			return 0;
		}

		// The page comes from the flag's idx, not from its position in the list: idx 21 gives (21
		// - 1) / 20 = page 1, and an unknown flag gives page 0.
		return (item.idx - 1) / count_per_page;
	}

	public void on_touch(CFlagSlotUI slot)
	{
		ref_selected_flag = slot.refflag;

		// Every other button is deselected, and the touched one goes through select, which also
		// swaps the OK and gray buttons.
		for (int i = 0; i < slots.Count; ++i) {
			if (slots[i] == slot) {
				select(slots[i]);
			} else {
				slots[i].deselected();
			}
		}
	}

	public static void show_by_condition()
	{
		if (GameOption.is_ranking_opened()) {
			return;
		}

		if (CSingletonMonobehaviour<CDataManager>.Instance.user.account.national_flag > 0) {
			return;
		}

		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_FLAG);

		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupFlag>().refresh_current_page();
	}
}
