// Plain ad network: no AdColony SDK is linked, so once initialized a video is always available and reports a finished view.
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// AdColony rewarded video, the third network CVideoAdManager tries.
/// </summary>
public class CAdColonyManager : CSingletonMonobehaviour<CAdColonyManager>
{
    //========== [멤버 변수 선언부]
    private bool is_initialized = false;
    //==========



    //========== [함수 선언부]
    public void initialize()
    {
        is_initialized = true;
    }

    public bool is_available()
    {
        return is_initialized;
    }

    public void show_video()
    {
        Debug.Log("[adcolony] video finished.");
        CSingletonMonobehaviour<CVideoAdManager>.Instance.on_ad_result(ShowResult.Finished);
    }
    //==========
}
