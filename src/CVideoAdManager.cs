/*
 * Picks a rewarded video network in fixed priority order, Unity Ads first, then Vungle, then
 * AdColony. Outcomes are reported through the static OnRewardedVideoFinished delegate. Unity Ads
 * and Vungle results arrive via on_ad_result. A subscriber must be set before the ad ends, or the
 * result is dropped.
 */
using UnityEngine;

using UnityEngine.Advertisements;

public class CVideoAdManager : CSingletonMonobehaviour<CVideoAdManager>
{
    public delegate void RewardedVideoDelegate(bool is_success);
    /// <summary>
    /// Receives true only for a finished ad, and false for a skipped or failed one; while it is
    /// null, results go nowhere.
    /// </summary>
    public static RewardedVideoDelegate OnRewardedVideoFinished;

    public void initialize()
    {
    }


    /// <summary>
    /// If no network is ready, nothing is shown and no callback fires.
    /// </summary>
    public void show_video_ad()
    {
        if (CSingletonMonobehaviour<CUnityServiceManager>.Instance.ads.is_ready())
        {
            CSingletonMonobehaviour<CUnityServiceManager>.Instance.ads.ShowRewardedAd();
        }
        else if (CSingletonMonobehaviour<CVungleManager>.Instance.is_ready())
        {
            CSingletonMonobehaviour<CVungleManager>.Instance.show_video();
        }
        else if (CSingletonMonobehaviour<CAdColonyManager>.Instance.is_available())
        {
            CSingletonMonobehaviour<CAdColonyManager>.Instance.show_video();
        }
    }
        
    public bool is_ready()
    {
        if(CSingletonMonobehaviour<CUnityServiceManager>.Instance.ads.is_ready())
        {
            return true;
        }
        else if(CSingletonMonobehaviour<CVungleManager>.Instance.is_ready())
        {
            return true;
        }
        else if (CSingletonMonobehaviour<CAdColonyManager>.Instance.is_available())
        {
            return true;
        }
        else 
        {
            // Each call that finds no network ready reports it through CAnalyticsManager.no_ad
            // before returning false.
            CAnalyticsManager.no_ad();
            return false;
        }
    }

    public void on_ad_result(ShowResult result)
    {
        // Any other ShowResult value passes through the switch without a callback.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                if (OnRewardedVideoFinished != null)
                {
                    OnRewardedVideoFinished(true);
                }
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                if (OnRewardedVideoFinished != null)
                {
                    OnRewardedVideoFinished(false);
                }
                break;
            case ShowResult.Failed:
                Debug.Log("The ad failed to be shown.");
                if (OnRewardedVideoFinished != null)
                {
                    OnRewardedVideoFinished(false);
                }
                break;
        }
    }
}
