/*
 * Runs the example scene against AppPanel servers on local ports and checks both the text
 * Example.Screen draws and the lines written to standard output. Each test instance captures that
 * output in a StringWriter of its own. A static panel on port 8766 serves stubs/apps.txt to the
 * tests that share it, and tests needing another list start a panel on a port of their own.
 * Started runs frames until no coroutine is left, so each check sees the screen after loading
 * settles.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

// One class, as the tests share Input and standard output.
public class Tests
{
    static readonly AppPanel panel = new AppPanel("stubs/apps.txt", 8766);
    readonly StringWriter output = new StringWriter();

    public Tests() { Console.SetOut(output); }

    static AppSystem Started(string panelUrl)
    {
        var app = Example.Scene(panelUrl);
        Example.Run(app);
        return app;
    }

    [Fact]
    public void ListShowsThePanelsAppsInOrder()
    {
        Assert.Equal("row 1: Mega Car. 64x48\nrow 2: Space Adv. 48x32\nrow 3: Pong 32x32\ncontent height: 290\n", Example.Screen(Started(panel.url)));
    }

    /// <summary>
    /// With "Pong" the panel finds no "&lt;-&gt;", so LastIndexOf gives -1 and the site goes in at
    /// index 2, answering "OK&lt;-&gt;Po" + site + "ng&lt;-&gt;"; an empty file answers just
    /// "OK&lt;-&gt;". Both must end on the error status with no rows.
    /// </summary>
    [Theory, InlineData("", 8767), InlineData("Pong", 8768)]
    public void NoAppsShowTheError(string apps, int port)
    {
        var appsFile = Path.GetTempFileName();
        File.WriteAllText(appsFile, apps);
        var app = Started(new AppPanel(appsFile, port).url);
        Assert.Equal("status: Error! Data is not received\ncontent height: 0\n", Example.Screen(app));
    }

    [Fact]
    public void TapReportsOneClickThenOpensTheStore()
    {
        var app = Started(panel.url);
        Example.Type(app, "2");
        // Checked before any frame runs, right after the first tap's onClick.
        Assert.StartsWith("status2: Loading...\n", Example.Screen(app));
        Example.Type(app, "2");
        Example.Run(app);
        // The count lives on the shared static panel, so no other test may tap com.example.space.
        Assert.Equal(1, panel.clicks["com.example.space"]);
        Assert.StartsWith("row 1", Example.Screen(app));
        Assert.Contains("OpenURL market://details?id=com.example.space\n", output.ToString());
    }

    [Theory, InlineData("close"), InlineData("back")]
    public void LeavingShowsLoadingLoadsTheMenuAndShowsAnAd(string line)
    {
        var app = Started(panel.url);
        Example.Type(app, line);
        Example.Run(app);
        Assert.True(app.Loading.activeSelf);
        // The stub bridge raises Shown and Closed within one Show call, so they print back to
        // back.
        Assert.Contains("LoadLevel Menu\nShown\nClosed\nLoaded\n", output.ToString());
    }

    [Fact]
    public void InterstitialPassesEachBridgeEventWithItselfAsSender()
    {
        var interstitial = new FlyMobInterstitial(0);
        // Heard is a static sink, so the sender and the events it gathers are shared by everything
        // that uses it.
        Heard.sender = interstitial;
        interstitial.AddListener(DispatchProxy.Create<IFlyMobInterstitialListener, Heard>());
        foreach (var bridgeEvent in typeof(IFlyMobBridgeListener).GetMethods()) bridgeEvent.Invoke(interstitial, null);
        Assert.Equal("Loaded Failed Shown Clicked Closed Expired ", Heard.events);
    }
}

public class Heard : DispatchProxy
{
    public static object sender;
    public static string events = "";
    /// <summary>
    /// Compares the first argument with sender by reference, adding the method name on a match and
    /// "? " otherwise.
    /// </summary>
    protected override object Invoke(MethodInfo method, object[] args) => events += args[0] == sender ? method.Name + " " : "? ";
}
