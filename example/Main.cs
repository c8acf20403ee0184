// The example: plays the engine's part for the "more apps" screen, with the app panel stand-in.
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Last screen text written, so Run prints only when the screen changes; being static, it is
    /// shared by every app run in the process.
    /// </summary>
    static string shown;

    /// <summary>
    /// Builds the object tree AppSystem works on: Loading and status2 start hidden, rows go under
    /// Content, and the hidden App template's children keep the names icon, appname and button that
    /// Type and Screen look up in each row.
    /// </summary>
    public static AppSystem Scene(string panelUrl)
    {
        var canvas = new GameObject("Canvas");
        var app = canvas.AddComponent<AppSystem>();
        app.panelUrl = panelUrl;
        app.Loading = Add<Image>("Loading", canvas, false).gameObject;
        app.Content = Add<GridLayoutGroup>("Content", canvas).GetComponent<RectTransform>();
        app.testAppPrefab = Add<Image>("App", canvas, false).gameObject;
        Add<Image>("icon", app.testAppPrefab);
        Add<Text>("appname", app.testAppPrefab);
        Add<Button>("button", app.testAppPrefab);
        app.status = Add<Text>("status", canvas);
        app.status.text = "Loading...";
        app.status2 = Add<Text>("status2", canvas, false);
        return app;
    }

    /// <summary>
    /// The child starts active unless told otherwise, and the new component is returned rather than
    /// its GameObject.
    /// </summary>
    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new()
    {
        var child = new GameObject(name);
        child.SetActive(active);
        child.transform.SetParent(parent.transform);
        return child.AddComponent<T>();
    }

    public static void Type(AppSystem app, string line)
    {
        // "back" only marks Escape as released, and Frame clears it right after Update, so it acts
        // on the next frame only. A number picks a row counting from 1: "2" clicks the button of
        // children[1], while zero, negative, too large or non-numeric lines do nothing.
        if (line == "back") Input.released = KeyCode.Escape;
        else if (line == "close") app.Close();
        else if (int.TryParse(line, out int row) && row > 0 && row <= app.Content.children.Count)
            app.Content.children[row - 1].FindChild("button").GetComponent<Button>().onClick.Invoke();
    }

    // Frames until no coroutine is left.
    public static void Run(AppSystem app)
    {
        // A do-while, so at least one frame runs and Start gets its call even when nothing is
        // loading; the 16 ms sleep paces frames near 60 per second while HTTP replies arrive.
        do
        {
            app.Frame();
            var screen = Screen(app);
            if (screen != shown) Console.Write(shown = screen);
            Thread.Sleep(16);
        }
        while (!app.idle);
    }

    public static string Screen(AppSystem app)
    {
        var screen = Shown(app.status) + Shown(app.status2);
        foreach (var row in app.Content.children)
        {
            // Every row needs a sprite on its icon by now, since a null sprite throws here.
            var icon = row.FindChild("icon").GetComponent<Image>().sprite.rect;
            screen += $"row {app.Content.children.IndexOf(row) + 1}: {row.FindChild("appname").GetComponent<Text>().text} {icon.width}x{icon.height}\n";
        }
        screen += "content height: " + app.Content.sizeDelta.y + "\n";
        return app.Loading.activeSelf ? screen + "Loading: shown\n" : screen;
    }

    static string Shown(Text text) => text.gameObject.activeSelf ? text.gameObject.name + ": " + text.text + "\n" : "";

    static void Main(string[] args)
    {
        var app = Scene(new AppPanel(args.Length > 0 ? args[0] : "stubs/apps.txt", 8765).url);
        // The first line is empty, which Type ignores, so the first pass only runs startup; the
        // loop ends when standard input closes and ReadLine gives null.
        for (var line = ""; line != null; line = Console.ReadLine())
        {
            Type(app, line);
            Run(app);
        }
    }
}
