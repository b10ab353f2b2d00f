/*
 * Shows Unity rewarded video ads from a single placement and hands each show result to
 * CVideoAdManager, which turns it into a reward callback.
 */
using UnityEngine;

using UnityEngine.Advertisements;

public class CUnityAds
{
    private readonly string VIDEO_ZONE = "rewardedVideo"; 

    public void initialize()
    {
        // Initializes only on platforms that support ads, and only once; later calls skip the
        // step.
        if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
            Advertisement.Initialize (Advertisement.gameId);
        }
    }

    public bool is_ready()
    {
        return Advertisement.IsReady(VIDEO_ZONE);
    }

    /// <summary>
    /// 보상 광고 표시
    /// </summary>
    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady(VIDEO_ZONE))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(VIDEO_ZONE, options);
        }
        else
        {
            // When no ad is ready, only a log line is written, and no result reaches
            // CVideoAdManager.
            Debug.Log("Advertisement is not ready. zone id : " + VIDEO_ZONE);
        }
    }

    /// <summary>
    /// 광고 표시 결과 처리
    /// </summary>
    /// <param name="result">Result.</param>
    private void HandleShowResult(ShowResult result)
    {
        CSingletonMonobehaviour<CVideoAdManager>.Instance.on_ad_result(result);
    }
}
