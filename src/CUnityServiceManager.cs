using UnityEngine;

/// <summary>
/// Unity's services the game uses.
/// </summary>
public enum UNITY_SERVICE
{
    ADS,
    ANALYTICS,
    IN_APP_PURCHASING,
}

/// <summary>
/// Holds the Unity service parts: ads (rewarded video), analytics and in-app purchasing. Each part
/// exists once initialize has been called for its service.
/// </summary>
public class CUnityServiceManager : CSingletonMonobehaviour<CUnityServiceManager>
{
    //========== [멤버 변수 선언부]
    public CUnityAds ads { get; private set; }
    public CUnityAnalytics analytics { get; private set; }
    public CUnityInapp inapp { get; private set; }
    //==========



    //========== [함수 선언부]
    public void initialize(UNITY_SERVICE service)
    {
        switch (service)
        {
            case UNITY_SERVICE.ADS:
                ads = new CUnityAds();
                ads.initialize();
                break;
            case UNITY_SERVICE.ANALYTICS:
                analytics = new CUnityAnalytics();
                break;
            case UNITY_SERVICE.IN_APP_PURCHASING:
                inapp = new CUnityInapp();
                inapp.initialize();
                break;
        }
    }
    //==========
}
