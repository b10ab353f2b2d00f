// Stand-in for Stan's Assets' Google Mobile Ad parts (GoogleMobileAd, GoogleMobileAdBanner,
// GADBannerSize): banners and interstitials report loaded on the next frame; a shown interstitial
// reports opened and then closed.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { BANNER, SMART_BANNER }

public class GoogleMobileAdBanner
{
    public int id { get; private set; }
    public bool ShowOnLoad = true;
    public bool IsOnScreen { get; private set; }
    public event Action<GoogleMobileAdBanner> OnLoadedAction;

    internal GoogleMobileAdBanner(int id)
    {
        this.id = id;
        Load();
    }

    void Load()
    {
        PluginRunner.Later(() =>
        {
            if (ShowOnLoad) Show();
            OnLoadedAction?.Invoke(this);
        });
    }

    public void Show() { IsOnScreen = true; }
    public void Hide() { IsOnScreen = false; }
    public void Refresh() { Load(); }
}

public static class GoogleMobileAd
{
    static readonly Dictionary<int, GoogleMobileAdBanner> banners = new Dictionary<int, GoogleMobileAdBanner>();
    static int last_id;
    static bool show_on_load;

    public static event Action OnInterstitialLoaded;
    public static event Action OnInterstitialFailedLoading;
    public static event Action OnInterstitialOpened;
    public static event Action OnInterstitialClosed;
    public static event Action OnInterstitialLeftApplication;

    public static bool IsInterstitialReady { get; private set; }

    public static void Init() { Debug.Log("GoogleMobileAd: initialised"); }

    /// <summary>
    /// Anchor, position and size are ignored; every banner loads, and shows if ShowOnLoad is set,
    /// on the next frame without fail.
    /// </summary>
    public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) => NewBanner();
    public static GoogleMobileAdBanner CreateAdBanner(int x, int y, GADBannerSize size) => NewBanner();

    static GoogleMobileAdBanner NewBanner()
    {
        var banner = new GoogleMobileAdBanner(++last_id);
        banners[banner.id] = banner;
        return banner;
    }

    public static void DestroyBanner(int id)
    {
        if (banners.TryGetValue(id, out var banner)) banner.Hide();
        banners.Remove(id);
    }

    public static void LoadInterstitialAd()
    {
        PluginRunner.Later(() =>
        {
            IsInterstitialReady = true;
            OnInterstitialLoaded?.Invoke();
            if (show_on_load) { show_on_load = false; ShowInterstitialAd(); }
        });
    }

    // Loads one and shows it as soon as it is in.
    public static void StartInterstitialAd()
    {
        show_on_load = true;
        LoadInterstitialAd();
    }

    public static void ShowInterstitialAd()
    {
        // No ad is displayed: opened fires at once and closed on the next frame; failed loading
        // and left application are never raised here.
        if (!IsInterstitialReady) return;
        IsInterstitialReady = false;
        OnInterstitialOpened?.Invoke();
        PluginRunner.Later(() => OnInterstitialClosed?.Invoke());
    }
}
