/*
 * Drives the in-game HUD: the move count, score and clock properties write straight to their
 * labels, and a repeating Timer call advances the clock while a game is marked as playing.
 * OnStartGame resets everything and starts the timer, PauseTimer and ContinueTimer suspend and
 * resume it along with card hints, and OnEndGame stops both. Button wiring is redone after each
 * orientation change, and the static instance lets other screens reach the HUD.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Main : ViewBase<UI_Main>
{
    public Button setting;
    public Button game;
    public Button challenge;
    public Button hint;
    public Button undo;
    public Text score;
    public Text time;
    public Text moveTimes;
    public Button turnCard;
    public Text countDown;
    public Text addScoreShow;
    public static UI_Main instance = null;
    /// <summary>
    /// mScore holds the encrypted form of the score and is only read through EncryptModel.
    /// </summary>
    int mMoveCount, mScore, mTime;
    /// <summary>
    /// Seconds added per tick; a negative value makes the clock count down.
    /// </summary>
    int addValue = 1;
    Vector3 fromVector3 = new Vector3(150, -50, 0);

    public int MoveCount
    {
        get{ return mMoveCount; }
        set{
            mMoveCount = value;
            moveTimes.text = mMoveCount.ToString ();
        }
    }
	
	public int Score
    {
        get{ return EncryptModel.Instance.GetDecryptInt(mScore) ;}
        set{
            // Negative scores are clamped to 0 before display. The popup shows the change from the
            // old decrypted value, e.g. going from 10 to 15 shows +5.
            int score = System.Math.Max (0, value);
            this.score.text = score.ToString();
            AddSubScore (score - EncryptModel.Instance.GetDecryptInt(mScore));
            Debug.Log ("Score " + score);
            mScore = EncryptModel.Instance.GetEncryptInt(score);
        }
    }

    public void AddSubScore(int addScore)
    {
        if (addScore == 0)
            return;
        addScoreShow.enabled = true;
        addScoreShow.text = addScore > 0 ? ("+" + addScore) : addScore.ToString ();

        // The popup restarts from the same point each time and drifts 200 units up over one
        // second, then hides.
        addScoreShow.rectTransform.localPosition = fromVector3;
        Tween.TweenPosition (addScoreShow.rectTransform, fromVector3 + new Vector3(0, 200, 0), 1f, delegate{addScoreShow.enabled = false;});
    }

    public int Time
    {
        get{ return mTime;}
        set{
            mTime = value;
            // Example: 125 seconds shows 02:05. On each whole minute the countdown label flashes
            // the minute count and fades out, and under 11 seconds it is kept invisible.
            int min = mTime / 60;
            int sec = mTime % 60;
            time.text = (min < 10 ? "0" + min : (min + string.Empty)) + ":" + (sec < 10 ? "0" + sec : (sec + string.Empty));
            if (sec == 0) {
                countDown.text = min + " Minutes";
                countDown.color = Color.white;
                Tween.TweenColor (countDown, new Color (1, 1, 1, 0), 1, null);
            }
            if (mTime < 11)
            {
                countDown.color = new Color (1, 1, 1, 0);
            }
        }
    }

    void Start()
    {
        RefreshUIDirection ();
        SettingCtr.instance.OnScreenOrientationChange += Setting;
        instance = this;
    }

    void Setting()
    {
        RefreshUIDirection ();
    }
    
	public void RefreshUIDirection () {
        UGUIExtern.Bind<UI_Main>(this);
        game.onClick.RemoveAllListeners();
        game.onClick.AddListener (delegate {
            UI_Game.Open ();
            SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
        });
        undo.onClick.RemoveAllListeners();
        undo.onClick.AddListener (delegate {
            CardPlayer.instance.UnDo();
            SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
        });
        turnCard.onClick.RemoveAllListeners();
        turnCard.onClick.AddListener (delegate {
            CardPlayer.instance.ResidueCollectNext();
        });
        hint.onClick.RemoveAllListeners();
        hint.onClick.AddListener (delegate {
            CardPlayer.instance.HelpHint ();
            SoundMgr.instance.Play(SoundMgr.SoundType.Hint);
        });
        setting.onClick.RemoveAllListeners();
        setting.onClick.AddListener (delegate {
            UI_Setting.Open ();
            SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
        });
        challenge.onClick.RemoveAllListeners();
        challenge.onClick.AddListener (delegate {
            UI_Challenge.Open ();
            SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
        });
        // These self-assignments push the current values through the setters so the labels show
        // them again after a rebind.
        MoveCount = MoveCount;
        Score = Score;
        Time = Time;
    }

    public void OnStartGame(int startTime = 0, int add = 1)
    {
        addValue = add;
        MoveCount = 0;
        Time = startTime;
        Score = SettingCtr.instance.GetUserData().scoreModel == 2 ? -52 : 0;
        // Cancelling first prevents a second repeating timer; the first tick comes after three
        // seconds.
        CancelInvoke ("Timer");
        InvokeRepeating ("Timer", 3, 1);
        CardHint.instance.StopHint ();
        CardHint.instance.StartHint ();
        // Save is called only when the previous game was still marked as playing.
        if(SettingCtr.instance.isPlaying)
            PlayCountModel.Save (false);
        SettingCtr.instance.isPlaying = true;
    }

    public void OnStopGame()
    {
        OnEndGame ();
    }

    public void PauseTimer()
    {
        CancelInvoke ("Timer");
        CardHint.instance.StopHint ();
    }

    public void ContinueTimer()
    {
        if (SettingCtr.instance.isPlaying) {
            InvokeRepeating ("Timer", 1, 1);
            CardHint.instance.StartHint ();
        }
    }

    public void OnEndGame()
    {
        CancelInvoke ("Timer");
        CardHint.instance.StopHint ();
        SettingCtr.instance.isPlaying = false;
    }

    void Timer()
    {
        Time += addValue;
        // Once the clock reaches zero or below, as when counting down, the game is stopped through
        // GameControler if one exists.
        if (Time <= 0)
        {
            if (GameControler.instance)
                GameControler.instance.OnClickStopGame(null, null);
        }
    }

    void OnDestroy () {
        SettingCtr.instance.OnScreenOrientationChange -= Setting;
    }
}
