/*
 * Lists apps fetched from a web panel as tappable entries in a UI scroll area and keeps a FlyMob
 * interstitial ad loaded. Start loads the ad and runs getApps, which posts a request, splits the
 * reply into triples of package, name and icon URL, and fills four parallel lists that share one
 * index per app. getIcon then walks those lists one app at a time, downloading each icon and
 * building its entry before starting the next. Tapping an entry posts a click report, then opens
 * the store link; isBusy allows one report at a time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.Collections.Generic;

/// <summary>
/// Acts as its own ad listener, so the FlyMob callbacks below only log.
/// </summary>
public class AppSystem : MonoBehaviour, IFlyMobInterstitialListener{

    FlyMobInterstitial flyMobInterstitial;
    public GameObject Loading;
    public RectTransform Content;
    public GameObject testAppPrefab;
    public Text status;
    public Text status2;
    public int zoneId = 0;
    public string panelUrl = "http://apppanel.example/oyunpaneli/unity.php";
    bool isBusy=false;

    private List<string> appNames= new List<string>();
    private List<string> appPackages = new List<string>();
    private List<string> appIconLinks= new List<string>();
    private List<string> appLinks= new List<string>();

    private List<Texture2D> icons = new List<Texture2D>();

	void Start () {
        flyMobInterstitial = new FlyMobInterstitial(zoneId);
        flyMobInterstitial.AddListener(this);
        flyMobInterstitial.Load();
        StartCoroutine(getApps());
	}

    void Update()
    {

        // Same steps as Close, so the Escape key and the close button behave alike.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Loading.SetActive(true);
            Application.LoadLevel("Menu");
            flyMobInterstitial.Show();
            flyMobInterstitial.Load();
        }
    }

    public void Close()
    {
        Loading.SetActive(true);
        Application.LoadLevel("Menu");
        flyMobInterstitial.Show();
        flyMobInterstitial.Load();
    }

    #region Ads Area
    public void Loaded(FlyMobInterstitial interstitial)
    {
        Debug.Log("Loaded");
    }

    public void Failed(FlyMobInterstitial interstitial)
    {
        Debug.Log("Failed"); 
    }

    public void Shown(FlyMobInterstitial interstitial)
    {
        Debug.Log("Shown");
    }

    public void Clicked(FlyMobInterstitial interstitial)
    {
        Debug.Log("Clicked");
    }

    public void Closed(FlyMobInterstitial interstitial)
    {
        Debug.Log("Closed");
    }

    public void Expired(FlyMobInterstitial interstitial)
    {
        Debug.Log("Expired");
    }
    #endregion

    private IEnumerator getApps()
    {
        WWWForm form = new WWWForm();
        
        form.AddField("Action", "getApps");
        WWW www = new WWW(panelUrl, form);
        yield return www;
        
        // Drops the first five characters of the reply; a reply of five or fewer characters
        // becomes empty, splits into one field and falls to the error branch.
        string data = www.text.Length > 5 ? www.text.Substring(5) : string.Empty;
        string[] splits = Regex.Split(data, "<->");

        if (splits.Length >= 3)
        {
            // Integer division ignores a trailing partial record: 7 fields give 2 apps and field 6
            // is unused.
            int countOfApps = splits.Length / 3;
            int offset = 0;
            for (int i = 0; i < countOfApps; i++)
            {
                
                // offset grows by 2 each pass, so the index is 3*i: app 1 reads fields 3, 4 and
                // 5.
                appPackages.Add(splits[i + offset]);
                appLinks.Add("market://details?id="+System.Uri.EscapeDataString(splits[i + offset]));

                appNames.Add(splits[i + 1 + offset]);
                appIconLinks.Add(splits[i + 2+offset]);
                offset += 2;

            }
            // Only the first icon is requested here; each getIcon call chains to the next, so
            // entries appear in list order.
            StartCoroutine(getIcon(0));
        }
        else
        {
            Debug.Log("Hata. Veriler çekilemedi");
            status.text = "Error! Data is not received";
        }
    }

    private IEnumerator getIcon(int rank)
    {
        WWW www = new WWW(appIconLinks[rank]);
        // The texture is resized by LoadImageIntoTexture to the downloaded image, so 128x128 is
        // only a starting size.
        Texture2D tex = new Texture2D(128, 128, TextureFormat.RGBA32, false);
        yield return www;
        www.LoadImageIntoTexture(tex);
        icons.Add(tex);
        GameObject instance = Instantiate(testAppPrefab);
        instance.transform.SetParent(Content);
        // Copies the prefab's scale, which reparenting under Content could otherwise change.
        instance.GetComponent<RectTransform>().localScale = testAppPrefab.GetComponent<RectTransform>().localScale;
        instance.transform.FindChild("icon").GetComponent<Image>().sprite=Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f,0.5f),100); 
        instance.transform.FindChild("appname").GetComponent<Text>().text = appNames[rank];
        // The lambda captures rank, so each button reports and opens its own app.
        instance.transform.FindChild("button").GetComponent<Button>().onClick.AddListener(()=> { openMarket(appPackages[rank], appLinks[rank]); } );
        instance.SetActive(true);
        shortenName(instance.transform.FindChild("appname").GetComponent<Text>());
        status.text = string.Empty;
        status.gameObject.SetActive(false);
        fixContentHeight();
        // Stops after the last icon link, ending the chain.
        if (rank + 1 < appIconLinks.Count)
        {
            StartCoroutine(getIcon(rank + 1));
        }
       
    }

    void shortenName(Text appText)
    {
        // Names over nine characters are cut to nine, a trailing space is removed and a dot added:
        // "Best Car Race" becomes "Best Car.".
        if(appText.text.Length>9)
        {
            appText.text = appText.text.Substring(0,9);
            if(appText.text.Substring(appText.text.Length - 1)==" ")
                appText.text = appText.text.Remove(appText.text.Length - 1);
            appText.text= appText.text +".";
        }
    }
    void openMarket(string package, string url)
    {
       // A tap while a report is still pending is ignored.
       if(!isBusy)
        {
         isBusy = true;
            status2.text = "Loading...";
            status2.gameObject.SetActive(true);
         StartCoroutine(clickApp(package,url));
       }
    }
    private IEnumerator clickApp(string package,string url)
    {
        WWWForm form = new WWWForm();

        form.AddField("Action", "clickApp");
        form.AddField("package", package);
        WWW www = new WWW(panelUrl, form);
        yield return www;
        status2.text = string.Empty;
        status2.gameObject.SetActive(false);
        // Cleared once the request finishes, whatever its result, before the store link opens.
        isBusy = false;
        Application.OpenURL(url);
    }
    void fixContentHeight() {
        // Keeps the width and sets the height to the grid's minimum height plus 90, so the scroll
        // area grows as entries are added.
        Content.sizeDelta = new Vector2(Content.sizeDelta.x, Content.gameObject.GetComponent<GridLayoutGroup>().minHeight + 90);
    }

}
