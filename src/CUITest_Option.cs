/*
 * The option popup shown after login. Awake finds the shared message box sibling, the Facebook
 * button label and the title label. It removes the title's UILocalize component so the title keeps
 * the text assigned in refresh. Each time the popup is enabled, it refreshes the labels from the
 * Facebook login state and the data manager's nickname. Cancel re-enables the login sibling and
 * hides this popup.
 */
using UnityEngine;
using GameServer.Models;
using GameServer.Models.userdata;

public class CUITest_Option : MonoBehaviour {

    UILabel label_title;
    UILabel label_facebook;
    CUITest_FacebookMessageBox messagebox;

    void Awake () {
        messagebox = transform.parent.Find("popup_twobutton_info").GetComponent<CUITest_FacebookMessageBox>();
        label_facebook = transform.Find("b_facebook").Find("Label").GetComponent<UILabel>();
        label_title = transform.Find("title").GetComponent<UILabel>();

        Destroy(label_title.GetComponent<UILocalize>()) ;

        CUIManager.add_button_event(transform.Find("button_cancel").gameObject, gameObject, "on_cancel");

    }

    void on_cancel()
    {
        move_to_login_page();
    }

    void move_to_login_page()
    {
        transform.parent.Find("login").gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        refresh();        
    }

    void refresh()
    {
        // The button reads "logout" while Facebook reports a logged-in session, and "facebook"
        // otherwise.
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            label_facebook.text = "logout";
        }
        else
        {
            label_facebook.text = "facebook";
        }

        label_title.text = CSingletonMonobehaviour<CDataManager>.Instance.user.account.nickname;
    }
}
