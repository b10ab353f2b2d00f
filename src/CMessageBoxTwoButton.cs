#pragma warning disable 649

using UnityEngine;

/// <summary>
/// Two-button message box; the close callback also runs when the box is dismissed by background,
/// cancel button or back button.
/// </summary>
public class CMessageBoxTwoButton : MonoBehaviour
{
    private UILabel     label_title;
    private UILabel     label_txt;

    private UILabel     label_negative_button;
    private UILabel     label_positive_button;


    public static System.Action callback_close = delegate { };
    public static System.Action callback_negative = delegate { };
    public static System.Action callback_positive = delegate { };



    // Use this for initialization
    void Awake()
    {
        label_title = this.transform.Find("title").GetComponent<UILabel>();
        label_txt = this.transform.Find("txt").GetComponent<UILabel>();

        label_negative_button = this.transform.Find("b_cancel/Label").GetComponent<UILabel>();
        label_positive_button = this.transform.Find("b_ok/Label").GetComponent<UILabel>();


        CUIManager.add_button_event(this.transform.Find("bg").gameObject, this.gameObject, "on_close");
        CUIManager.add_button_event(this.transform.Find("button_cancel").gameObject, this.gameObject, "on_close");
        CUIManager.add_button_event(this.transform.Find("b_cancel").gameObject, this.gameObject, "on_cancel");
        CUIManager.add_button_event(this.transform.Find("b_ok").gameObject, this.gameObject, "on_ok");
    }


    public void refresh(string title, string message, string negative_button, string positive_button)
    {
        label_title.text = title;

        label_txt.text = message;

        label_negative_button.text = negative_button;
        label_positive_button.text = positive_button;
    }

    private void on_backbutton()
    {
        on_close();
    }
    private void on_close()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON);

        // callback_close runs on every close path that goes through on_close; then all three
        // callbacks are reset, so none is left for a later use of the box.
        callback_close();

        // 추가 작업한 후 callback 객체를 초기화 시킴.
        // 이유 : 코루틴 처리시 주의! 콜백이 중복해서 들어가는 것에 대한 확실한 방어책이 필요함.
        callback_close = callback_negative = callback_positive = delegate { };
    }
    private void on_cancel()
    {
        // Cancel and ok hide directly rather than through on_close, so callback_close does not run
        // for them.
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON);

        // All three callbacks are reset before the chosen one runs, so none is left for a later
        // use, and one that shows the box again keeps the callbacks it sets.
        System.Action callback = callback_negative;
        callback_close = callback_negative = callback_positive = delegate { };
        callback();
    }
    private void on_ok()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON);

        System.Action callback = callback_positive;
        callback_close = callback_negative = callback_positive = delegate { };
        callback();
    }



    /// <summary>
    /// The label text is refreshed after show, so text from a previous use is visible until refresh
    /// runs.
    /// </summary>
    public static void show(string title, string message, string negative_button, string positive_button)
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON);

        var component = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMessageBoxTwoButton>();
        component.refresh(title, message, negative_button, positive_button);
    }
}
