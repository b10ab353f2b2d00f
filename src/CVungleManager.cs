/*
 * Plays incentivized Vungle videos in landscape and forwards each finish event to CVideoAdManager
 * as a ShowResult. initialize must run first, to subscribe the handler and start the SDK.
 */
using UnityEngine;
using System.Collections.Generic;
using SA.Common.Models;

using UnityEngine.Advertisements;


	public class CVungleManager : CSingletonMonobehaviour<CVungleManager>
	{

    public void initialize() {
            Vungle.onAdFinishedEvent += on_video_finished;
            Vungle.init("VUNGLE_ANDROID_APP_ID", "VUNGLE_IOS_APP_ID", string.Empty);
	}


    public void show_video()
    {
        Dictionary<string, object> options = new Dictionary<string, object>();
        options.Add("incentivized", "YES");
        options.Add("orientation", VungleAdOrientation.Landscape__Device_Specific);

        Vungle.playAdWithOptions(options);
    }

    private void on_video_finished(AdFinishedEventArgs args)
    {
        Debug.Log("[vungle] Ad Finished. result : " + args.IsCompletedView);
    
        // A view that did not complete maps to Failed, so the reward callback receives false.
        var result = args.IsCompletedView ? ShowResult.Finished : ShowResult.Failed;
        CSingletonMonobehaviour<CVideoAdManager>.Instance.on_ad_result(result);
    }

		/// <summary>
		/// Unity calls this when the app pauses or resumes, and the SDK is told the same.
		/// </summary>
		void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				Vungle.onPause();

			}
			else
			{
				Vungle.onResume();
			}
		}

    public bool is_ready()
    {
        return Vungle.isAdvertAvailable();
    }
}
