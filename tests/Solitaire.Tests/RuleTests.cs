/*
 * Checks the game's rules one piece at a time on boards built by hand, with no dealing. Board
 * reloads the Main scene, sets the score model and draw mode in the user data, empties the ground
 * and starts a game. Put and Cards then lay chosen cards straight onto piles, so each test begins
 * from an exact layout. Tests that move cards or change the score read the results back through
 * the same singletons the game uses: CardGround, UI_Main, UndoMgr and CardPlayer. The last tests
 * cover the deck source, statistics, cups, encryption and view stacking without building a board.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, on hand-built boards in the Main scene.
public class RuleTests : GameTest
{
    static CardGround G => CardGround.instance;
    static UserData User => SettingCtr.instance.GetUserData();
    /// <summary>
    /// Reads and writes go through UI_Main, so what a test asserts is what the game reports. Under
    /// Vegas scoring that value is never below 0, even when the computed score is.
    /// </summary>
    static int Score { get => UI_Main.instance.Score; set => UI_Main.instance.Score = value; }

    // The Main scene with an empty board and a started game.
    static void Board(int scoreModel = 1, bool card3 = false)
    {
        // The score model and draw mode are set before the game starts, so OnStartGame already
        // plays under them.
        LoadMain();
        User.scoreModel = scoreModel;
        User.card3 = card3;
        G.ClearGround();
        UI_Main.instance.OnStartGame();
    }

    // A card such as "D7" (type D, number 7) laid on pile, face up unless said otherwise.
    static Card Put(CardCollect pile, string face, bool up = true)
    {
        // The card is made from the game's own prefab and parented to the ground. One engine step
        // runs before the Card component is read and set up.
        GameObject go = UnityEngine.Object.Instantiate(G.cardPrefab, G.transform);
        go.AddComponent<CardOperation>();
        Engine.Step();
        Card card = go.GetComponent<Card>();
        // The first character is parsed as the suit letter and the rest as the number: "D13" gives
        // type D and number 13.
        card.Init(Enum.Parse<Card.CardType>(face[..1]), int.Parse(face[1..]));
        // In this code isShowDown true means face up, and DirectShowDown sets it.
        if (up) card.DirectShowDown();
        G.allCard.Add(card);
        // With a null pile the card is made but lies in no pile, which is how loose cards are
        // built to test CanAddList.
        pile?.AddDirect(card, Config.cardDisA);
        return card;
    }

    /// <summary>
    /// Empty entries are dropped, so an empty string lays no card. CanAddList cases use this for an
    /// empty pile.
    /// </summary>
    static List<Card> Cards(CardCollect pile, string faces) => faces.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(f => Put(pile, f)).ToList();

    /// <summary>
    /// A and D count as one colour, B and C as the other. An empty tableau column takes only a 13,
    /// and a column takes a run one lower in the other colour. An empty foundation takes only a 1,
    /// and a foundation then takes single cards of its own suit, one higher each time. A two-card
    /// run is refused even when its first card fits.
    /// </summary>
    [Theory]
    [InlineData("Seven", "", "D13", true)]
    [InlineData("Seven", "", "D12", false)]
    [InlineData("Seven", "D7", "B6 A5", true)]
    [InlineData("Seven", "A7", "C6", true)]
    [InlineData("Seven", "A7", "D6", false)]
    [InlineData("Seven", "B7", "C6", false)]
    [InlineData("Seven", "B7", "B6", false)]
    [InlineData("Seven", "D7", "B5", false)]
    [InlineData("Four", "", "C1", true)]
    [InlineData("Four", "", "C2", false)]
    [InlineData("Four", "C1", "C2", true)]
    [InlineData("Four", "C1", "A2", false)]
    [InlineData("Four", "C1", "C3", false)]
    [InlineData("Four", "C1", "C2 B3", false)]
    public void CanAddList_TableauAndFoundationRules(string pile, string top, string added, bool accepted)
    {
        Board();
        CardCollect to = pile == "Seven" ? G.sevenCollect[0] : G.fourCollect[0];
        Cards(to, top);
        Assert.Equal(accepted, to.CanAddList(Cards(null, added)));
    }

    [Fact]
    public void GetDragList_RunFromTableauOneCardElsewhere()
    {
        Board();
        CardCollect seven = G.sevenCollect[0], four = G.fourCollect[0];
        // The face-down D9 sits under the run, so dragging run[0] gives the three face-up cards
        // and never the hidden one.
        Put(seven, "D9", false);
        List<Card> run = Cards(seven, "D8 B7 A6");
        List<Card> aces = Cards(four, "C1 C2");
        Card waste = Put(G.residueCollect, "B4");
        // From a tableau, a drag takes the grabbed card and every card above it. Foundations and
        // the stock give only the grabbed card, and a card not in the pile gives null.
        Assert.Equal(run.Skip(1), seven.GetDragList(run[1]));
        Assert.Equal(run, seven.GetDragList(run[0]));
        Assert.Equal(new[] { aces[0] }, four.GetDragList(aces[0]));
        Assert.Equal(new[] { waste }, G.residueCollect.GetDragList(waste));
        Assert.Null(seven.GetDragList(waste));
    }

    [Fact]
    public void GetTagetCollect_FoundationsThenEmptyColumnsThenCards()
    {
        Board();
        Card onBoard = Put(G.sevenCollect[0], "D9");
        List<Card> own = Cards(G.sevenCollect[2], "A10 B9");
        Wait(0.3f);
        List<Card> drag = new List<Card> { own[1] };
        // Places the dragged card at a fixed offset from the given point, then asks which pile the
        // drop would land on.
        CardCollect DropAt(Vector3 p)
        {
            own[1].rectTransform.localPosition = p + new Vector3(60, -90, 0);
            return G.GetTagetCollect(drag);
        }
        // A foundation and an empty column each take B9. A column whose top is D9 is still
        // returned, so the hit pile does not depend on whether the card fits.
        Assert.Same(G.fourCollect[1], DropAt(G.fourCollect[1].rootPos));
        Assert.Same(G.sevenCollect[1], DropAt(G.sevenCollect[1].rootPos));
        Assert.Same(G.sevenCollect[0], DropAt(onBoard.rectTransform.localPosition));
        // B9's own column, or a point far from every pile, gives no target.
        Assert.Null(DropAt(own[0].rectTransform.localPosition));
        Assert.Null(DropAt(new Vector3(2000, 2000, 0)));
    }

    [Fact]
    public void CanAutoFinish_OnceWhenAllTableauCardsFaceUp()
    {
        Board();
        Card hidden = Put(G.sevenCollect[3], "D9", false);
        Put(G.sevenCollect[3], "B8");
        // One face-down card in the tableau is enough to refuse auto-finish.
        Assert.False(G.CanAutoFinish());
        hidden.DirectShowDown();
        Assert.True(G.CanAutoFinish());
        // A second call in the same game returns false, so the finish is offered once. ClearGround
        // makes it available again.
        Assert.False(G.CanAutoFinish());
        G.ClearGround();
        Assert.True(G.CanAutoFinish());
    }

    [Fact]
    public void Residue_NextAndPreviousTurnOneOrThree()
    {
        Board(0);
        ResidueCardCollect r = G.residueCollect;
        // Score model 0 keeps scoring out of the stock moves. The five cards go in face down and
        // are drawn from the end of the list, so A5 comes first.
        List<Card> c = "A1 A2 A3 A4 A5".Split(' ').Select(f => Put(r, f, false)).ToList();
        r.Next1();
        r.Next1();
        // Two single draws turn c[4] and then c[3]. Previous puts c[3] back face down and leaves
        // c[4] current.
        Assert.Same(c[3], r.CurCard());
        r.Previous();
        Assert.Same(c[4], r.CurCard());
        Assert.False(c[3].isShowDown);
        r.Previous();
        // Draw three from a full stock shows c[4], c[3] and c[2]. Only the current card c[2] may
        // be dragged.
        r.Next3();
        Assert.Same(c[2], r.CurCard());
        Assert.True(r.CanDrag(c[2]) && !r.CanDrag(c[3]) && c[4].isShowDown);
        r.Next3();
        // The next draw of three has only c[1] and c[0] left, so c[0] becomes current.
        Assert.Same(c[0], r.CurCard());
        r.Previous3();
        Assert.Same(c[2], r.CurCard());
        Assert.True(c[2].isShowDown && !c[1].isShowDown);
        r.Next3();
        // With c[0] current, the second Next3 recycles the stock: no card is current and all are
        // face down. Previous3 straight after a recycle turns every card up again and makes c[0]
        // current.
        r.Next3();
        Assert.Null(r.CurCard());
        Assert.All(c, card => Assert.False(card.isShowDown));
        r.Previous3();
        Assert.Same(c[0], r.CurCard());
        Assert.All(c, card => Assert.True(card.isShowDown));
    }

    [Theory]
    [InlineData(0, false, "yyyy", 500)]
    [InlineData(1, false, "yyyy", 100)]
    [InlineData(1, true, "yyyy", 480)]
    [InlineData(2, true, "yynn", -1)]
    [InlineData(2, false, "nnnn", -1)]
    public void Residue_RecycleLimitsAndPenalties(int scoreModel, bool card3, string recycled, int finalScore)
    {
        Board(scoreModel, card3);
        Score = 500;
        ResidueCardCollect r = G.residueCollect;
        // Each character of recycled is one pass. Three cards take one draw of three or three
        // single draws, and the next turn should then recycle. 'y' means the recycle happened: no
        // current card, and c[0] is face down again.
        List<Card> c = "A1 A2 A3".Split(' ').Select(f => Put(r, f, false)).ToList();
        foreach (char expected in recycled)
        {
            for (int i = 0; i < (card3 ? 1 : 3); i++) CardPlayer.instance.ResidueCollectNext();
            CardPlayer.instance.ResidueCollectNext();
            // Worked cases, all starting from 500. Model 0 recycles freely with no cost. Model 1
            // takes the score to 100 after four recycles in draw-one and to 480 in draw-three.
            // Model 2 allows two recycles in draw-three and none in draw-one.
            Assert.Equal(expected == 'y', r.CurCard() == null && !c[0].isShowDown);
        }
        Wait(0.5f);
        // A hint view appears only when some recycle was refused. A finalScore of -1 means the
        // score is not checked.
        Assert.Equal(recycled.Contains('n'), Find("UI_Hint") != null);
        if (finalScore >= 0) Assert.Equal(finalScore, Score);
    }

    [Fact]
    public void UndoMgr_OneUndoPerMoveTurnsAndWasteCardPutBack()
    {
        Board();
        Card hidden = Put(G.sevenCollect[0], "D10", false);
        Card moved = Put(G.sevenCollect[0], "D8");
        Card target = Put(G.sevenCollect[1], "B9");
        Card waste = Put(G.residueCollect, "A8", false);
        Wait(0.3f);
        Host.Drag(moved.gameObject, target.gameObject);
        Assert.Same(G.sevenCollect[1], moved.cardCollect);
        // The successful drag sets UndoMgr.isUndo.
        Assert.True(UndoMgr.isUndo);
        Wait(0.5f);
        CardPlayer.instance.UnDo();
        Wait(1);
        // Undo puts D8 back on its own column and turns D10 face down again, since its turn-up
        // belonged to the same move. The score returns to 0.
        Assert.Equal(new[] { hidden, moved }, G.sevenCollect[0].cList);
        Assert.False(hidden.isShowDown);
        Assert.Equal(0, Score);
        // A second undo right after finds nothing left: D8 stays in column 0, so each move is
        // undone once.
        CardPlayer.instance.UnDo();
        Assert.Same(G.sevenCollect[0], moved.cardCollect);

        CardPlayer.instance.ResidueCollectNext();
        Assert.Same(waste, G.residueCollect.CurCard());
        // Undoing a stock turn puts the card back unturned and leaves no current card.
        CardPlayer.instance.UnDo();
        Assert.Null(G.residueCollect.CurCard());
        Assert.False(waste.isShowDown);

        CardPlayer.instance.ResidueCollectNext();
        Wait(0.3f);
        Host.Drag(waste.gameObject, target.gameObject);
        // Moving the stock card to the tableau empties the stock and scores 20. Undo returns it to
        // the stock face up and takes back the 20.
        Assert.Equal((0, 20), (G.residueCollect.cardCount, Score));
        CardPlayer.instance.UnDo();
        Assert.Same(waste, G.residueCollect.CurCard());
        Assert.True(waste.isShowDown);
        Assert.Equal((1, 0), (G.sevenCollect[1].cardCount, Score));
    }

    // Foundation A1..A10; tableau: A11 over a face-down card, D12, B11; the stock holds C11.
    static Card[] ScoredBoard(int scoreModel)
    {
        // A11 can go to the foundation by a tap and turns up B5. C11 fits on D12 once drawn. The
        // foundation's A10 fits on B11.
        Board(scoreModel);
        // Ten foundation cards make the Vegas worked number: after the tap there are 11, and 11 ×
        // 5 − 52 = 3.
        Cards(G.fourCollect[0], "A1 A2 A3 A4 A5 A6 A7 A8 A9 A10");
        Put(G.sevenCollect[0], "B5", false);
        Card[] cards = { Put(G.sevenCollect[0], "A11"), Put(G.sevenCollect[1], "D12"), Put(G.sevenCollect[2], "B11"), Put(G.residueCollect, "C11", false) };
        Wait(0.3f);
        // Score is set after the cards are laid, so each model starts from 100. Vegas still shows
        // 3 after the tap, because it counts foundation cards rather than adding to 100.
        Score = 100;
        return cards;
    }

    /// <summary>
    /// The five scores are read after the tap, its undo, the stock card to D12, its undo, and A10
    /// from the foundation to B11. Model 1: +50, back to 100, +20, back, then −40. Model 2: 3, then
    /// 10 × 5 − 52 = −2 shown as 0. Model 3: +15, and undo drops 17. Then +5, undo drops 7, then
    /// −15.
    /// </summary>
    [Theory]
    [InlineData(0, "100 100 100 100 100")]
    [InlineData(1, "150 100 120 100 60")]
    [InlineData(2, "3 0 0 0 0")]
    [InlineData(3, "115 98 103 96 81")]
    public void Scorer_EachModelAndUndo(int scoreModel, string scores)
    {
        Card[] c = ScoredBoard(scoreModel);
        var seen = new List<int>();
        Host.Click(c[0].gameObject);
        seen.Add(Score);
        CardPlayer.instance.UnDo();
        seen.Add(Score);
        CardPlayer.instance.ResidueCollectNext();
        Wait(0.3f);
        Host.Drag(c[3].gameObject, c[1].gameObject);
        seen.Add(Score);
        CardPlayer.instance.UnDo();
        seen.Add(Score);
        Host.Drag(G.fourCollect[0].GetLast().gameObject, c[2].gameObject);
        seen.Add(Score);
        Assert.Equal(scores, string.Join(" ", seen));
    }

    [Theory]
    [InlineData(SettingCtr.GameType.Random)]
    [InlineData(SettingCtr.GameType.Alive)]
    [InlineData(SettingCtr.GameType.Challenge)]
    public void CardSuit_DealsAll52AndResetReplays(SettingCtr.GameType type)
    {
        var suit = new CardSuit(type);
        // Reads from the given source until it returns null and names each card type_number, so
        // the same card always gives the same string.
        List<string> Deal(Func<CardSuit.GCard> next)
        {
            var cards = new List<string>();
            for (CardSuit.GCard g = next(); g != null; g = next()) cards.Add(g.type + "_" + g.number);
            return cards;
        }
        List<string> stock = Deal(suit.GetNext24), tableau = Deal(suit.GetNext28);
        // A union count of 52 shows that no card appears in both the stock and the tableau, or
        // twice in either.
        Assert.Equal((24, 28, 52), (stock.Count, tableau.Count, stock.Union(tableau).Count()));
        suit.Reset();
        // After Reset each source replays its cards in the same order.
        Assert.Equal(stock, Deal(suit.GetNext24));
        Assert.Equal(tableau, Deal(suit.GetNext28));
    }

    [Fact]
    public void PlayCountModel_StatisticsPerDrawMode()
    {
        // Draw three is on, so these games count in the three-card statistics, and the one-card
        // set stays empty.
        Board(1, true);
        void Win(int time, int moves, int score, int undos)
        {
            (UI_Main.instance.Time, UI_Main.instance.MoveCount, Score, UndoMgr.undoCount) = (time, moves, score, undos);
            // Save(true) records a win from the time, moves, score and undo count set just before.
            PlayCountModel.Save(true);
        }
        Win(120, 90, 500, 0);
        Win(100, 110, 400, 2);
        Assert.Equal("2", PlayCountModel.GetInfoThree()[10].str1);
        PlayCountModel.Save(false);
        // After the two wins and one loss, the times 120 and 100 show as 100, 120 and their mean
        // 110. The moves 90 and 110 show as 90 and 110. The higher score, 500, is kept.
        Assert.Equal("2 1 100 120 110 90 110 1 500 0", string.Join(" ", PlayCountModel.GetInfoThree().Take(10).Select(i => i.str1)));
        Assert.All(PlayCountModel.GetInfoOne(), i => Assert.Equal("0", i.str1));
        Assert.Equal("pcCount4", PlayCountModel.GetInfoOne()[4].str0);
    }

    [Theory]
    [InlineData(9, 0, false)]
    [InlineData(10, 3, true)]
    [InlineData(19, 3, false)]
    [InlineData(20, 2, true)]
    [InlineData(30, 2, false)]
    [InlineData(31, 1, true)]
    public void CupData_LevelsAtTenTwentyAndEveryDay(int days, int level, bool levelUp)
    {
        var month = new CupData { year = 2026, month = 1, isChallenged = Enumerable.Range(0, 31).Select(d => d < days).ToArray() };
        // Levels count down as days fill: 0 below ten days, 3 from ten, 2 from twenty, 1 when all
        // 31 entries are true. cupLevelUp is true only at the exact day count that reaches a new
        // level.
        Assert.Equal((level, levelUp), (month.CupLevel, month.cupLevelUp()));
    }

    [Theory]
    [InlineData(1, 3, 4)]
    [InlineData(12, 2, 12)]
    public void CupData_GetListFillsMonthsUpToNow(int stored, int monthsAgo, int count)
    {
        // Stores `stored` consecutive months, starting `monthsAgo` months back, each with one
        // false entry per day.
        PlayerPrefs.SetString("cupKey", Tiny.Json.Encode(Enumerable.Range(monthsAgo, stored).Select(i => DateTime.Now.AddMonths(-i))
            .Select(m => new CupData { year = m.Year, month = m.Month, isChallenged = new bool[DateTime.DaysInMonth(m.Year, m.Month)] }).ToList()));
        // GetList adds the missing recent months and lists the newest first, from the current
        // month. One month stored three months back gives four entries. Twelve stored from two
        // months back still give twelve, starting at the current month.
        List<CupData> list = CupData.GetList();
        Assert.Equal(count, list.Count);
        for (int i = 0; i < count; i++)
        {
            DateTime m = DateTime.Now.AddMonths(-i);
            Assert.Equal((m.Year, m.Month, DateTime.DaysInMonth(m.Year, m.Month)), (list[i].year, list[i].month, list[i].isChallenged.Length));
        }
    }

    [Fact]
    public void EncryptModel_KeysCryptAndRsa()
    {
        var model = new EncryptModel();
        // The encrypt rule multiplies by 7 and then adds 13; the decrypt rule undoes this in
        // reverse order. Worked: 250 gives 1763 and comes back as 250.
        model.InitPassFun("*|7,+|13", true);
        model.InitPassFun("-|13,/|7", false);
        foreach (int v in new[] { 0, 1, 250, 99999 })
            Assert.Equal((v * 7 + 13, v), (model.GetEncryptInt(v), model.GetDecryptInt(model.GetEncryptInt(v))));

        byte[] all = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
        foreach (string password in new[] { "CRYPT_PASSWORD_PLACEHOLDER", "k3y" })
        {
            // Every byte value from 0 to 255 goes through the round trip. The clone keeps `all`
            // intact in case DoCrypt writes into its input.
            byte[] crypted = EncryptModel.DoCrypt((byte[])all.Clone(), password);
            Assert.NotEqual(all, crypted);
            Assert.Equal(all, EncryptModel.UnCrypt(crypted, password));
        }

        using RSA rsa = RSA.Create(2048);
        FightGameData.Instance.mGameData.pubKey = rsa.ToXmlString(false);
        // The 300 digits make the UTF-8 text longer than one PKCS#1 block of a 2048-bit key can
        // hold (245 bytes), so RSAEncrypt has to split it.
        string text = "{\"score\":" + new string('9', 300) + ",\"type\":\"分数\"}";
        // RSAEncrypt gives URL-encoded Base64 of the 256-byte encrypted blocks set end to end.
        // Each block is decrypted alone, and the plaintexts are joined in order.
        byte[] data = Convert.FromBase64String(System.Web.HttpUtility.UrlDecode(EncryptModel.RSAEncrypt(text)));
        var plain = data.Chunk(256).SelectMany(b => rsa.Decrypt(b, RSAEncryptionPadding.Pkcs1)).ToArray();
        Assert.Equal(text, Encoding.UTF8.GetString(plain));
    }

    [Fact]
    public void ViewBase_DefaultViewReplacedAndKeptBelowTips()
    {
        LoadMain();
        UI_Main first = UI_Main.instance;
        ViewBase<UI_Setting>.Open();
        Wait(0.5f);
        UI_Cup opened = null;
        // Open takes a callback that receives the view it opened.
        ViewBase<UI_Cup>.Open(v => opened = v);
        ViewBase<UI_Main>.Open();
        Wait(0.5f);
        Transform ui = first.transform.parent;
        // Opening the default view again destroys the old UI_Main, and a destroyed Unity object
        // tests false. The new one is placed first, below views already open.
        Assert.False(first);
        Assert.Equal(new[] { "UI_Main", "UI_Setting", "UI_Cup" }, Enumerable.Range(0, ui.childCount).Select(i => ui.GetChild(i).name));
        Assert.Same(opened, ui.GetChild(2).GetComponent<UI_Cup>());
        UI_Setting.instance.Close();
        Wait(0.1f);
        // Closing UI_Setting removes its object, leaving UI_Main and UI_Cup.
        Assert.Equal(2, ui.childCount);
    }

    // Every view opens from its prefab in both orientations with each of its widget fields bound (Bind picks V or H).
    [Fact]
    public void EveryViewOpensWithItsFieldsBoundInBothOrientations()
    {
        LoadMain();
        // Finds every class whose direct base is ViewBase<T>.
        var views = typeof(UI_Main).Assembly.GetTypes().Where(t => t.BaseType is { IsGenericType: true } b && b.GetGenericTypeDefinition() == typeof(ViewBase<>));
        foreach (int direction in new[] { 0, 1 })
        {
            // Direction 0 should show the V layout and 1 the H layout.
            User.screenDirection = direction;
            foreach (Type type in views)
            {
                // The static Open is called by reflection with a null callback and an empty
                // argument array.
                typeof(ViewBase<>).MakeGenericType(type).GetMethod("Open").Invoke(null, new object[] { null, new object[0] });
                Wait(0.2f);
                Component view = Find("Canvas/UI/" + type.Name).GetComponent(type);
                // Only public fields declared on the view itself whose type is a Unity object are
                // checked. The message names the type and field that is unbound.
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly)
                    .Where(f => typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
                    Assert.True((UnityEngine.Object)field.GetValue(view) != null, type.Name + "." + field.Name);
                Transform layout = view.transform.Find(direction == 0 ? "V" : "H");
                if (layout != null)
                    Assert.True(layout.gameObject.activeSelf && !view.transform.Find(direction == 0 ? "H" : "V").gameObject.activeSelf, type.Name);
                // UI_Main is left open, since it is the view the others open over.
                if (type != typeof(UI_Main))
                    type.GetMethod("Close").Invoke(view, null);
                Wait(0.1f);
            }
        }
    }
}
