/*
 * A login test popup. Awake registers the login and error callbacks with the API manager,
 * initializes the store platform and Facebook login, and binds the buttons by method name. The
 * guest button requests a guest login. The reply arrives in on_login, which loads the user into
 * the data manager and replaces this popup with the option popup.
 */
using UnityEngine;
using GameServer.Models;
using GameServer.Models.userdata;

public class CUITest_Login : MonoBehaviour {



    void Awake () {
        CSingletonMonobehaviour<CMirotraApiManager>.Instance.add_login_callback(on_login);
        CSingletonMonobehaviour<CMirotraApiManager>.Instance.add_error_callback(on_error);

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.initialize_store_platform();

        CSingletonMonobehaviour<FacebookLoginManager>.Instance.initialize();
        
        CUIManager.add_button_event(transform.Find("b_start").gameObject, gameObject, "on_guest");
        CUIManager.add_button_event(transform.Find("b_facebook").gameObject, gameObject, "on_facebook");
    }

    void OnEnable()
    {
        refresh();        
    }

    void refresh()
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
        }
    }

    void on_guest()
    {
        CSingletonMonobehaviour<CMirotraApiManager>.Instance.login_guest();
        
    }

    void on_facebook()
    {

    }

    void on_error(ErrorCodeAck error, CApiRequest request)
    {
        Debug.LogFormat("{0}, {1}, {2}", (int)error.error_code, error.error, request.uri);
    }

    void on_login(User user)
    {
        // initialize runs before update_from_server, so the server user is merged into freshly
        // set-up client data. The nickname log then reads the merged result.
        CSingletonMonobehaviour<CDataManager>.Instance.initialize();
        CSingletonMonobehaviour<CDataManager>.Instance.update_from_server(user);

        Debug.Log(CSingletonMonobehaviour<CDataManager>.Instance.user.account.nickname);

        // The option popup is enabled before this one is hidden. Its OnEnable reads the nickname
        // that was just stored.
        transform.parent.Find("popup_option").gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
}
