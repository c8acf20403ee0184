// Stand-in for the app panel server: lists a file's apps (package<->name<->icon file, a line each),
// serves the icons beside it and counts clicks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public class AppPanel
{
    readonly string appsFile, site;
    public string url => site + "oyunpaneli/unity.php";
    public readonly Dictionary<string, int> clicks = new Dictionary<string, int>();

    public AppPanel(string appsFile, int port)
    {
        this.appsFile = appsFile;
        site = "http://127.0.0.1:" + port + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add(site);
        listener.Start();
        Task.Run(() =>
        {
            while (true)
            {
                var context = listener.GetContext();
                context.Response.Close(Reply(context.Request), false);
            }
        });
    }

    byte[] Reply(HttpListenerRequest request)
    {
        if (request.HttpMethod == "GET")
            return File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(appsFile), Path.GetFileName(request.Url.LocalPath)));
        var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
        if (form["Action"] == "getApps")
            return Encoding.UTF8.GetBytes("OK<->" + string.Concat(File.ReadAllLines(appsFile)
                .Select(line => line.Insert(line.LastIndexOf("<->") + 3, site) + "<->")));
        var package = form["package"];
        clicks[package] = clicks.GetValueOrDefault(package) + 1;
        Console.WriteLine($"panel: {package} clicked {clicks[package]} times");
        return Encoding.UTF8.GetBytes("OK");
    }
}
