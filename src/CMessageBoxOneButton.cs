/*
 * Shows a one-button popup under UI_STATE.POPUP_MESSAGEBOX_ONEBUTTON through CUIManager. A static
 * show opens the popup, fetches this component and calls the matching refresh, which fills the
 * title, message and button text. Awake must run first, since refresh writes into the labels it
 * caches. One layout has plain text and the other an icon with text, and each refresh turns one on
 * and the other off. Pressing OK hides the popup and then runs callback_positive.
 */
#pragma warning disable 649

using System;
using UnityEngine;

public class CMessageBoxOneButton : MonoBehaviour
{
    private UILabel       label_title;

    /// <summary>
    /// Layout with message text only, found under the child "normal"; the three-text refresh makes
    /// it the active one.
    /// </summary>
    [Serializable]
    public class Type1
    {
        public Transform    root;
        public UILabel      txt;

        public Type1(Transform root)
        {
            this.root = root;

            txt = root.Find("txt").GetComponent<UILabel>();
        }
    }
    private Type1       type1;

    /// <summary>
    /// Layout with an icon sprite and the text label "txt2", found under the child "icon"; the
    /// four-text refresh makes it the active one.
    /// </summary>
    [Serializable]
    public class Type2
    {
        public Transform    root;
        public UISprite     icon;
        public UILabel      txt;

        public Type2(Transform root)
        {
            this.root = root;

            icon = root.Find("icon").GetComponent<UISprite>();
            txt = root.Find("txt2").GetComponent<UILabel>();
        }
    }
    private Type2       type2;

    private UILabel     label_positive_button;

    public static System.Action callback_negative = delegate { };
    public static System.Action callback_positive = delegate { };



    // Use this for initialization
    void Awake()
    {
        label_title = this.transform.Find("title").GetComponent<UILabel>();
        // Removing UILocalize means the title shows only what refresh sets.
        Destroy(label_title.GetComponent<UILocalize>());

        type1 = new Type1(this.transform.Find("normal"));
        type2 = new Type2(this.transform.Find("icon"));

        label_positive_button = this.transform.Find("b_ok/Label").GetComponent<UILabel>();


        // A tap on the background or the close button only hides the box, and neither callback
        // runs.
        CUIManager.add_button_event(this.transform.Find("bg").gameObject, this.gameObject, "on_close");
        CUIManager.add_button_event(this.transform.Find("button_cancel").gameObject, this.gameObject, "on_close");
        CUIManager.add_button_event(this.transform.Find("b_ok").gameObject, this.gameObject, "on_ok");
    }


    public void refresh(string title, string message, string positive_button)
    {
        type1.root.gameObject.SetActive(true);
        type2.root.gameObject.SetActive(false);

        label_title.text = title;

        type1.txt.text = message;

        label_positive_button.text = positive_button;
    }
    public void refresh(string title, string icon, string message, string positive_button)
    {
        type1.root.gameObject.SetActive(false);
        type2.root.gameObject.SetActive(true);

        label_title.text = title;

        type2.icon.spriteName = icon;
        type2.txt.text = message;

        label_positive_button.text = positive_button;
    }

    private void on_backbutton()
    {
        on_close();
    }
    private void on_close()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_MESSAGEBOX_ONEBUTTON);
    }
    private void on_cancel()
    {
        on_close();
        callback_negative();
    }
    /// <summary>
    /// Hiding comes before the callback, so a callback that opens this box again is not hidden by
    /// this handler. callback_positive is not reset here, so it runs again on the next OK unless it
    /// is reassigned.
    /// </summary>
    private void on_ok()
    {
        on_close();
        callback_positive();
    }



    /// <summary>
    /// With no CUIManager in the scene, the message goes to CLoginManager.show_messagebox instead;
    /// the icon overload below has no such fallback.
    /// </summary>
    public static void show(string title, string message, string positive_button)
    {
        // LOGIN CHECK!!
        if (FindObjectOfType<CUIManager>() == null)
        {
            CSingletonMonobehaviour<CLoginManager>.Instance.show_messagebox(title, message, positive_button);
            return;
        }
        // LOGIN CHECK!!


        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_MESSAGEBOX_ONEBUTTON);

        var component = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMessageBoxOneButton>();
        component.refresh(title, message, positive_button);
    }
    public static void show(string title, string icon, string message, string positive_button)
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_MESSAGEBOX_ONEBUTTON);

        var component = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMessageBoxOneButton>();
        component.refresh(title, icon, message, positive_button);
    }
}
