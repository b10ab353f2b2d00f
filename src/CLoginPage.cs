/*
 * Runs the login screen: Awake wires the start button to on_guest and hides both buttons, Start
 * asks the added server-info component to check the server, and its callback advances loading
 * progress to 0.4 and starts a guest login at the end of the frame.
 */
using UnityEngine;
using System.Collections;
using System;

public class CLoginPage : MonoBehaviour
{
    private CServerInfoManager serverinfo_manager;

    private void Awake()
    {
        CUIManager.add_button_event(transform.Find("b_start").gameObject, base.gameObject, "on_guest");
        transform.Find ("b_start").gameObject.SetActive (false);
        transform.Find ("b_facebook").gameObject.SetActive (false);

        this.serverinfo_manager = base.gameObject.AddComponent<CServerInfoManager>();
    }

    private void Start()
    {
        this.serverinfo_manager.get_serverinfo(new System.Action(this.on_server_running));
    }

    private void on_server_running()
    {
        CLoadingManager.Instance.update_progress(0.4f);

        // Stopping earlier coroutines first means a repeated server callback leaves only one
        // pending login routine.
        base.StopAllCoroutines();
        base.StartCoroutine(this.routine_login());
    }

    private IEnumerator routine_login()
    {
        yield return new WaitForEndOfFrame();
        CMirotraApiManager.Instance.login_guest();
    }

    private void on_guest()
    {
        transform.Find ("b_start").gameObject.SetActive (false);
        CMirotraApiManager.Instance.login_guest();
    }
}
