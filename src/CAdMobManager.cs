/*
 * Wraps the GoogleMobileAd plugin in a singleton that holds at most one banner and drives
 * interstitials. initialize must run first: it starts the plugin and subscribes the interstitial
 * handlers, which mostly just log. Each CreateBanner call replaces the held banner, which then
 * shows itself once loaded. ShowBanner, HideBanner and DestroyBanner act on that held banner, so
 * one must exist. Closing an interstitial starts loading the next one.
 */
using UnityEngine;

public class CAdMobManager : CSingletonMonobehaviour<CAdMobManager>
{
    /// <summary>
    /// The one banner this manager owns; null before the first CreateBanner and after
    /// DestroyBanner.
    /// </summary>
    private GoogleMobileAdBanner banner;

    public void initialize()
    {
        GoogleMobileAd.Init();

        // subscibe to events
        GoogleMobileAd.OnInterstitialLoaded += OnInterstitialLoaded;
        GoogleMobileAd.OnInterstitialFailedLoading += OnInterstitialFailedLoading;
        GoogleMobileAd.OnInterstitialOpened += OnInterstitialOpened;
        GoogleMobileAd.OnInterstitialClosed += OnInterstitialClosed;
        GoogleMobileAd.OnInterstitialLeftApplication += OnInterstitialLeftApplication;
    }

    public void CreateBanner(TextAnchor anchor, GADBannerSize size)
    {
        // An earlier banner is destroyed first, so its reference is not lost while it still shows.
        if (banner != null) DestroyBanner();
        banner = GoogleMobileAd.CreateAdBanner(anchor, size);
        banner.OnLoadedAction += OnBannerLoadedAction;
        banner.ShowOnLoad = true;
    }

    public void CreateBanner(int x, int y, GADBannerSize size)
    {
        if (banner != null) DestroyBanner();
        banner = GoogleMobileAd.CreateAdBanner(x, y, size);
        banner.OnLoadedAction += OnBannerLoadedAction;
        banner.ShowOnLoad = true;
    }


    public void ShowBanner()
    {
        banner.Show();
    }

    public void HideBanner()
    {
        banner.Hide();
    }

    public void DestroyBanner()
    {
        // Destroys by the banner's id and then clears the field, so the next CreateBanner starts
        // fresh; with no banner held, reading banner.id throws.
        GoogleMobileAd.DestroyBanner(banner.id);
        banner = null;
    }

    private void OnBannerLoadedAction(GoogleMobileAdBanner banner)
    {
        // Unsubscribes at once, so this handler runs only for the banner's first load.
        banner.OnLoadedAction -= OnBannerLoadedAction;
        Debug.Log("CAdMobManager - OnBannerLoadedAction");
        this.banner.Refresh();
    }

    public void StartInterstitial()
    {
		GoogleMobileAd.StartInterstitialAd();
    }


    public void LoadInterstitial()
    {
        GoogleMobileAd.LoadInterstitialAd();
    }

    public void ShowInterstitial()
    {
        // Shows only when an interstitial has finished loading; otherwise the call does nothing,
        // so LoadInterstitial must have run earlier.
        if (GoogleMobileAd.IsInterstitialReady)
        {
            GoogleMobileAd.ShowInterstitialAd();
        }

    }

    void OnInterstitialLoaded()
    {
        Debug.Log("CAdMobManager - OnInterstitialLoaded");
    }


    void OnInterstitialFailedLoading()
    {
        Debug.Log("CAdMobManager - OnInterstitialFailedLoading");
    }


    void OnInterstitialOpened()
    {
        Debug.Log("CAdMobManager - OnInterstitialOpened");
    }


    void OnInterstitialClosed()
    {
        Debug.Log("CAdMobManager - OnInterstitialClosed");
        // Requests the next interstitial as soon as one closes, so a later ShowInterstitial can
        // find it ready.
        LoadInterstitial();
    }


    void OnInterstitialLeftApplication()
    {
        Debug.Log("CAdMobManager - OnInterstitialLeftApplication");
    }


}
