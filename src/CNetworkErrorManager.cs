/*
 * Routes a failed API request by its owner. User requests show a one-button error popup. System
 * login or serverinfo failures fall back to offline play on local data, and other system failures
 * show a localized notice. Any other owner value does nothing.
 */
using UnityEngine;

public sealed class CNetworkErrorManager
{
    //========== [static 함수 선언부]
    public static void on_network_error(CApiRequest request)
    {
        switch (request.request_owner)
        {
            case CApiRequest.REQUEST_OWNER.USER:
                show_error_popup();
                break;

            case CApiRequest.REQUEST_OWNER.SYSTEM:
                if (request.uri.Equals("login") == true)
                {
                    // Both handshake endpoints lead to offline play; return skips the notice.
                    play_client_only();
                    return;
                }

                if (request.uri.Equals("serverinfo") == true)
                {
                    play_client_only();
                    return;
                }

                CMain.show_notice(Localization.Get("service_msg@2"));
                break;
        }
    }

    static void play_client_only()
    {
        // Order matters: the data manager is initialized before the user is built from local data,
        // and the client scene loads last.
        CSingletonMonobehaviour<CDataManager>.Instance.initialize();
        CSingletonMonobehaviour<CDataManager>.Instance.create_user_by_local_data();
        CSingletonMonobehaviour<CGameManager>.Instance.load_client_scene();
    }

    static void show_error_popup()
    {
        // Both callbacks are replaced with empty handlers, so handlers left by an earlier popup do
        // not run.
        CMessageBoxOneButton.callback_negative = () =>
        {
        };
        CMessageBoxOneButton.callback_positive = () =>
        {
        };

        var title = Localization.Get("popup_onebutton/title@network_error");
        var message = Localization.Get("popup_onebutton/txt@network_error");
        var button_text = Localization.Get("button_ok");

        CMessageBoxOneButton.show(title, message, button_text);
    }
    //==========
}
