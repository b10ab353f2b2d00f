/*
 * Full list of expedition ranking reward tiers. Awake binds one slot per row of
 * expedition_reward_ranking to the children equipment/slot01, slot02 and so on, in the table's
 * enumeration order. refresh then redraws each slot's reward text.
 */
using System.Collections.Generic;
using UnityEngine;

public class CPopupExpeditionPrize : MonoBehaviour
{
	private List<CExpeditionPrizeSlotUI> slots;

	private void Awake()
	{
		this.slots = new List<CExpeditionPrizeSlotUI>();
		Transform equipment = base.transform.Find("equipment");
		int slot_number = 1;
		foreach (KeyValuePair<int, RefExpeditionRewardRanking> current in CSingletonMonobehaviour<CTableManager>.Instance.expedition_reward_ranking)
		{
			// D2 pads the number to two digits, so the third entry looks for "slot03". The prefab
			// needs one such child for each table row.
			string name = string.Format("slot{0:D2}", slot_number);
			CExpeditionPrizeSlotUI slot = equipment.Find(name).gameObject.AddComponent<CExpeditionPrizeSlotUI>();
			slot.initialize(current.Value);
			slot_number++;
			this.slots.Add(slot);
		}
		CUIManager.add_button_event(base.transform.Find("bg").gameObject, base.gameObject, "on_exit");
		CUIManager.add_button_event(equipment.Find("b_exit").gameObject, base.gameObject, "on_exit");
	}

	public void refresh()
	{
		foreach (CExpeditionPrizeSlotUI current in this.slots)
		{
			current.refresh();
		}
	}

	private void on_exit()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_EXPEDITION_PRIZE);
	}

	private void on_backbutton()
	{
		this.on_exit();
	}
}
