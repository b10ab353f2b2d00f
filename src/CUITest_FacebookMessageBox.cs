/*
 * A two-button message box. Awake caches both labels and registers the named buttons with the UI
 * manager, so on_ok and on_cancel are invoked by method name. Callers set the text through refresh
 * and assign the callbacks before showing the box.
 */
using UnityEngine;
using System;
using GameServer.Models;
using GameServer.Models.userdata;

public class CUITest_FacebookMessageBox : MonoBehaviour {

    UILabel label_txt;
    UILabel label_info;

    public Action callback_ok = () => { };
    public Action callback_cancel = () => { };

    void Awake () {
        label_txt = transform.Find("txt").GetComponent<UILabel>();
        label_info = transform.Find("info").GetComponent<UILabel>();
        CUIManager.add_button_event(transform.Find("b_cancel").gameObject, gameObject, "on_cancel");
        CUIManager.add_button_event(transform.Find("b_ok").gameObject, gameObject, "on_ok");

    }

    public void refresh(string message, string sub_message)
    {
        label_txt.text = message;
        label_info.text = sub_message;
    }

    /// <summary>
    /// Runs the callback, resets it to a no-op so a later showing cannot fire a stale action, and
    /// then hides the box. on_cancel follows the same order.
    /// </summary>
    void on_ok()
    {
        callback_ok();
        callback_ok = () => { };
        gameObject.SetActive(false);
    }
    void on_cancel()
    {
        callback_cancel();
        callback_cancel = () => { };
        gameObject.SetActive(false);
    }
}
