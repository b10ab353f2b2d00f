using System;
using UnityEngine;

/// <summary>
/// Asks the gateway for serverinfo and points the API manager at the game server address it
/// answers. auto_check repeats the question while the game runs, so a moved game server is
/// followed.
/// </summary>
public class CServerInfoManager : MonoBehaviour
{
    //========== [멤버 변수 선언부]
    /// <summary>
    /// Seconds between two questions once auto_check has started.
    /// </summary>
    private const float AUTO_CHECK_INTERVAL = 600f;
    //==========



    //========== [함수 선언부]
    /// <summary>
    /// on_running runs once the address is set; it is not called when the gateway cannot be
    /// reached (the network error handling takes over).
    /// </summary>
    public void get_serverinfo(Action on_running)
    {
        CMirotraApiSender.get_serverinfo(response =>
        {
            // An empty answer keeps the address already in use.
            if (string.IsNullOrEmpty(response.apiserver_addr) == false)
            {
                CSingletonMonobehaviour<CMirotraApiManager>.Instance.set_apiserver_addr(response.apiserver_addr);
            }

            if (on_running != null)
            {
                on_running();
            }
        });
    }

    public void auto_check()
    {
        CancelInvoke();
        InvokeRepeating("check", AUTO_CHECK_INTERVAL, AUTO_CHECK_INTERVAL);
    }

    private void check()
    {
        get_serverinfo(null);
    }
    //==========
}
