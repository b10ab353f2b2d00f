/*
 * Shows a gift popup that offers a life bonus and grenade bonuses in several amounts, each bound
 * to its own handler in Awake. show opens the popup, then refresh picks which life gauge variant
 * is visible from the player's current stage.
 */
using UnityEngine;

public class CPopupGift : MonoBehaviour
{
	void Awake()
	{
		CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_cancel");
		CUIManager.add_button_event(transform.Find("button_cancel").gameObject, gameObject, "on_cancel");
		CUIManager.add_button_event(transform.Find("b_bonus_grenade/b_ok").gameObject, gameObject, "on_ok");
		CUIManager.add_button_event(transform.Find("b_bonus_life/b_ok").gameObject, gameObject, "on_ok");
		CUIManager.add_button_event(transform.Find("b_bonus_life/gage/lifegauge (5)").gameObject, gameObject, "on_ok_life");
		CUIManager.add_button_event(transform.Find("b_bonus_grenade/gage/x1/lifegauge (5)").gameObject, gameObject, "on_ok_grenade_1");
		CUIManager.add_button_event(transform.Find("b_bonus_grenade/gage/x3/lifegauge (5)").gameObject, gameObject, "on_ok_grenade_3");
		CUIManager.add_button_event(transform.Find("b_bonus_grenade/gage/x5/lifegauge (5)").gameObject, gameObject, "on_ok_grenade_5");
	}

	public void refresh()
	{
		// Stages that divide evenly by ten, such as 20, show x2 and txt. Other stages, such as 15,
		// show x1 and txt (1). Stage 0 also counts as a tenth stage.
		bool is_tenth_stage = CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage % 10 == 0;
		transform.Find("b_bonus_life/gage/x1").gameObject.SetActive(!is_tenth_stage);
		transform.Find("b_bonus_life/gage/x2").gameObject.SetActive(is_tenth_stage);
		transform.Find("b_bonus_life/gage/txt").gameObject.SetActive(is_tenth_stage);
        transform.Find("b_bonus_life/gage/txt (1)").gameObject.SetActive(!is_tenth_stage);
    }

	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_GIFT);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupGift>().refresh();
	}
}
