/*
 * Asks the player for a store rating. show opens the popup, clears can_request_review, saves and
 * stops game time with Time.timeScale 0. Cancel hides the popup and restores time, and ok does the
 * same before opening the store.
 */
using UnityEngine;

public class CPopupRate : MonoBehaviour
{
	void Awake()
	{
		CUIManager.add_button_event(transform.Find("b_cancel").gameObject, gameObject, "on_cancel");
		CUIManager.add_button_event(transform.Find("b_ok").gameObject, gameObject, "on_ok");
	}

	private void refresh()
	{
		// The flag is cleared as soon as the popup opens, so cancelling still counts as having
		// asked.
		CSingletonMonobehaviour<CDataManager>.Instance.game_data.can_request_review = false;
		CSingletonMonobehaviour<CDataManager>.Instance.save();
		Time.timeScale = 0f;
	}

	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_RATE);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupRate>().refresh();
	}

	private void on_backbutton()
	{
		on_cancel();
	}

	private void on_cancel()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_RATE);
		Time.timeScale = 1f;
	}

	private void on_ok()
	{
		on_cancel();
		CSingletonMonobehaviour<CGameManager>.Instance.enter_the_store();
	}
}
