/*
 * Daily attendance reward popup. Awake adds one CDailyGiftSlotUI for each login_bonus_reward entry
 * to the children img1, img2 and so on. show opens the popup only when the account flags a new
 * attendance day, and then refresh marks each slot up to attendance_day as attended.
 */
using UnityEngine;

public class CPopupDailyGift : MonoBehaviour
{
    private System.Collections.Generic.List<CDailyGiftSlotUI> slots;

    public CPopupDailyGift() {}

    void Awake()
    {
        this.slots = new System.Collections.Generic.List<CDailyGiftSlotUI>();
        // The slot count follows the table's Count, so the prefab needs an imgN child for each
        // entry; otherwise Find returns null and the .gameObject access throws.
        for (int i = 0; i < CSingletonMonobehaviour<CTableManager>.Instance.login_bonus_reward.Count; ++i)
        {
            this.slots.Add(this.transform.Find(string.Format("img{0}", i + 1)).gameObject.AddComponent<CDailyGiftSlotUI>());
        }
        CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_close");
        CUIManager.add_button_event(transform.Find("b_exit").gameObject, gameObject, "on_close");
    }

    public void refresh()
    {
        int current_day = CSingletonMonobehaviour<CDataManager>.Instance.user.account.attendance_day;
        for (int i = 0; i < this.slots.Count; ++i)
        {
            // Slots are numbered from 1 and that number is the reward table key. With
            // attendance_day 3, slots 1 to 3 get is_attendance true and slot 4 onward gets false.
            int slot_idx = i + 1;
            bool is_attendance = (slot_idx <= current_day);
            this.slots[i].refresh(CSingletonMonobehaviour<CTableManager>.Instance.login_bonus_reward[slot_idx], is_attendance, slot_idx);
        }
    }

    private void on_close()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_DAILYGIFT);
    }

    public static void show()
    {
        // If newday_attendance is anything other than 1, the popup stays closed and refresh is not
        // called.
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.account.newday_attendance == 1)
        {
            CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_DAILYGIFT);
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupDailyGift>().refresh();
        }
    }

    private void on_backbutton()
    {
        on_close();
    }
}
