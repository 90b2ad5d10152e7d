/*
 * Plays the game's features through the Main scene with the same clicks, drags and waits a player
 * would use, and checks what the screen, piles and saved data show. Each test loads the scene
 * itself. Many first deal random games through DealUntil until one offers the card or move they
 * need, then act through Do, Click and Wait. Any exception the game logs during a test is gathered
 * by the log handler and fails the test when it is disposed. Saved reads user data back from
 * PlayerPrefs, so settings checks cover what was persisted, not only what is in memory.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Xunit;

// The game's features, played through the Main scene as the player does.
public class SolitaireJobTests : GameTest
{
    /// <summary>
    /// Scene paths shared by the tests: the play panel, the win screen's vertical layout, and the
    /// game-over view.
    /// </summary>
    const string Panel = "Canvas/GamePanel/", Win = "Canvas/UI/UI_Win/V/", Over = "Canvas/UI/UI_GameOver/";

    public SolitaireJobTests()
    {
        // Subscribed for the test's whole lifetime, so exceptions logged during scene loading are
        // caught too.
        Application.logMessageReceived += OnLog;
    }

    // A job must run without an exception in the game's code.
    readonly List<string> exceptions = new List<string>();
    void OnLog(string message, string stack, LogType type) { if (type == LogType.Exception) exceptions.Add(message); }

    public override void Dispose()
    {
        // The assert runs after base.Dispose, so the engine is torn down even when the test then
        // fails on a logged exception.
        Application.logMessageReceived -= OnLog;
        base.Dispose();
        Assert.Empty(exceptions);
    }

    /// <summary>
    /// Reads a private instance field by name, used to look at state the game keeps hidden, such as
    /// the stored score or a loaded atlas.
    /// </summary>
    static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    static CardGround G => CardGround.instance;
    static UserData Ud => SettingCtr.instance.GetUserData();
    static UserData Saved => JsonUtility.FromJson<UserData>(PlayerPrefs.GetString("userData"));
    static string P(Card c) => "Canvas/CardGround/" + c.name;
    /// <summary>
    /// Every click waits afterwards, by default half a second, so animations and view changes
    /// settle before anything is read.
    /// </summary>
    static void Click(string path, float wait = 0.5f) { Do("click " + path); Wait(wait); }
    static int FaceUp(CardCollect pile) => pile.cList.Count(c => c.isShowDown);
    /// <summary>
    /// Positions count as equal within half a unit.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) => Assert.True((want - got).magnitude < 0.5f, $"{want} != {got}");
    /// <summary>
    /// One string per tableau column, and one for the stock, listing card names in order, so two
    /// deals can be compared exactly.
    /// </summary>
    static string[] Piles() => G.sevenCollect.Append(G.residueCollect).Select(p => string.Join(",", p.cList.Select(c => c.name))).ToArray();
    /// <summary>
    /// A card fits on another one higher of the other colour, with A and D as the dark suits.
    /// </summary>
    static bool Fits(Card c, Card on) => on.cardNumber - c.cardNumber == 1 && Dark(c) != Dark(on);
    static bool Dark(Card c) => c.cardType == Card.CardType.A || c.cardType == Card.CardType.D;
    /// <summary>
    /// Row i of a statistics table is child i + 1 of its root, and its value is the str1 text.
    /// </summary>
    static string Row(string root, int i) => Find($"Canvas/UI/UI_PlayCountInfo/{root}").transform.GetChild(i + 1).Find("str1").GetComponent<Text>().text;

    // Deals random games until pick finds what the test needs (only columns 1-6, so a face-down card lies under it).
    static T DealUntil<T>(Func<T> pick) where T : class
    {
        // Gives up after 40 deals with an exception rather than looping forever. pick returns null
        // to ask for another deal.
        for (int i = 0; i < 40; i++)
        {
            NewGame();
            if (pick() is T found) return found;
        }
        throw new Exception("no such deal in 40 games");
    }

    static Card[] TopMove() => (from a in G.sevenCollect.Skip(1) from b in G.sevenCollect
                                where a != b && Fits(a.GetLast(), b.GetLast()) select new[] { a.GetLast(), b.GetLast() }).FirstOrDefault();

    static Card TopAce() => G.sevenCollect.Skip(1).Select(p => p.GetLast()).FirstOrDefault(c => c.cardNumber == 1);

    // A survival deal gives each suit's tableau cards from high to low (a random one from low to high).
    static bool SurvivalDeal() => G.allCard.Where(c => c.cardCollect.collectType == CardCollect.CollectType.Seven).GroupBy(c => c.cardType)
        .All(g => g.Select(c => c.cardNumber).SequenceEqual(g.Select(c => c.cardNumber).OrderByDescending(n => n)));

    static void OpenSettings() => Click("setting@Button");

    [Fact]
    public void StartCountsThenOpensTheMainScreen()
    {
        Engine.LoadScene("Loading");
        Wait(1);
        // The number between the label's colon and its % sign must be mid-count after one second:
        // at least 10 and below 100.
        Assert.InRange(int.Parse(TextOf("Canvas/Loading/label").Split('：')[1].TrimEnd('%')), 10, 99);
        Wait(2.5f);
        // About 3.5 seconds in, the loading view is gone and the main screen shows a zero score,
        // time and move count.
        Assert.Null(Find("Canvas/Loading"));
        Assert.Equal(new[] { "0", "00:00", "0" }, new[] { TextOf("score@Text"), TextOf("time@Text"), TextOf("moveTimes@Text") });
        Assert.Same(Find("Canvas/GroundV/SevenPosition/6"), G.sevenPos[6].gameObject);
    }

    [Fact]
    public void NewGameDealsRandomSurvivalAndTheSameAgain()
    {
        LoadMain();
        NewGame();
        for (int i = 0; i < 7; i++)
            Assert.Equal(Enumerable.Range(0, i + 1).Select(k => k == i), G.sevenCollect[i].cList.Select(c => c.isShowDown));
        Assert.Equal(24, G.residueCollect.cardCount);
        Assert.Equal(0, FaceUp(G.residueCollect));
        Assert.Equal(52, G.allCard.Select(c => c.name).Distinct().Count());
        string[] deal = Piles();
        Click("game@Button");
        Click("restartGame@Button", 3);
        // Restart replays the same deal card for card.
        Assert.Equal(deal, Piles());
        Click("game@Button");
        Click("lGame@Button", 3);
        Assert.Equal(SettingCtr.GameType.Alive, SettingCtr.instance.gameType);
        Assert.True(SurvivalDeal());
    }

    [Fact]
    public void DragCardsMovesOntoAFittingCardAndSendsARefusedRunBack()
    {
        LoadMain();
        // The source column has a face-down card under the moving card, so under is that card and
        // should turn up after the move.
        Card[] m = DealUntil(TopMove);
        CardCollect from = m[0].cardCollect, to = m[1].cardCollect;
        Card under = from.cList[from.cardCount - 2];
        Do($"drag {P(m[0])} {P(m[1])}");
        Wait(1);
        Assert.Equal(new[] { m[1], m[0] }, to.cList.TakeLast(2));
        Assert.Same(under, from.GetLast());
        Assert.True(under.isShowDown);
        // A card laid on a tableau card sits one Config.cardDisB step from it.
        Near(m[1].rectTransform.localPosition + new Vector3(0, Config.cardDisB, 0), m[0].rectTransform.localPosition);
        // The stock takes no drop: the run follows the finger there, then goes back.
        Vector3 home = m[1].rectTransform.localPosition;
        Do($"drag {P(m[1])} Canvas/GroundV/ResiduePosition");
        // Read with no wait: mid-drag the run's second card already sits one step below the
        // stock's root.
        Near(G.residueCollect.rootPos + new Vector3(0, Config.cardDisB, 0), m[0].rectTransform.localPosition);
        Wait(1);
        Near(home, m[1].rectTransform.localPosition);
        Near(home + new Vector3(0, Config.cardDisB, 0), m[0].rectTransform.localPosition);
        Assert.Equal(new[] { m[1], m[0] }, to.cList.TakeLast(2));
    }

    [Fact]
    public void TapSendsAFittingCardToAFoundationAndShakesAnother()
    {
        LoadMain();
        Card ace = DealUntil(TopAce);
        Card other = G.sevenCollect.Select(p => p.GetLast()).First(c => c.cardNumber > 1);
        Vector3 home = other.rectTransform.localPosition;
        Click(P(other), 0.1f);
        Assert.True(other.isShak);
        Wait(0.5f);
        Near(home, other.rectTransform.localPosition);
        CardCollect from = ace.cardCollect;
        Click(P(ace));
        Assert.Same(G.fourCollect[0], ace.cardCollect);
        Near(G.fourCollect[0].rootPos, ace.rectTransform.localPosition);
        Assert.True(from.GetLast().isShowDown);
    }

    [Fact]
    public void TurnStockDrawsThreeOrOneRecyclesAndKeepsTheVegasLimit()
    {
        LoadMain();
        NewGame();
        ResidueCardCollect stock = G.residueCollect;
        Click("turnCard@Button");
        // Draw three is the default: one tap turns three cards, and the current one sits two turn
        // offsets to the right.
        Assert.Equal(3, FaceUp(stock));
        Near(stock.turnPos + new Vector3(2 * Config.turnOffset, 0, 0), stock.CurCard().rectTransform.localPosition);
        // Twenty-four cards take eight draws of three. The first tap plus seven more empties the
        // stock, and the ninth tap recycles it, so no card is face up and all are back on the
        // stock's root.
        for (int i = 0; i < 8; i++) Click("turnCard@Button", 0.2f);
        Assert.Equal(0, FaceUp(stock));
        Assert.All(stock.cList, c => Near(stock.rootPos, c.rectTransform.localPosition));
        // Draw one with Vegas scoring (a change that restarts the game): no pass through the stock again.
        OpenSettings();
        Click("card3@Toggle");
        Click("wjsScore@Toggle");
        Click("done@Button", 3);
        stock = G.residueCollect;
        // Each single draw turns one more card up, 24 in all. The 25th tap is refused, since Vegas
        // draw-one allows no recycle, and the hint view shows its title.
        for (int i = 1; i <= 24; i++)
        {
            Click("turnCard@Button", 0.1f);
            Assert.Equal(i, FaceUp(stock));
        }
        Click("turnCard@Button");
        Assert.Equal(24, FaceUp(stock));
        Assert.Equal(LanguageMgr.GetlanguageText("hWJSTitle"), TextOf("Canvas/UI/UI_Hint/title"));
    }

    [Fact]
    public void UndoTakesBackTheLastMoveOnceWithItsScoreAndATurn()
    {
        LoadMain();
        Card[] m = DealUntil(TopMove);
        CardCollect from = m[0].cardCollect;
        Card under = from.cList[from.cardCount - 2];
        Click("turnCard@Button");
        Do($"drag {P(m[0])} {P(m[1])}");
        Wait(1);
        // The column-to-column move scores 20 here, and undo takes it back to 0 and turns the
        // uncovered card face down again.
        Assert.Equal("20", TextOf("score@Text"));
        Click("undo@Button");
        Assert.Same(m[0], from.GetLast());
        Assert.False(under.isShowDown);
        Assert.Equal("0", TextOf("score@Text"));
        Click("undo@Button"); // once per move: the turn before it stays
        Assert.Equal(3, FaceUp(G.residueCollect));
        Click("turnCard@Button");
        // Undoing a second turn still leaves three cards face up.
        Click("undo@Button");
        Assert.Equal(3, FaceUp(G.residueCollect));
    }

    [Fact]
    public void HintHighlightsOnClickAndAfterSevenIdleSecondsAndSaysWhenNoMoveIsLeft()
    {
        LoadMain();
        // Straight after loading, with no game dealt, the hint reports that no move is left.
        Click("hint@Button");
        Assert.Equal(LanguageMgr.GetlanguageText("hintTips"), TextOf("Canvas/UI/UI_Hint/info"));
        Click("Canvas/UI/UI_Hint/done");
        Assert.Null(Find("Canvas/UI/UI_Hint"));
        Image light = CardHint.instance.GetComponent<Image>();
        Func<float, bool> lit = seconds =>
        {
            // Steps the engine until the given time has passed and reports whether the highlight's
            // alpha rose above 0.1 at any point.
            for (float end = Time.time + seconds; Time.time < end; Engine.Step()) if (light.color.a > 0.1f) return true;
            return false;
        };
        NewGame();
        // The idle highlight stays off for the first 3.5 seconds of a new game and comes on within
        // the next 1.5.
        Assert.False(lit(3.5f));
        Assert.True(lit(1.5f));
        Wait(1.5f);
        Click("hint@Button", 0.2f);
        Assert.True(light.color.a > 0.1f);
        // The highlight is placed exactly over one of the cards.
        Assert.Contains(G.allCard, c => c.transform.position == light.transform.position);
    }

    [Fact]
    public void ScoreModelsTimerMovesAndTheEncryptedScore()
    {
        using var portal = new PortalServer();
        LoadMain();
        // The portal must hand over the encryption key before play, since the score is stored
        // encoded.
        Assert.True(WaitFor(() => !string.IsNullOrEmpty(FightGameData.Instance.mGameData.encryptKey)));
        Card ace = DealUntil(TopAce);
        Wait(2);
        Assert.InRange(UI_Main.instance.Time, 2, 4);
        // A time of 2 to 4 seconds is shown as 00:0 followed by that digit.
        Assert.Equal($"00:0{UI_Main.instance.Time}", TextOf("time@Text"));
        Click(P(ace));
        Assert.Equal(new[] { "150", "1" }, new[] { TextOf("score@Text"), TextOf("moveTimes@Text") });
        Assert.Equal(150, UI_Main.instance.Score);
        // The private mScore holds the score in encoded form, so it differs from the 150 the
        // property returns.
        Assert.NotEqual(150, (int)Field(UI_Main.instance, "mScore"));
        Ud.scoreModel = 2; // Vegas: -52 + 5 a foundation card, never shown below 0
        Click("undo@Button");
        Assert.Equal("0", TextOf("score@Text"));
        Ud.scoreModel = 3; // cumulative: 10 to a foundation, 5 for the card turned up
        Click(P(ace));
        Assert.Equal("15", TextOf("score@Text"));
        Ud.scoreModel = 0;
        Click("undo@Button");
        // Moves count the two taps and both undos: 4. Model 0 leaves the displayed score at 15.
        Assert.Equal(new[] { "15", "4" }, new[] { TextOf("score@Text"), TextOf("moveTimes@Text") });
    }

    [Fact]
    public void AutoFinishPlaysTheWinAnimationThenOpensGameOver()
    {
        LoadMain();
        NewGame();
        WinByAutoFinish();
        Assert.Equal(52, G.fourCollect.Sum(p => p.cardCount));
        Assert.True(WinAnimation.instance.gameObject.activeSelf);
        // The game-over view waits until the win animation has ended, which takes under five
        // seconds.
        Assert.Null(Find(Over));
        Wait(5);
        Assert.False(WinAnimation.instance.gameObject.activeSelf);
        Assert.NotNull(Find(Over));
    }

    [Fact]
    public void GameOverShowsTheScoresAutoSubmitsAndOfflineOffersQuit()
    {
        using var portal = new PortalServer();
        LoadMain();
        Assert.True(WaitFor(() => !string.IsNullOrEmpty(FightGameData.Instance.mGameData.pubKey)));
        Click(P(DealUntil(TopAce)));
        Click(Panel + "submit", 2);
        // The time bonus equals the elapsed seconds, so the final score is 150 plus the time. A
        // first game makes that both today's best and the best overall.
        int final = 150 + UI_Main.instance.Time;
        string[] texts = { "score", "timeBonus", "finalScore", "bestToday", "bestAll" };
        Assert.Equal(new[] { "150", $"{final - 150}", $"{final}", $"{final}", $"{final}" }, texts.Select(t => TextOf(Over + t)));
        Image ring = Find(Over + "submit/countDown").GetComponent<Image>();
        float full = ring.fillAmount;
        Wait(2);
        // The submit button's ring drains over time, and the score is sent on its own once it runs
        // out.
        Assert.True(ring.fillAmount < full);
        // Up to 20 seconds are allowed for the portal to print the submitted final score. After
        // that the game-over view is closed.
        Assert.True(WaitFor(() => portal.Printed($"submitted score {final} "), 20));
        Assert.Null(Find(Over));
        // Offline: the bests stay, submit brings the no-network screen, whose quit goes to the start screen.
        Do("network off");
        Click(Panel + "submit", 2);
        // Offline the game's score and final score show 0, and the bests are kept.
        Assert.Equal(new[] { "0", "0", $"{final}", $"{final}" }, new[] { "score", "finalScore", "bestToday", "bestAll" }.Select(t => TextOf(Over + t)));
        Click(Over + "submit");
        Click("Canvas/UI/UI_NoInter/quitBtn");
        Assert.Null(Find("Canvas/UI/UI_NoInter"));
        Assert.Null(Find(Over));
        Assert.NotNull(Find("Canvas/UI/UI_GameStart"));
    }

    [Fact]
    public void PlayPanelStartsPausesHelpsUndoesTogglesSoundAndSubmits()
    {
        LoadMain();
        Click(Panel + "start", 1);
        Assert.Equal(SettingCtr.GameType.Challenge, SettingCtr.instance.gameType);
        // Start opens a timed challenge from 05:00. Pausing for three seconds leaves it at 05:00,
        // and after resume it counts down.
        Assert.Equal("05:00", TextOf("time@Text"));
        Click(Panel + "pause", 3);
        Assert.Equal("05:00", TextOf("time@Text"));
        Click("Canvas/UI/UI_GameTip/resumeBtn", 2.5f);
        Assert.Null(Find("Canvas/UI/UI_GameTip"));
        Assert.True(string.CompareOrdinal(TextOf("time@Text"), "05:00") < 0, "a timed challenge counts down");
        Click(Panel + "help");
        Click("Canvas/UI/UI_GameHelp/doneBtn");
        Click("Canvas/UI/UI_GameHelp/doneBtn");
        // After two presses the help shows its last page: the third dot is lit and the button
        // reads Done. A third press closes it.
        Assert.Equal("Done", TextOf("Canvas/UI/UI_GameHelp/doneBtn/Text"));
        Assert.Equal("dot_on", Find("Canvas/UI/UI_GameHelp/dots/2").GetComponent<Image>().sprite.name);
        Click("Canvas/UI/UI_GameHelp/doneBtn");
        Assert.Null(Find("Canvas/UI/UI_GameHelp"));
        Click("turnCard@Button");
        // The undo button's on image shows only while there is a move to take back.
        Assert.True(Find(Panel + "undo/undoOn").GetComponent<Image>().enabled);
        Click(Panel + "undo");
        Assert.Equal(0, FaceUp(G.residueCollect));
        Assert.False(Find(Panel + "undo/undoOn").GetComponent<Image>().enabled);
        Click(Panel + "sound");
        Assert.False(Saved.sound);
        Click(Panel + "submit");
        Assert.NotNull(Find(Over));
    }

    [Fact]
    public void SettingsDoneSavesAndAppliesThenResumesOrRestarts()
    {
        LoadMain();
        NewGame();
        Click("turnCard@Button");
        OpenSettings();
        foreach (string t in new[] { "horizontal", "cn", "closeHint", "conguaAnima" }) Click(t + "@Toggle", 0.1f);
        string time = TextOf("time@Text");
        Click("done@Button", 1);
        // Each toggle is saved by done: horizontal gives direction 1, and closeHint gives hint
        // model 0.
        Assert.Equal((1, "cn", 0, false), (Saved.screenDirection, Saved.language, Saved.hintModel, Saved.congratulateAnima));
        Assert.Null(Find("Canvas/GroundV"));
        Near(Find("Canvas/GroundH/SevenPosition/0").transform.position, G.sevenCollect[0].cList[0].transform.position);
        Assert.Equal("设置", TextOf("Canvas/UI/UI_Main/H/setting@Button/setting#Text"));
        // The timer does not run while settings are open. It runs again only after the continue
        // view is tapped away.
        Assert.Equal(time, TextOf("time@Text"));
        Click("Canvas/UI/UI_Contimu/bgBtn", 2.5f);
        Assert.Null(Find("Canvas/UI/UI_Contimu"));
        Assert.NotEqual(time, TextOf("time@Text"));
        // A change of draw restarts the running game instead; edits made with a sound change are all kept (the sound
        // reaches the play panel's toggle once a portal match has been played).
        SDKManager.instance.isPlayed = true;
        OpenSettings();
        foreach (string t in new[] { "sound", "card3", "manulHint" }) Click(t + "@Toggle", 0.1f);
        Click("done@Button", 3);
        // card3 goes from its default of true to false, and hintModel becomes 1. The change of
        // draw deals a new game, so no continue view appears, the stock is unturned and the move
        // count is 0.
        Assert.Equal((false, false, 1), (Saved.sound, Saved.card3, Saved.hintModel));
        Assert.Null(Find("Canvas/UI/UI_Contimu"));
        Assert.Equal(0, FaceUp(G.residueCollect));
        Assert.Equal("0", TextOf("moveTimes@Text"));
    }

    [Fact]
    public void PickersChangeTheCardFrontBackBackgroundAndFrame()
    {
        LoadMain();
        NewGame();
        Card card = G.allCard[0];
        Sprite front = card.front.GetComponent<Image>().sprite;
        OpenSettings();
        foreach (var (button, view, choice) in new[] { ("cardFrontBtn", "UI_SelectCardFront", "card_2"), ("cardBackBtn", "UI_SelectCardBack", "cardback_002"),
                     ("mainBgBtn", "UI_SelectMainBg", "bj_010"), ("cardFrameBtn", "UI_SelectCardFrame", "frame_1") })
        {
            Click(button + "@Button");
            Click($"Canvas/UI/{view}/content/{choice}", 0.1f);
            // Each picker is closed with its deon button before the next one is opened.
            Click($"Canvas/UI/{view}/deon");
        }
        Click("done@Button");
        Assert.Equal(("card_2", "cardback_002", "bj_010", "frame_1"), (Saved.cardFront, Saved.cardBack, Saved.MainBg, Saved.cardFrame));
        Assert.NotSame(front, card.front.GetComponent<Image>().sprite);
        Assert.Equal("card_2", ((SpriteAtlas)Field(SpriteMgr.instance, "frontAtlas")).name);
        // The back sprite is an instance made from the chosen sprite, so its name carries the
        // (Clone) suffix.
        Assert.Equal("cardback_002(Clone)", card.back.GetComponent<Image>().sprite.name);
        Assert.Equal("bj_010", Find("Canvas/Bg/mainBgV").GetComponent<RawImage>().texture.name);
        Assert.Equal("frame_1", ((SpriteAtlas)Field(SpriteMgr.instance, "frameAtlas")).name);
    }

    [Fact]
    public void SurvivalShareIsKeptAndDealsRandomGamesAsSurvival()
    {
        const string A = "Canvas/UI/UI_AliveSetting/";
        LoadMain();
        OpenSettings();
        Click("alive@Button");
        Assert.Equal("15%", TextOf(A + "value"));
        // Clicks go through Do without waiting, and eighteen presses show 100%.
        for (int i = 0; i < 18; i++) Do("click " + A + "plus");
        Assert.Equal("100%", TextOf(A + "value"));
        Click(A + "done");
        // After an engine reset and reload, the share comes from saved data, and at 100% every
        // random deal is a survival deal.
        Engine.Reset();
        LoadMain();
        Assert.Equal(1f, Ud.alive);
        for (int i = 0; i < 2; i++)
        {
            NewGame();
            Assert.True(SurvivalDeal());
        }
    }

    [Fact]
    public void StatisticsShowWinsAndLossesPerDrawMode()
    {
        LoadMain();
        NewGame();
        // Starting a new game over one already running counts a loss, so the win below is recorded
        // after one loss.
        NewGame(); // starting over a running game counts a loss
        WinByAutoFinish();
        Wait(5);
        Assert.NotNull(Find(Over));
        string time = UI_Main.instance.Time.ToString(), moves = UI_Main.instance.MoveCount.ToString(), score = UI_Main.instance.Score.ToString();
        OpenSettings();
        Click("countInfoBtn@Button");
        Assert.Equal(LanguageMgr.GetlanguageText("pcCount1"), Find("Canvas/UI/UI_PlayCountInfo/three").transform.GetChild(2).Find("str0").GetComponent<Text>().text);
        // With one win, the least, most and mean time are all this game's time, and the least and
        // most moves both equal this game's moves.
        Assert.Equal(new[] { "1", "1", time, time, time, moves, moves, "1", score, "0", "1" }, Enumerable.Range(0, 11).Select(i => Row("three", i)));
        Assert.All(Enumerable.Range(0, 11), i => Assert.Equal("0", Row("one", i)));
    }

    [Fact]
    public void WinScreenRecordsTheWinAndShowsThisGameBesideTheBest()
    {
        LoadMain();
        // The best stored in advance has score 9999, time 9999 and 0 moves.
        PlayerPrefs.SetString("threePKey", "9999|9999|0");
        Click("challenge@Button");
        Click("Canvas/UI/UI_Challenge/play", 3);
        WinByAutoFinish();
        Wait(5);
        Assert.Null(Find(Over));
        string time = UI_Main.instance.Time.ToString();
        Assert.StartsWith(LanguageMgr.GetlanguageText("mChallenge"), TextOf(Win + "twin@GameObject/tDescrib@Text"));
        // Each best keeps the better value: score 9999, this game's shorter time, and 0 moves.
        Assert.Equal(new[] { UI_Main.instance.Score.ToString(), time, UI_Main.instance.MoveCount.ToString(), "9999", time, "0" },
            new[] { "score", "time", "moveTimes", "pScore", "pTime", "pMoveTimes" }.Select(t => TextOf(Win + t + "@Text")));
        Assert.Equal("1", PlayCountModel.GetInfoThree()[0].str1);
        Click(Win + "newGame@Button", 3);
        Assert.Null(Find("Canvas/UI/UI_Win"));
        Assert.Equal(52, G.allCard.Count);
        Assert.Equal("0", TextOf("moveTimes@Text"));
    }
}
