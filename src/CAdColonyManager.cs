using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// AdColony rewarded video, the third network CVideoAdManager tries.
/// </summary>
public class CAdColonyManager : CSingletonMonobehaviour<CAdColonyManager>
{
    //========== [함수 선언부]
    public void initialize()
    {
        AdColony.configure("ADCOLONY_APP_ID", "ADCOLONY_ZONE_ID");
    }

    public bool is_available()
    {
        return AdColony.is_video_ready();
    }

    public void show_video()
    {
        AdColony.show_video(finished =>
        {
            Debug.Log("[adcolony] video finished. result : " + finished);
            // As with Vungle, a video not watched to its end gives no reward.
            CSingletonMonobehaviour<CVideoAdManager>.Instance.on_ad_result(finished ? ShowResult.Finished : ShowResult.Failed);
        });
    }
    //==========
}
