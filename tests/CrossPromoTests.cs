// Cross-promotion and the rules it rests on, against the server stand-in, in-process on a free port.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CrossPromo;
using UnityEngine;
using Xunit;
using CP = CrossPromo.CrossPromo;

/// <summary>
/// Each test serves list files and images from its own temporary site through an in-process HTTP
/// server that all WWW requests use as proxy.
/// </summary>
public class CrossPromoTests : GameTest, IDisposable
{
    readonly PromoServer server = new PromoServer();
    readonly string site = Path.Combine(Path.GetTempPath(), "promo-" + Guid.NewGuid().ToString("N"));
    string Dir => Path.Combine(site, "crosspromotions");
    string Sav => Path.Combine(dataPath, "crosspromo.sav");

    public CrossPromoTests()
    {
        Directory.CreateDirectory(Dir);
        Directory.CreateDirectory(dataPath);
        // Port 0 lets the server pick a free port, which is read back for the proxy address.
        server.Start(site, 0);
        WWW.Proxy = "http://127.0.0.1:" + server.Port;
    }

    /// <summary>
    /// The explicit implementation is the Dispose the runner calls; it stops the server and clears
    /// the proxy before the base reset, then removes the site folder.
    /// </summary>
    void IDisposable.Dispose()
    {
        server.Stop();
        WWW.Proxy = null;
        Dispose();
        Directory.Delete(site, true);
    }

    /// <summary>
    /// The list file name combines the app id, the language and the platform.
    /// </summary>
    void Raw(string lang, string text) => File.WriteAllText(Path.Combine(Dir, "gp3004_" + lang + "_googleplay.txt"), text);

    /// <summary>A list; each banner "name|version[|link]" (link https://x/name unless given), with its image.</summary>
    void List(string lang, int version, params string[] banners)
    {
        // The first line is the version; each banner line holds link, image address, name twice
        // and version. A third part, even an empty one as in "e.png|1|", replaces the default
        // link. Each banner also gets a 3×1 PNG, the width later checked on loaded sprites.
        var sb = new StringBuilder(version + "\n");
        foreach (var b in banners)
        {
            var p = b.Split('|');
            sb.Append(p.Length > 2 ? p[2] : "https://x/" + p[0]).Append("|http://appmanager.example/crosspromotions/").Append(p[0] + "|" + p[0] + "|" + p[1] + "\n");
            File.WriteAllBytes(Path.Combine(Dir, p[0]), new Texture2D(3, 1).EncodeToPNG());
        }
        Raw(lang, sb.ToString());
    }

    /// <summary>The main scene with CrossPromo.Init called on these options instead of CrossPromoExample's.</summary>
    void Start(string lang = "en", bool parental = false)
    {
        // The example object is disabled before its first frame so Init runs only with these
        // options, including the parental flag and the browser link "fb".
        Scene.BuildMain();
        GameObject.Find("CrossPromoExample").SetActive(false);
        host.Frames(1);
        CP.Init(new Options { id = "gp3004", platform = CrossPromo.PlatformID.google, language = lang, parentalMode = parental, pathSaveFile = Sav, urlFacebookBrowser = "fb" });
        CP.SetState(State.start);
    }

    /// <summary>
    /// Bounded in real time because the server answers on another thread; the short sleep lets its
    /// replies arrive between frames.
    /// </summary>
    void Until(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done()) { Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out"); host.Frames(1); Thread.Sleep(1); }
    }

    void Answered() => Until(() => Logged("DownloadBanner"));

    static GameObject Obj(string name) => Engine.AllObjects.First(g => g.name == name);
    /// <summary>
    /// Only children carrying a banner component count, in hierarchy order.
    /// </summary>
    static string Shown() => string.Join(" ", Obj("BannerGroup").transform.Cast<Transform>().Where(t => t.GetComponent<CrossPromoBanner>()).Select(t => t.name));
    static string Text(string name) => Obj(name).GetComponent<UnityEngine.UI.Text>().text;
    /// <summary>
    /// Downloaded images are stored as version_name.
    /// </summary>
    string[] Files() => Directory.GetFiles(dataPath, "*.png").Select(Path.GetFileName).OrderBy(f => f).ToArray();

    [Fact]
    public void ListBecomesBannersOnceOnline()
    {
        List("en", 1, "a.png|1", "b.png|1");
        Scene.BuildMain();
        // No banners appear offline, even after 5 s.
        Run("net off", "wait 5");
        Assert.Equal("", Shown());
        Run("net on");
        Until(() => Shown() == "a.png b.png");
        Assert.Equal(new[] { "1_a.png", "1_b.png" }, Files());
        // The save file is UTF-16 and starts with the version and language, followed by the list
        // lines as served.
        Assert.Equal("1|en\nhttps://x/a.png|http://appmanager.example/crosspromotions/a.png|a.png|1\nhttps://x/b.png|http://appmanager.example/crosspromotions/b.png|b.png|1\n",
            File.ReadAllText(Sav, Encoding.Unicode));
        Assert.True(Obj("NewCounter").activeSelf);
        // Both banners are new to this device, so the counter shows 2.
        Assert.Equal("2", Text("NewCount"));
    }

    [Fact]
    public void CacheFirstThenNewerListThenRefresh()
    {
        List("en", 1, "a.png|1", "b.png|1");
        Launch();
        Until(() => Files().Length == 2);
        List("en", 2, "c.png|1", "b.png|1");
        // The rebuilt scene shows the cached list while offline; once online, version 2 replaces
        // it: a.png is deleted, c.png downloaded and b.png kept, and only c.png counts as new.
        Scene.BuildMain();
        Run("net off", "wait 1");
        Assert.Equal("a.png b.png", Shown());
        Run("net on");
        Until(() => Shown() == "c.png b.png");
        Assert.Equal(new[] { "1_b.png", "1_c.png" }, Files());
        Assert.Equal("1", Text("NewCount"));
        List("en", 3, "b.png|1");
        // Waiting 301 s makes the list load again and picks up version 3.
        Run("wait 301");
        Until(() => Shown() == "b.png");
    }

    [Fact]
    public void BannerScreen()
    {
        List("en", 1, "a.png|1", "e.png|1|");
        Launch();
        Until(() => Shown() == "a.png e.png");
        var image = Obj("a.png").transform.Find("Banner").GetComponent<UnityEngine.UI.Image>();
        // Banner images load only when the banner screen opens and are released again on exit.
        Assert.Null(image.sprite);
        Run("click CrossPromoUI OnClick CrossPromoButton");
        Assert.True(Obj("CrossPromoBanners").activeSelf);
        Assert.False(Obj("CrossPromoButton").activeSelf);
        Assert.Equal(3, image.sprite.texture.width);
        Run("click CrossPromoUI OnClick a.png", "click CrossPromoUI OnClick e.png", "click CrossPromoUI OnClick FacebookButton",
            "click CrossPromoUI OnClick ExitButton");
        const string fb = "https://www.facebook.com/pages/RenvefenMobile";
        // e.png has an empty link, so its click opens the same page as the Facebook button.
        Assert.Equal(new[] { "https://x/a.png", fb, fb }, Application.OpenedUrls);
        Assert.True(Obj("CrossPromoButton").activeSelf);
        Assert.False(Obj("CrossPromoBanners").activeSelf);
        Assert.Null(image.sprite);
    }

    /// <summary>
    /// Subclassing reaches the protected static flag so the uninitialized path can be tested.
    /// </summary>
    class Uninitialized : CP { public static void Clear() => initialized = false; }

    [Fact]
    public void SingleBanner()
    {
        Texture2D tex = null;
        string link = null;
        Uninitialized.Clear();
        // Without Init the call returns an empty name and logs an error.
        Assert.Equal("", CP.LoadSingleBanner(ref tex, ref link));
        Assert.True(Logged("Error: CrossPromo: ShowButton() - CrossPromo not initialized!"));
        List("en", 1, "a.png|1");
        Launch();
        Until(() => Shown() == "a.png");
        Assert.Equal("a.png", CP.LoadSingleBanner(ref tex, ref link));
        Assert.Equal("https://x/a.png", link);
        Assert.Equal(3, tex.width);
    }

    [Theory]
    [InlineData("de-at", "de-at")]
    [InlineData("de-at", "de")]
    [InlineData("de-at", "en")]
    [InlineData("de", null)]
    public void LanguageFallback(string language, string served)
    {
        // The rows cover an exact region list, falling back to the base language, falling back to
        // English, and no list at all, where nothing appears even 5 s after the fallback is
        // logged.
        if (served != null) List(served, 1, served + ".png|1");
        Start(language);
        if (served != null) Until(() => Shown() == served + ".png");
        else
        {
            Until(() => Logged("GetFallbackLanguage(de): en"));
            host.Wait(5);
            Assert.Equal("", Shown());
        }
    }

    [Theory]
    [InlineData(2, "b.png|1", "a.png", "1_a.png")]
    [InlineData(3, "a.png|2", "a.png", "2_a.png")]
    public void ListVersions(int version, string banner, string shown, string file)
    {
        List("en", 2, "a.png|1");
        Start();
        Until(() => Shown() == "a.png");
        // Row one serves the same version 2, so a.png stays shown and stored. Row two serves
        // version 3 with a.png at version 2, so 2_a.png replaces 1_a.png and counts as new.
        List("en", version, banner);
        Start();
        Answered();
        Until(() => File.Exists(Path.Combine(dataPath, file)));
        host.Frames(1);
        Assert.Equal(shown, Shown());
        Assert.Equal(new[] { file }, Files());
        Assert.Equal(version > 2 ? "1" : "0", Text("NewCount"));
    }

    [Theory]
    [InlineData("2\nl|u|../a.png|1\n", "Warning: CrossPromo: invalid banner name: ../a.png")]
    [InlineData("2\nl|u|d\\a.png|1\n", "Warning: CrossPromo: invalid banner name: d\\a.png")]
    [InlineData("", "Warning: CrossPromo: server data empty")]
    public void RefusedLists(string list, string warning)
    {
        // Names containing ".." or a backslash, and empty data, are refused: nothing is shown or
        // stored.
        Raw("en", list);
        Start();
        Answered();
        Assert.True(Logged(warning));
        Assert.Equal("", Shown());
        Assert.Empty(Files());
    }

    [Theory]
    [InlineData("a.png", 5.1f, "0", "https://x/a.png")]
    [InlineData("FacebookButton", 5.1f, "0", "fb")]
    [InlineData("a.png", 3f, "2", null)]
    public void ParentalHold(string target, float seconds, string counter, string opened)
    {
        List("en", 1, "a.png|1");
        Start(parental: true);
        Until(() => Shown() == "a.png");
        // In parental mode any link waits behind a 5 s hold. A 5.1 s hold opens the link, using
        // the "fb" browser link for the Facebook button. Letting go at 3 s leaves the counter at
        // 2, and the release resets it to 5 without opening anything.
        Run("click CrossPromoUI OnClick CrossPromoButton", "click CrossPromoUI OnClick " + target);
        Assert.True(Obj("ParentalPopup").activeSelf);
        Assert.Equal("5", Text("Counter"));
        Run("click CrossPromoPopup OnDown", "wait " + seconds);
        Assert.Equal(counter, Text("Counter"));
        Assert.Equal(opened == null, Obj("ParentalPopup").activeSelf);
        if (opened == null) Run("click CrossPromoPopup OnUp");
        Assert.Equal(opened == null ? "5" : "0", Text("Counter"));
        Assert.Equal(opened == null ? new string[0] : new[] { opened }, Application.OpenedUrls);
    }
}
