/*
 * Declares only contracts: a placement enum, get/set pairs for four flags, a bridge with load,
 * show and teardown calls, and two listener interfaces covering the same six events.
 */
using UnityEngine;

public enum AdsPosition
{
    Top,
    Bottom,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}

public interface IFlyMob 
{
    bool IsDebugMode();
    void SetDebugMode(bool debugMode);

    bool IsCoppa();
    void SetCoppa(bool coppa);

    bool IsDnt();
    void SetDnt(bool dnt);

    bool IsTesting();
    void SetTesting(bool testing);
}

public interface IFlybMobBridge
{
    void Load();
    void Show();
    void OnDestroy();
}

/// <summary>
/// These callbacks take no arguments; the interstitial listener below has the same six events but
/// also receives the FlyMobInterstitial.
/// </summary>
public interface IFlyMobBridgeListener
{
    void Loaded();
    void Failed();
    void Shown();
    void Clicked();
    void Closed();
    void Expired();
}

public interface IFlyMobInterstitialListener 
{
    void Loaded(FlyMobInterstitial interstitial);
    void Failed(FlyMobInterstitial interstitial);
    void Shown(FlyMobInterstitial interstitial);
    void Clicked(FlyMobInterstitial interstitial);
    void Closed(FlyMobInterstitial interstitial);
    void Expired(FlyMobInterstitial interstitial);
}
