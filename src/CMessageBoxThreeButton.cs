#pragma warning disable 649

using UnityEngine;

/// <summary>
/// Three-button message box with negative, nothing and positive actions.
/// </summary>
public class CMessageBoxThreeButton : MonoBehaviour
{
    private UILabel     label_title;
    private UILabel     label_txt;

    private UILabel     label_negative_button;
    private UILabel     label_nothing_button;
    private UILabel     label_positive_button;


    public static System.Action callback_negative = delegate { };
    public static System.Action callback_nothing = delegate { };
    public static System.Action callback_positive = delegate { };



    // Use this for initialization
    void Awake()
    {
        label_title = this.transform.Find("title").GetComponent<UILabel>();
        label_txt = this.transform.Find("txt").GetComponent<UILabel>();

        label_negative_button = this.transform.Find("b_cancel/Label").GetComponent<UILabel>();
        label_nothing_button = this.transform.Find("b_no/Label").GetComponent<UILabel>();
        label_positive_button = this.transform.Find("b_ok/Label").GetComponent<UILabel>();


        // The background and top cancel button close without any callback, leaving the pending
        // callbacks in place.
        CUIManager.add_button_event(this.transform.Find("bg").gameObject, this.gameObject, "on_close");
        CUIManager.add_button_event(this.transform.Find("button_cancel").gameObject, this.gameObject, "on_close");
        CUIManager.add_button_event(this.transform.Find("b_cancel").gameObject, this.gameObject, "on_cancel");
        CUIManager.add_button_event(this.transform.Find("b_no").gameObject, this.gameObject, "on_nothing");
        CUIManager.add_button_event(this.transform.Find("b_ok").gameObject, this.gameObject, "on_ok");
    }


    public void refresh(string title, string message, string negative_button, string nothing_button, string positive_button)
    {
        label_title.text = title;

        label_txt.text = message;

        label_negative_button.text = negative_button;
        label_nothing_button.text = nothing_button;
        label_positive_button.text = positive_button;
    }

    private void on_backbutton()
    {
        on_close();
    }
    /// <summary>
    /// Hiding goes through the UI manager by state rather than by deactivating this object.
    /// </summary>
    private void on_close()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_MESSAGEBOX_THREEBUTTON);
    }
    private void on_cancel()
    {
        // The box is closed first and the callback run second, so a callback can show this box
        // again.
        on_close();
        callback_negative();

        // 추가 작업한 후 callback 객체를 초기화 시킴.
        // 이유 : 코루틴 처리시 주의! 콜백이 중복해서 들어가는 것에 대한 확실한 방어책이 필요함.
        callback_negative = delegate { };
    }
    private void on_nothing()
    {
        on_close();
        callback_nothing();

        // 추가 작업한 후 callback 객체를 초기화 시킴.
        // 이유 : 코루틴 처리시 주의! 콜백이 중복해서 들어가는 것에 대한 확실한 방어책이 필요함.
        callback_nothing = delegate { };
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
    /// show assumes the UI manager exists; get_component must return this box after show activates
    /// it.
    /// </summary>
    public static void show(string title, string message, string negative_button, string nothing_button, string positive_button)
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_MESSAGEBOX_THREEBUTTON);

        var component = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMessageBoxThreeButton>();
        component.refresh(title, message, negative_button, nothing_button, positive_button);
    }
}
