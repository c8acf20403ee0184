// Stand-in for the FlyMob ad network: every Load has an ad, and Show shows it and closes it at once.
public class FlyMobBridge : IFlybMobBridge
{
    readonly IFlyMobBridgeListener listener;
    bool loaded;

    public FlyMobBridge(int zoneId, IFlyMobBridgeListener listener) { this.listener = listener; }

    public void Load() { loaded = true; listener.Loaded(); }

    public void Show()
    {
        if (!loaded) listener.Failed();
        else
        {
            loaded = false;
            listener.Shown();
            listener.Closed();
        }
    }

    public void OnDestroy() { }
}
