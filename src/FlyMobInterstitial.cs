/*
 * Wraps a FlyMob interstitial for one zone. Load and Show go to a bridge built with that zone id.
 * The bridge reports back through the IFlyMobBridgeListener methods, and each of those is passed
 * on to every added listener with this wrapper as the sender.
 */
using System.Collections.Generic;

public class FlyMobInterstitial : IFlyMobBridgeListener
{
    readonly IFlybMobBridge bridge;
    /// <summary>
    /// Called in the order added, and a listener added twice hears each event twice; events the
    /// bridge raises before any AddListener reach no one.
    /// </summary>
    readonly List<IFlyMobInterstitialListener> listeners = new List<IFlyMobInterstitialListener>();

    public FlyMobInterstitial(int zoneId) { bridge = new FlyMobBridge(zoneId, this); }

    public void AddListener(IFlyMobInterstitialListener listener) => listeners.Add(listener);
    public void Load() => bridge.Load();
    public void Show() => bridge.Show();

    /// <summary>
    /// Listeners must not be added from inside a callback, as List.ForEach throws
    /// InvalidOperationException when the list changes during the loop.
    /// </summary>
    public void Loaded() => listeners.ForEach(listener => listener.Loaded(this));
    public void Failed() => listeners.ForEach(listener => listener.Failed(this));
    public void Shown() => listeners.ForEach(listener => listener.Shown(this));
    public void Clicked() => listeners.ForEach(listener => listener.Clicked(this));
    public void Closed() => listeners.ForEach(listener => listener.Closed(this));
    public void Expired() => listeners.ForEach(listener => listener.Expired(this));
}
