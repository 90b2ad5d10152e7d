/*
 * Each test loads a scene or builds objects, drives them through the Do command strings and the
 * helpers inherited from GameTest, and then checks three things: the scene state, what was written
 * to the console and what the PortalServer printed. The constructor sends Console.Out into a
 * per-test buffer before the test runs, so Logged sees every line the game and the stubs write.
 * Dispose restores the console afterwards. Tests that change WEB_HOST or switch the network off
 * set it back themselves, because environment variables and reachability outlive one test.
 * INSTALLED_PACKAGES is cleared in Dispose.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Challenges, the rule, question and policy screens, language, sound, orientation, the portal (run
// against the portal server stand-in), ads, sharing, the avatar and the other scenes.
public class PortalJobTests : GameTest
{
    /// <summary>
    /// Logged searches the whole buffer, so a match can come from any earlier point in the test,
    /// not only from the step just taken. TextWriter.Synchronized serializes writes that come from
    /// more than one thread.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// This is the Console.Out in place before the test, kept so Dispose can put it back.
    /// </summary>
    readonly TextWriter console = Console.Out;

    public PortalJobTests()
    {
        Console.SetOut(TextWriter.Synchronized(log));
    }

    public override void Dispose()
    {
        // The base teardown runs before the console is restored, so anything it writes still goes
        // into this test's buffer.
        base.Dispose();
        Console.SetOut(console);
        // Several tests set INSTALLED_PACKAGES, and process-wide variables would otherwise leak
        // into later tests.
        Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", null);
    }

    bool Logged(string text) => log.ToString().Contains(text);

    /// <summary>
    /// Active is true whenever Find returns an object for the path.
    /// </summary>
    static bool Active(string path) => Find(path) != null;

    static Image ImageOf(string path) => Find(path).GetComponent<Image>();

    static string Url => WebManager.instance._webView.currentUrl;

    static void Send(string message) => Do("send WebView ReceivedMessage uniwebview://" + message);

    // The portal server, and the Main scene once the portal's init data has come.
    static PortalServer StartPortal()
    {
        // The server exists before LoadMain, because the pubKey that WaitFor awaits is filled from
        // the portal's init data.
        var portal = new PortalServer();
        LoadMain();
        Assert.True(WaitFor(() => FightGameData.Instance.mGameData.pubKey != null));
        return portal;
    }

    static void OpenPortalPage(PortalServer portal)
    {
        ViewBase<UI_GameStart>.Open();
        Wait(0.5f);
        Do("click playBtn");
        // The helper returns only once the server has printed a /user/open? request, so the
        // callers' messages reach a loaded portal page.
        Assert.True(WaitFor(() => portal.Printed("/user/open?")));
    }

    [Fact]
    public void ChallengeWinMarksDayAndRaisesCup()
    {
        LoadMain();
        DateTime today = DateTime.Today;
        // This picks nine days from 1 to 10 that are not today, so that today's win makes ten. If
        // today is the 5th, days 1–4 and 6–10 are marked; if today is the 15th, days 1–9 are
        // marked.
        foreach (int day in Enumerable.Range(1, 10).Where(d => d != today.Day).Take(9))
            CupData.UpdateCup(new DateTime(today.Year, today.Month, day));
        Do("click challenge@Button");
        Wait(0.5f);
        Do("click Canvas/UI/UI_Challenge/play");
        Wait(3);
        Assert.Equal(SettingCtr.GameType.Challenge, SettingCtr.instance.gameType);
        Assert.Equal(today, SettingCtr.instance.tzDT);
        Assert.False(Active("UI_Challenge"));
        // The stock holds 24 cards at the start of a deal: 52 cards less the 1+2+…+7 = 28 dealt to
        // the seven columns.
        Assert.Equal(24, CardGround.instance.residueCollect.cardCount);

        WinByAutoFinish();
        Wait(5);
        Assert.False(Active("Canvas/UI/UI_GameOver"));
        Assert.StartsWith(LanguageMgr.GetlanguageText("mChallenge"), TextOf("tDescrib@Text"));
        // isChallenged is indexed by day minus one, so today's entry is at Day − 1.
        Assert.True(CupData.GetList()[0].isChallenged[today.Day - 1]);
        Do("click done@Button");
        Wait(1);
        Assert.True(Active("UI_Challenge"));
        Assert.True(Active("Canvas/UI/UI_Cup/V/months/0/0/infoA/Image/1"));
        // The ten won days come from the nine marked above plus today's win.
        Assert.StartsWith("You have won 10 of the", TextOf("infoDetial@Text"));
        Do("click helpBtn@Button");
        Wait(0.5f);
        Assert.Equal("1 / 4", TextOf("Canvas/UI/UI_ChallengeHelp/pageNumber"));
        // The play panel's timed game is no daily challenge: its win keeps the game-over screen.
        Do("click Canvas/GamePanel/start");
        Wait(3);
        WinByAutoFinish();
        Wait(5);
        Assert.True(Active("Canvas/UI/UI_GameOver"));
        Assert.False(Active("Canvas/UI/UI_Win"));
    }

    [Fact]
    public void RulesQuestionsPolicy()
    {
        LoadMain();
        Do("click setting@Button");
        Wait(0.5f);
        Do("click ruleBtn@Button");
        Wait(0.5f);
        Assert.Equal("rule_en", ImageOf("Canvas/UI/UI_GameRule/ruleImg#Image").sprite.name);
        Do("click Canvas/UI/UI_GameRule/close");
        Do("click questionBtn@Button");
        Wait(0.5f);
        Assert.False(Active("UI_GameRule"));
        Do("click Canvas/UI/UI_GameQustion/close");
        Do("click policyBtn@Button");
        Assert.True(Logged("OpenURL https://privacy.example/"));

        ViewBase<UI_GamePolicy>.Open();
        ViewBase<UI_NoInterShow>.Open();
        Wait(0.5f);
        Assert.False(Active("UI_GameQustion"));
        Do("click Canvas/UI/UI_GamePolicy/urlBtn");
        Assert.True(Logged("OpenURL https://sytenex.github.io/"));
        // The no-internet view stays open when clicked while the network is off, and closes on a
        // click only once the network is back.
        Do("network off");
        Do("click UI_NoInterShow");
        Wait(0.1f);
        Assert.True(Active("UI_NoInterShow"));
        Do("network on");
        Do("click UI_NoInterShow");
        Wait(0.1f);
        Assert.False(Active("UI_NoInterShow"));
    }

    [Fact]
    public void LanguageSwitchesTextsAndImages()
    {
        LoadMain();
        Assert.Equal("Game", TextOf("game#Text"));
        Do("click setting@Button");
        Wait(0.5f);
        Do("click cn@Toggle");
        Do("click done@Button");
        Wait(0.5f);
        // After the cn toggle and done, texts that are already shown switch language without the
        // scene being reloaded.
        Assert.Equal("游戏", TextOf("game#Text"));
        Do("click setting@Button");
        Wait(0.5f);
        Assert.Equal("设置", TextOf("settingTitle#Text"));
        Do("click ruleBtn@Button");
        Wait(0.5f);
        // The rule image follows the language as well: rule_en becomes rule_cn.
        Assert.Equal("rule_cn", ImageOf("Canvas/UI/UI_GameRule/ruleImg#Image").sprite.name);
    }

    [Fact]
    public void SoundLoopsEffectsAndSwitchesOff()
    {
        LoadMain();
        // Sources reads the components again on each call, because switching sound off removes the
        // AudioSources rather than only stopping them.
        AudioSource[] Sources() => SoundMgr.instance.GetComponents<AudioSource>();
        Assert.Contains(Sources(), s => s.loop && s.isPlaying && s.clip.name == "bg");
        Do("click turnCard@Button");
        Assert.Contains(Sources(), s => !s.loop && s.isPlaying && s.clip.name == "movecard");
        Do("click Canvas/GamePanel/sound");
        Wait(0.1f);
        // With sound off no AudioSource is left, and turning a card adds none.
        Assert.Empty(Sources());
        Do("click turnCard@Button");
        Assert.Empty(Sources());
        Assert.False(SettingCtr.instance.GetUserData().sound);
        Do("click Canvas/GamePanel/sound");
        // Switching sound back on brings back a looping source.
        Assert.Contains(Sources(), s => s.loop && s.isPlaying);
    }

    [Fact]
    public void OrientationRelaysBoardAndViews()
    {
        LoadMain();
        NewGame();
        // The x position of the first card of the first column tells the layouts apart: −450 in
        // portrait, −480 in landscape.
        Card first = CardGround.instance.sevenCollect[0].cList[0];
        void Choose(string toggle)
        {
            Do("click setting@Button");
            Wait(0.5f);
            Do("click " + toggle);
            Do("click done@Button");
            Wait(1);
        }
        void AssertLayout(bool landscape, float column0X)
        {
            Assert.Equal(landscape, CardGround.instance.h.gameObject.activeSelf);
            Assert.Equal(!landscape, CardGround.instance.v.gameObject.activeSelf);
            Assert.Equal(landscape ? "H" : "V", UI_Main.instance.score.transform.parent.name);
            // The last argument of Assert.Equal is the precision, so the position is compared to 1
            // decimal place.
            Assert.Equal(column0X, first.rectTransform.localPosition.x, 1);
        }
        AssertLayout(false, -450);
        Choose("horizontal@Toggle");
        AssertLayout(true, -480);
        Do("click Canvas/UI/UI_Contimu/bgBtn");
        // With auto chosen, the layout follows the device turns made by the rotate commands below.
        Choose("auto@Toggle");
        AssertLayout(false, -450);
        // Opening the challenge and cup views over the settings view lets one rotation check the
        // board, the settings view and the cup months together.
        Do("click setting@Button");
        Do("click challenge@Button");
        Wait(0.5f);
        Do("click Canvas/UI/UI_Challenge/cup");
        Wait(0.5f);
        Do("rotate landscape");
        Wait(1);
        AssertLayout(true, -480);
        Assert.True(Active("Canvas/UI/UI_Setting/H"));
        Do("rotate portrait");
        Wait(1);
        AssertLayout(false, -450);
        // Both H and V of UI_Setting are checked, one after each turn.
        Assert.True(Active("Canvas/UI/UI_Setting/V"));
        // The trophies list each month once after the turns.
        Assert.Equal(CupData.GetList().Count, Find("Canvas/UI/UI_Cup/V/months").GetComponentsInChildren<Toggle>().Length);
    }

    [Fact]
    public void StartScreenFetchesKeyThenOpensPortal()
    {
        using PortalServer portal = StartPortal();
        // A fresh GameInitData clears pubKey, so the play button has to fetch the init data again.
        // This is why the server shows two getGameInitData requests: one from loading Main and one
        // from here.
        FightGameData.Instance.mGameData = new GameInitData();
        ViewBase<UI_GameStart>.Open();
        Wait(0.5f);
        Do("click audioToggle");
        Wait(0.1f);
        Assert.False(SettingCtr.instance.GetUserData().sound);
        Assert.Empty(SoundMgr.instance.GetComponents<AudioSource>());
        Do("click playBtn");
        // With no cookie set, pass and lastPass are empty and guide is 0.
        Assert.True(WaitFor(() => portal.Printed("/user/open?gameId=solitaire&pass=&lastPass=&guide=0")));
        Assert.Equal(2, portal.Output.Count(l => l.Contains("/user/getGameInitData")));
        Wait(1.2f);
        Assert.False(Active("UI_GameStart"));

        FightGameData.Instance.SetCookie("p7");
        OpenPortalPage(portal);
        // After SetCookie("p7"), pass carries "p7," with a trailing comma, lastPass is p7, and
        // guide becomes 1.
        Assert.True(WaitFor(() => portal.Printed("/user/open?gameId=solitaire&pass=p7,&lastPass=p7&guide=1")));
    }

    [Fact]
    public void PortalMessagesRunTheirHandlers()
    {
        using PortalServer portal = StartPortal();
        OpenPortalPage(portal);
        // Only com.b is listed as installed, so CheckApp starts com.b below, while com.c is never
        // started.
        Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", "com.b");
        // The steps run in order, and some depend on earlier ones. For example, the p9 that
        // getlastPass stores is what switchUsers and integral then send.
        var steps = new (string message, Func<bool> done)[]
        {
            ("getlastPass?lastPass=p9", () => CookieSDKManager.Instance.GetToken().Contains("\"p9\"")),
            ("switchUsers", () => portal.Printed("/user/userSwitch?gameId=solitaire&pass=p9,")),
            ("integral", () => portal.Printed("/Exchange/ec/extoken.shtml?cid=0&token=p9")),
            ("getShareImg?ShareImg=img.example/s.png", () => File.Exists(Application.persistentDataPath + "/test.png")),
            ("ShareGame?platform=facebook&title=T&picture=i.example/p.png&url=s.example/g&code=7&ios=i&android=a",
                () => Logged("share text \"https://s.example/g?code=7&ios=i&android=a&gameId=solitaire\" to facebook")),
            ("OpenApp?appPkg=com.a&marketPkg=com.m", () => Logged("start app com.a")),
            ("CheckApp?appPkg=com.b&marketPkg=com.m", () => Logged("start app com.b")),
            ("showRewardVideo", () => SDKManager.instance.isRewardedVideo),
            ("ChangeImage", () => portal.Printed("/user/changeIcon?imgStr=icon1")),
            ("gotoError", () => Url.EndsWith("nointer.html")),
            ("gobackGame", () => portal.Printed("/single/gobackGame") && Url.EndsWith("gobackGame")),
        };
        foreach (var (message, done) in steps)
        {
            Send(message);
            // The message is passed as the assertion's user message, so a failure names its step.
            Assert.True(WaitFor(done, 10), message);
        }
        // CheckApp for com.c is sent before the network goes off, and must not start the app
        // because com.c is not in INSTALLED_PACKAGES.
        Send("CheckApp?appPkg=com.c&marketPkg=com.m");
        Do("network off");
        Send("checkNetwork");
        Assert.True(WaitFor(() => Url.EndsWith("nointer.html")));
        Do("network on");
        Assert.False(Logged("start app com.c"));

        // A deal that can't be had leaves no loading tip behind.
        string host = Environment.GetEnvironmentVariable("WEB_HOST");
        // With WEB_HOST cleared, the stub sends the request to the URL as written instead of to
        // the local server.
        Environment.SetEnvironmentVariable("WEB_HOST", null);
        Send("play?type=1&confId=8&iscup=no");
        // The loading tip shows at once and must then go away on its own.
        Assert.True(Active("Canvas/Tips/loadingTips"));
        Assert.True(WaitFor(() => !Active("Canvas/Tips/loadingTips")));
        Environment.SetEnvironmentVariable("WEB_HOST", host);
        // WEB_HOST is restored, and the portal page is opened again before the next deal.
        OpenPortalPage(portal);

        Send("play?type=1&confId=7&iscup=no");
        // The current stock is kept so the wait can tell when a new deal has replaced it.
        ResidueCardCollect stock = CardGround.instance.residueCollect;
        Assert.True(WaitFor(() => stock != CardGround.instance.residueCollect && CardGround.instance.residueCollect.cardCount == 24));
        Wait(1);
        // The deal's JSON is the first logged line that starts with {"bk_list24".
        var served = LitJson.JsonMapper.ToObject(log.ToString().Split('\n').First(l => l.StartsWith("{\"bk_list24\"")));
        // Served turns each entry into the card-name form "Type_number", where Type is the
        // Card.CardType of the entry's type.
        IEnumerable<string> Served(string key) => Enumerable.Range(0, served[key].Count).Select(i => (Card.CardType)(int)served[key][i]["type"] + "_" + served[key][i]["number"]);
        // The stock's cList holds the served stock cards in reverse order.
        Assert.Equal(Served("bk_list24").Reverse(), CardGround.instance.residueCollect.cList.Select(c => c.name));
        // Only the set of column cards is compared, sorted on both sides, not which column each
        // card went to.
        Assert.Equal(Served("bk_list28").Order(), CardGround.instance.sevenCollect.SelectMany(c => c.cList).Select(c => c.name).Order());
        Assert.Equal("7", FightMatchData.confId);
    }

    [Fact]
    public void WebViewPagesFallbackAndFrame()
    {
        using PortalServer portal = StartPortal();
        SDKManager sdk = SDKManager.instance;
        WebManager web = WebManager.instance;
        sdk.OpenWebByGet("https://www.card-portal.example/page/a");
        sdk.OpenWebByGet("https://www.card-portal.example/page/b");
        Assert.True(WaitFor(() => portal.Printed("GET /page/b")));
        Assert.True(web.isWebShow && Active("Canvas/FakeView/fakeMid"));
        // GoBackView returns false here even though two pages were opened one after the other.
        Assert.False(web.GoBackView());
        web.HideWebView();
        Assert.False(web.isWebShow || Active("Canvas/FakeView/fakeMid"));

        sdk.OpenWebByPost("https://www.scores.example/single/submit", "{\"score\":77,\"type\":\"1\",\"confId\":3,\"round\":-1}");
        Assert.True(WaitFor(() => portal.Printed("submitted score 77")));

        string host = Environment.GetEnvironmentVariable("WEB_HOST");
        // The PortalServer does not serve this port, so the request fails to connect and the view
        // falls back to nointer.html.
        Environment.SetEnvironmentVariable("WEB_HOST", "http://127.0.0.1:1");
        sdk.OpenWebByGet("https://www.card-portal.example/page/c");
        Assert.True(WaitFor(() => Url.EndsWith("nointer.html")));
        Environment.SetEnvironmentVariable("WEB_HOST", host);
        // A click on fakeMid after the fallback loads /page/home.
        Do("click Canvas/FakeView/fakeMid");
        Assert.True(WaitFor(() => portal.Printed("GET /page/home")));
        Do("network off");
        sdk.OpenWebByGet("https://www.card-portal.example/page/d");
        Assert.True(WaitFor(() => Url.EndsWith("nointer.html")));
        // With the network off, the stub fails http requests before sending them, so the server
        // never sees /page/d.
        Assert.False(portal.Printed("/page/d"));

        TipsManagerOnlyMe.instance.LoadingImageTip(true);
        Assert.True(Active("Canvas/Tips/loadingTips"));
        TipsManagerOnlyMe.instance.LoadingImageTip(false);
        Assert.False(Active("Canvas/Tips/loadingTips"));
    }

    [Fact]
    public void AdsFallBackWhenNoneLoaded()
    {
        using PortalServer portal = StartPortal();
        Assert.True(Logged("Ads: init YOUR_ADS_APP_ID"));
        OpenPortalPage(portal);
        Send("showRewardVideo");
        // With no ad loaded, showRewardVideo runs the videoDownloading script and asks for an ad
        // of type 3, and it leaves videoAction null.
        Assert.True(Logged("run script videoDownloading();") && Logged("load ad of type 3"));
        Assert.Null(AdsManager.Instance.videoAction);
        Do("click Canvas/GamePanel/submit");
        Wait(0.5f);
        AdsManager.Instance.PlayInsert();
        Assert.False(SDKManager.instance.isRewardedVideo);
        // The submit from the game panel still reaches the server with a score of 0.
        Assert.True(WaitFor(() => portal.Printed("submitted score 0")));
        Wait(0.1f);
        Assert.False(Active("UI_GameOver"));
    }

    [Fact]
    public void ShareTextImageAndApps()
    {
        using PortalServer portal = StartPortal();
        ShareManager share = ShareManager.instance;
        share.ShowShareView(new ShareData { type = "facebook", url = "https://s.example/g" });
        Assert.True(Logged("share text \"https://s.example/g\" to facebook"));
        var twitter = new ShareData { type = "twitter", title = "T", url = "https://s.example/g", picture = "https://i.example/p.png" };
        Do("network off");
        share.ShowShareView(twitter);
        // With the network off, the picture can't be fetched, so no image is shared within the
        // short wait.
        Assert.False(WaitFor(() => Logged("share image"), 2));
        Do("network on");
        share.ShowShareView(twitter);
        string image = "file://" + Application.persistentDataPath + "/test.png";
        // The shared image is the test.png that the picture download writes under
        // persistentDataPath. The logged title ends in a tab and a newline.
        Assert.True(WaitFor(() => Logged("share image " + image + " with \"T\t\n")));
        Assert.True(portal.Printed("GET /p.png"));
        share.ShowShareView(new ShareData { type = "line", title = "T", url = "u", appUrl = "https://line.example/" });
        Assert.True(Logged("to line (https://line.example/)"));
        share.StartApp("com.a", "com.m");
        Assert.True(Logged("start app com.a (market com.m)"));
        Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", "com.a,com.b");
        // CheckGameHad answers from the comma-separated INSTALLED_PACKAGES list.
        Assert.True(SDKManager.instance.CheckGameHad("com.b"));
        Assert.False(SDKManager.instance.CheckGameHad("com.c"));
    }

    [Fact]
    public void AvatarUploadOpensChangeIconPage()
    {
        using PortalServer portal = StartPortal();
        SDKManager.instance.OpenPhoto();
        Assert.True(WaitFor(() => portal.Printed("/user/changeIcon?imgStr=icon1")));
        // A three-byte image.png must exist before the success callback, which then leads to the
        // second changeIcon request with icon2.
        File.WriteAllBytes(Application.persistentDataPath + "/image.png", new byte[] { 1, 2, 3 });
        Do("send SDKManager OnAvaterCallBack eResult_Success");
        Assert.True(WaitFor(() => portal.Printed("/user/changeIcon?imgStr=icon2")));
    }

    [Fact]
    public void TokenDemoScene()
    {
        Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", "com.a");
        Engine.LoadScene("StartDemo");
        Wait(0.1f);
        string Label() => TextOf("Canvas/StartDemo/label");
        Do("type Canvas/StartDemo/input tok1");
        Do("click Canvas/StartDemo/save");
        Assert.Equal("Save Token:tok1", Label());
        Do("click Canvas/StartDemo/clear");
        Assert.Equal("", Label());
        // The token saved before Engine.Reset is still there after the scene is loaded again.
        Engine.Reset();
        Engine.LoadScene("StartDemo");
        Wait(0.1f);
        Do("click Canvas/StartDemo/load");
        Assert.Equal("Token: tok1", Label());
        Do("type Canvas/StartDemo/input com.a");
        Do("click Canvas/StartDemo/check");
        Assert.Equal("游戏：True", Label());
        Do("click Canvas/StartDemo/open");
        Assert.True(Logged("start app com.a"));
    }

    [Fact]
    public void DebugLogShownBySwipe()
    {
        LoadMain();
        Debug.Log("debug marker");
        // The swipe3 down command shows the Debug info panel, and swipe3 up hides it again.
        Do("swipe3 down");
        Assert.True(Active("Canvas/Debug/info"));
        Assert.Contains("debug marker", TextOf("Canvas/Debug/info/Content"));
        // The Text is kept from this scene, so the check below can see whether logs made after a
        // scene change still reach it.
        Text content = Find("Canvas/Debug/info/Content").GetComponent<Text>();
        Do("swipe3 up");
        Assert.False(Active("Canvas/Debug/info"));
        Engine.LoadScene("Test");
        Wait(0.1f);
        Debug.Log("debug line after the scene");
        Assert.DoesNotContain("debug line after the scene", content.text);
    }

    [Fact]
    public void ButtonEventsScene()
    {
        Engine.LoadScene("Test");
        Wait(0.1f);
        Do("click Canvas/Test/button");
        // The plain button logs only its click text. button1's PointerListener logs one text on
        // pointer down and another on pointer up.
        Assert.True(Logged("我点击了") && !Logged("我按下了"));
        var press = Find("Canvas/Test/button1").GetComponent<BH.Core.Event.PointerListener>();
        press.OnPointerDown(null);
        Assert.True(Logged("我按下了") && !Logged("我抬起了了"));
        press.OnPointerUp(null);
        Assert.True(Logged("我抬起了了"));
    }

    [Fact]
    public void PartsOfferedAsCalls()
    {
        LoadMain();
        var text = new GameObject("spaced").AddComponent<Text>();
        text.gameObject.AddComponent<TextSpacing>()._textSpacing = 5;
        text.text = "abc";
        // Engine.Step runs the Rebuild that setting text posted, so meshVertices holds the spaced
        // mesh.
        Engine.Step();
        // Vertices 0, 4 and 8 are the first corners of the three character quads. Each character
        // moves the next by width 10 plus spacing 5, giving 0, 15 and 30.
        Assert.Equal(new[] { 0f, 15, 30 }, new[] { 0, 4, 8 }.Select(i => text.meshVertices[i].position.x));

        // UNITY_DEVICE_MODEL is set only while the first UIRectLayout is added, so only that one
        // is laid out for this model.
        Environment.SetEnvironmentVariable("UNITY_DEVICE_MODEL", "iPhone10,3");
        var inset = (RectTransform)new GameObject("inset").AddComponent<UIRectLayout>().transform;
        Environment.SetEnvironmentVariable("UNITY_DEVICE_MODEL", null);
        var plain = (RectTransform)new GameObject("plain").AddComponent<UIRectLayout>().transform;
        // The model set above gives an offsetMax of (0, −44), while the plain one differs.
        Assert.Equal(new Vector2(0, -44), inset.offsetMax);
        Assert.NotEqual(inset.offsetMax, plain.offsetMax);

        // A dictionary and a list each make a round trip through JsonUtility by way of
        // ValmeVia.Serialization.
        string json = JsonUtility.ToJson(new ValmeVia.Serialization<string, int>(new Dictionary<string, int> { ["a"] = 1, ["b"] = 2 }));
        Assert.Equal(2, JsonUtility.FromJson<ValmeVia.Serialization<string, int>>(json).ToDictionary()["b"]);
        json = JsonUtility.ToJson(new ValmeVia.Serialization<int>(new List<int> { 4, 5 }));
        Assert.Equal(new[] { 4, 5 }, JsonUtility.FromJson<ValmeVia.Serialization<int>>(json).ToList());

        var holder = new GameObject("backs");
        // The holder stays inactive until the template and type are set, and is activated only
        // after they are in place.
        holder.SetActive(false);
        holder.AddComponent<ToggleGroup>();
        var template = new GameObject("template").AddComponent<Toggle>();
        template.transform.SetParent(holder.transform);
        new GameObject("Background").AddComponent<Image>().transform.SetParent(template.transform);
        var show = holder.AddComponent<ShowSprite>();
        show.template = template;
        show.type = ShowSprite.Type.Back;
        holder.SetActive(true);
        show.SetSelect("cardback_002");
        Assert.Equal("cardback_002", show.GetSelected());
        // One Toggle is expected for each back sprite the SpriteMgr holds.
        Assert.Equal(SpriteMgr.instance.GetAllBackSprite().Length, holder.GetComponentsInChildren<Toggle>().Length);

        // A round trip through Tiny.Json must keep both the count and the list entries.
        var stats = Tiny.Json.Decode<PlayerStatistics>(Tiny.Json.Encode(new PlayerStatistics { winCount = 3, averageTime = { 60, 61 } }));
        Assert.Equal((3, 61), (stats.winCount, stats.averageTime[1]));
    }
}
