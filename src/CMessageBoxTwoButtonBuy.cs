/*
 * Shows a purchase popup under UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_BUY with the player's current
 * cash, an item icon, a message and a price on the buy button. The static show opens the popup
 * through CUIManager and then calls refresh, which takes the icon and price either from a
 * store_list entry or from its own arguments. The buy and cancel buttons deactivate this object
 * and run callback_positive or callback_negative. The background, close button and back button
 * hide it through CUIManager and run no callback.
 */
#pragma warning disable 649

using System;
using UnityEngine;

public class CMessageBoxTwoButtonBuy : MonoBehaviour
{
    private UILabel     label_cash;
    private UISprite    sprite_icon;
    private UILabel     label_txt;

    private UILabel     label_positive_button_price;


    public static System.Action callback_negative = delegate { };
    public static System.Action callback_positive = delegate { };



    // Use this for initialization
    void Awake()
    {
        // Cash is read again on each refresh, so it shows the amount held when the popup opens.
        label_cash = this.transform.Find("jewel").GetComponent<UILabel>();

        sprite_icon = this.transform.Find("icon").GetComponent<UISprite>();

        label_txt = this.transform.Find("txt").GetComponent<UILabel>();
        // Removing UILocalize leaves the message text to refresh alone.
        Destroy(label_txt.GetComponent<UILocalize>());

        label_positive_button_price = this.transform.Find("b_money/no").GetComponent<UILabel>();


        CUIManager.add_button_event(this.transform.Find("bg").gameObject, this.gameObject, "on_close");
        CUIManager.add_button_event(this.transform.Find("button_cancel").gameObject, this.gameObject, "on_close");
        CUIManager.add_button_event(this.transform.Find("b_cancel").gameObject, this.gameObject, "on_cancel");
        CUIManager.add_button_event(this.transform.Find("b_money").gameObject, this.gameObject, "on_buy");
    }


    /// <summary>
    /// The icon and price come from the store_list entry at ref_store_list_idx, through its
    /// icon_name and buy_cash.
    /// </summary>
    public void refresh(int ref_store_list_idx, string message)
    {
        label_cash.text = CSingletonMonobehaviour<CDataManager>.Instance.user.account.cash.ToString();

        var ref_store = CSingletonMonobehaviour<CTableManager>.Instance.store_list[ref_store_list_idx];

        sprite_icon.spriteName = ref_store.icon_name;

        label_txt.text = message;

        label_positive_button_price.text = ref_store.buy_cash.ToString();
    }
    /// <summary>
    /// Works like the other refresh, but the icon and cost are passed in directly instead of being
    /// taken from store_list.
    /// </summary>
    public void refresh(string icon_name, int cost, string message)
    {
        label_cash.text = CSingletonMonobehaviour<CDataManager>.Instance.user.account.cash.ToString();

        sprite_icon.spriteName = icon_name;

        label_txt.text = message;

        label_positive_button_price.text = cost.ToString();
    }

    private void on_backbutton()
    {
        on_close();
    }
    private void on_close()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_BUY);
    }
    private void on_cancel()
    {
        // Deactivates the object directly, rather than calling CUIManager.hide as on_close does.
        this.gameObject.SetActive(false);
        callback_negative();

        // 추가 작업한 후 callback 객체를 초기화 시킴.
        // 이유 : 코루틴 처리시 주의! 콜백이 중복해서 들어가는 것에 대한 확실한 방어책이 필요함.
        callback_negative = delegate { };
    }
    /// <summary>
    /// Runs only from the "b_money" button, the one that shows the price.
    /// </summary>
    private void on_buy()
    {
        this.gameObject.SetActive(false);
        callback_positive();

        // 추가 작업한 후 callback 객체를 초기화 시킴.
        // 이유 : 코루틴 처리시 주의! 콜백이 중복해서 들어가는 것에 대한 확실한 방어책이 필요함.
        callback_positive = delegate { };
    }



    public static void show(int ref_store_list_idx, string message)
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_BUY);

        var component = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMessageBoxTwoButtonBuy>();
        component.refresh(ref_store_list_idx, message);
    }
    public static void show(string icon_name, int cost, string message)
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_BUY);

        var component = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMessageBoxTwoButtonBuy>();
        component.refresh(icon_name, cost, message);
    }
}
