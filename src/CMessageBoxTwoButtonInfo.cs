/*
 * Shows a two-button confirm popup under UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_INFO with a title, a
 * main message, a second message in the "info" label and two button captions. The static show
 * opens it through CUIManager and then calls refresh on the component. The cancel and OK buttons
 * hide it and run callback_negative or callback_positive. The background, close button and back
 * button only hide it.
 */
#pragma warning disable 649

using System;
using UnityEngine;

public class CMessageBoxTwoButtonInfo : MonoBehaviour
{
    private UILabel     label_title;
    private UILabel     label_txt;
    private UILabel     label_info;

    private UILabel     label_negative_button;
    private UILabel     label_positive_button;


    public static System.Action callback_negative = delegate { };
    public static System.Action callback_positive = delegate { };



    // Use this for initialization
    void Awake()
    {
        label_title = this.transform.Find("title").GetComponent<UILabel>();
        label_txt = this.transform.Find("txt").GetComponent<UILabel>();
        label_info = this.transform.Find("info").GetComponent<UILabel>();

        label_negative_button = this.transform.Find("b_cancel/Label").GetComponent<UILabel>();
        label_positive_button = this.transform.Find("b_ok/Label").GetComponent<UILabel>();


        // These two close the popup without a callback, so neither callback runs when it is
        // dismissed this way.
        CUIManager.add_button_event(this.transform.Find("bg").gameObject, this.gameObject, "on_close");
        CUIManager.add_button_event(this.transform.Find("button_cancel").gameObject, this.gameObject, "on_close");
        CUIManager.add_button_event(this.transform.Find("b_cancel").gameObject, this.gameObject, "on_cancel");
        CUIManager.add_button_event(this.transform.Find("b_ok").gameObject, this.gameObject, "on_ok");
    }


    public void refresh(string title, string message, string sub_message, string negative_button, string positive_button)
    {
        label_title.text = title;

        label_txt.text = message;
        // sub_message goes to the separate "info" label, not to "txt".
        label_info.text = sub_message;

        label_negative_button.text = negative_button;
        label_positive_button.text = positive_button;
    }

    private void on_backbutton()
    {
        on_close();
    }
    private void on_close()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_INFO);
    }
    private void on_cancel()
    {
        // Hiding comes first, so a callback that opens this popup again leaves it shown.
        on_close();
        callback_negative();

        // 추가 작업한 후 callback 객체를 초기화 시킴.
        // 이유 : 코루틴 처리시 주의! 콜백이 중복해서 들어가는 것에 대한 확실한 방어책이 필요함.
        callback_negative = delegate { };
    }
    private void on_ok()
    {
        on_close();
        callback_positive();

        // 추가 작업한 후 callback 객체를 초기화 시킴.
        // 이유 : 코루틴 처리시 주의! 콜백이 중복해서 들어가는 것에 대한 확실한 방어책이 필요함.
        callback_positive = delegate { };
    }



    /// <summary>
    /// show opens the popup first and only then fetches the component, so Awake has run and cached
    /// the labels before refresh writes into them.
    /// </summary>
    public static void show(string title, string message, string sub_message, string negative_button, string positive_button)
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_INFO);

        var component = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMessageBoxTwoButtonInfo>();
        component.refresh(title, message, sub_message, negative_button, positive_button);
    }
}
