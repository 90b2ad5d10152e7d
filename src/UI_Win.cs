/*
 * Win panel that shows the finished game's score, time and move count next to the best values kept
 * in PlayerPrefs. One record is kept for one-card draw and one for three-card draw. Start records
 * the play, fills the panel and subscribes to orientation changes, which rebuild the panel with
 * the other layout; OnDestroy removes that subscription. Both buttons close the panel and clear
 * the table. Done then returns to the challenge view, and New Game starts another game of the
 * current type.
 */
using BH.Core.Base;
using UnityEngine;
using UnityEngine.UI;

public class UI_Win : ViewBase<UI_Win>
{
    public GameObject win;
    public Text describ;

    public GameObject twin;
    public Text tDescrib;
    
    public Text score;
    public Text pScore;

    public Text time;
    public Text pTime;

    public Text moveTimes;
    public Text pMoveTimes;
    public Button done;
    public Button newGame;

    string onePKey = "onePKey";
    string threePKey = "threePKey";

    private void Start()
    {
        PlayCountModel.Save(true);
        RefreshIU();
        SoundMgr.instance.Play(SoundMgr.SoundType.Win);
        SettingCtr.instance.OnScreenOrientationChange += RefreshIU;


    }

#pragma warning disable RECS0165
    /// <summary>
    /// Binding runs again on each orientation change because Bind switches to the other layout
    /// child, and the fields must then point at that child's objects.
    /// </summary>
    void RefreshIU()
    {
        this.Bind();
        LanguageMgr.SetupLanguage(transform as RectTransform);

        // Listeners are cleared before adding, so running this method again does not attach a
        // second handler to the same button.
        done.onClick.RemoveAllListeners();
        done.onClick.AddListener(() =>
        {
            // Destroy takes effect only at the end of the frame, so the rest of this handler still
            // runs after Close.
            Close();
            CardGround.instance.ClearGround();
            if (SettingCtr.instance.gameType == SettingCtr.GameType.Challenge)
            {
                UI_Challenge.Open(null, "onChallengeWin");
            }
        });

        newGame.onClick.RemoveAllListeners();
        newGame.onClick.AddListener(() =>
        {
            Close();
            CardGround.instance.ClearGround();

            switch (SettingCtr.instance.gameType)
            {
                case SettingCtr.GameType.Alive:
                    CardPlayer.instance.AliveGame();
                    break;
                case SettingCtr.GameType.Challenge:
                    CardPlayer.instance.ChallengeGame(0, 1);
                    break;
                case SettingCtr.GameType.Random:
                    CardPlayer.instance.RandomGame();
                    break;
            }
        });


        // Challenge games show the twin block with the challenge date in yy/MM/d form and save the
        // challenge data; Alive and Random games show the win block with their own message.
        if (SettingCtr.instance.gameType == SettingCtr.GameType.Challenge)
        {
            win.SetActive(false);
            twin.SetActive(true);
            tDescrib.text = LanguageMgr.GetlanguageText("mChallenge") + SettingCtr.instance.tzDT.ToString("yy/MM/d");
            ChallengeModel.GegInstance().SaveCahllengeData();
        }

        if (SettingCtr.instance.gameType == SettingCtr.GameType.Alive)
        {
            win.SetActive(true);
            twin.SetActive(false);
            describ.text = LanguageMgr.GetlanguageText("doneAlive");
        }

        if (SettingCtr.instance.gameType == SettingCtr.GameType.Random)
        {
            win.SetActive(true);
            twin.SetActive(false);
            describ.text = LanguageMgr.GetlanguageText("doneRandom");
        }

        SetupData(SettingCtr.instance.GetUserData().card3 ? threePKey : onePKey);

    }
#pragma warning restore RECS0165

    /// <summary>
    /// The record is stored as score|time|moves; the higher score is kept, and the lower time and
    /// the lower move count. For example, a stored 120|300|90 with a current 150 points, time 320
    /// and 80 moves becomes 150|300|80. With no record yet, the current values become the best.
    /// </summary>
    void SetupData(string key)
    {
        pScore.text = "0";
        pTime.text = "0";
        pMoveTimes.text = "0";
        string[] ss;

        if (PlayerPrefs.HasKey(key))
        {
            var ps = PlayerPrefs.GetString(key);
            ss = ps.Split('|');
            ss[0] = UI_Main.instance.Score > int.Parse(ss[0]) ? UI_Main.instance.Score.ToString() : ss[0];
            ss[1] = UI_Main.instance.Time < int.Parse(ss[1]) ? UI_Main.instance.Time.ToString() : ss[1];
            ss[2] = UI_Main.instance.MoveCount < int.Parse(ss[2]) ? UI_Main.instance.MoveCount.ToString() : ss[2];
        }
        else
        {
            ss = new string[] { UI_Main.instance.Score.ToString(), UI_Main.instance.Time.ToString(), UI_Main.instance.MoveCount.ToString() };
        }

        PlayerPrefs.SetString(key, ss[0] + "|" + ss[1] + "|" + ss[2]);

        score.text = UI_Main.instance.Score.ToString();
        time.text = UI_Main.instance.Time.ToString();
        moveTimes.text = UI_Main.instance.MoveCount.ToString();

        pScore.text = ss[0];
        pTime.text = ss[1];
        pMoveTimes.text = ss[2];
    }

    private void OnDestroy()
    {
        SettingCtr.instance.OnScreenOrientationChange -= RefreshIU;
    }

}
