/*
 * Drives an exit confirmation popup whose buttons change with the player's bomb stock and with
 * whether a bomb is already in use. Awake binds every button to a handler name, including buttons
 * in groups that may be hidden. show opens the popup through the UI manager and then calls
 * refresh, which turns the groups on or off from the data manager's current values.
 */
using UnityEngine;

public class CPopupExit : MonoBehaviour
{
	void Awake()
	{
		// The backdrop and the cancel button both go to on_cancel. Handlers are bound by name
		// strings, so each string must match the name of the receiving method.
		CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_cancel");
		CUIManager.add_button_event(transform.Find("button_cancel").gameObject, gameObject, "on_cancel");
		CUIManager.add_button_event(transform.Find("b_nobomb/b_ok").gameObject, gameObject, "on_ok");
		CUIManager.add_button_event(transform.Find("b_bomb/b_nobomb/b_ok").gameObject, gameObject, "on_ok");
		CUIManager.add_button_event(transform.Find("b_bomb/b_bomb_use/b_ok").gameObject, gameObject, "on_ok_bomb");
		CUIManager.add_button_event(transform.Find("b_nobomb/b_shop").gameObject, gameObject, "on_shop");
		CUIManager.add_button_event(transform.Find("b_bomb/b_bomb_use/b_shop").gameObject, gameObject, "on_shop");
		CUIManager.add_button_event(transform.Find("b_bomb/b_nobomb/b_shop").gameObject, gameObject, "on_shop");
	}

	/// <summary>
	/// Only the b_bomb group appears while the player owns at least one bomb. Inside it, b_bomb_use
	/// appears only while no bomb is in use yet (use_bomb equals CONSTANTS.NONE), and b_nobomb
	/// otherwise.
	/// </summary>
	public void refresh()
	{
		// Example: with 2 bombs and use_bomb at NONE, b_bomb and b_bomb_use show and both b_nobomb
		// groups hide. With 0 bombs, only the outer b_nobomb shows.
		transform.Find("b_bomb").gameObject.SetActive(CSingletonMonobehaviour<CDataManager>.Instance.user.account.item_bomb_count > 0);
		transform.Find("b_bomb/b_bomb_use").gameObject.SetActive(CSingletonMonobehaviour<CDataManager>.Instance.game_data.use_bomb == CONSTANTS.NONE);
		transform.Find("b_bomb/b_nobomb").gameObject.SetActive(CSingletonMonobehaviour<CDataManager>.Instance.game_data.use_bomb != CONSTANTS.NONE);
		transform.Find("b_nobomb").gameObject.SetActive(CSingletonMonobehaviour<CDataManager>.Instance.user.account.item_bomb_count == 0);
	}

	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_EXIT);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupExit>().refresh();
	}
}
