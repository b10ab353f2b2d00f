/*
 * Expedition entry popup. Its stage image depends on the local day of the week, and its expedition
 * button swaps it for the expedition start popup.
 */
using System;
using UnityEngine;

public class CPopupExpedition : MonoBehaviour
{
	private UISprite stage_img;

	private void Awake()
	{
		CUIManager.add_button_event(this.transform.Find("b_expedition").gameObject, base.gameObject, "on_expedition");
		CUIManager.add_button_event(this.transform.Find("bg").gameObject, base.gameObject, "close");
		CUIManager.add_button_event(this.transform.Find("b_exit").gameObject, base.gameObject, "close");
		this.stage_img = this.transform.Find("img").GetComponent<UISprite>();
	}

	public void refresh()
	{
		// DateTime.Today uses the device's local date. Sunday to Tuesday show img_stage2,
		// Wednesday shows img_stage1, and Thursday to Saturday show img_stage3.
		switch (DateTime.Today.DayOfWeek)
		{
		case DayOfWeek.Sunday:
			this.stage_img.spriteName = "img_stage2";
			break;
		case DayOfWeek.Monday:
			this.stage_img.spriteName = "img_stage2";
			break;
		case DayOfWeek.Tuesday:
			this.stage_img.spriteName = "img_stage2";
			break;
		case DayOfWeek.Wednesday:
			this.stage_img.spriteName = "img_stage1";
			break;
		case DayOfWeek.Thursday:
			this.stage_img.spriteName = "img_stage3";
			break;
		case DayOfWeek.Friday:
			this.stage_img.spriteName = "img_stage3";
			break;
		case DayOfWeek.Saturday:
			this.stage_img.spriteName = "img_stage3";
			break;
		}
	}

	/// <summary>
	/// show opens the popup and then refreshes it, so the image is recomputed every time it opens.
	/// </summary>
	public static void show()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_EXPEDITION);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupExpedition>().refresh();
	}

	private void close()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_EXPEDITION);
	}

	private void on_expedition()
	{
		// The start popup's refresh fills its reward preview before this popup is hidden.
		CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_EXPEDITION_START);
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupExpeditionStart>().refresh();
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_EXPEDITION);
	}

	private void on_backbutton()
	{
		this.close();
	}
}
