/*
 * Game-over view that computes the final score from UI_Main's score and remaining time. It keeps
 * today's best and the all-time best in PlayerPrefs under "Score", animates the numbers and
 * submits the result of a match. A countdown starts submission on its own. Submission may play an
 * interstitial ad instead; otherwise OnClickSubmit stores the scores, posts them and, when a
 * connection is available, stops the game and closes the view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;

public class UI_GameOver : ViewBase<UI_GameOver>
{
    public static UI_GameOver instance;
    public Text m_ScoreText;
    public Text m_TimeBenus_Text;
    public Text m_FinalScore_Text;
    public Text m_BestTtoday_Text;
    public Text m_BestAll_Time_Text;
    public Button m_SubmitObj;
    public Image m_CountDownImg;

    public ScoreData data;
    bool isSubmit;
    string scoreJson;
    /// <summary>
    /// Starts at -2, so the countdown ring stays full for 2 seconds before it drains.
    /// </summary>
    float startTime = -2;
    void Awake()
    {
        instance = this;
        m_SubmitObj.onClick.AddListener(SubmitScores);
    }

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        startTime = -2;
        isSubmit = false;

        if (PlayerPrefs.HasKey("Score"))
        {
            scoreJson = PlayerPrefs.GetString("Score");
        }
        data = JsonUtility.FromJson<ScoreData>(scoreJson);
        if (data == null)
        {
            data = new ScoreData();
        }

        data.score = UI_Main.instance.Score;
        data.lastTime = UI_Main.instance.Time;
        // Remaining time counts only when the score is positive: score 300 with time 120 gives
        // 420, and score 0 gives 0.
        data.finalScore = (data.score > 0) ? (data.score + data.lastTime) : 0;//前提得赢了一次

        string todayTime = DateTime.Now.ToShortDateString();
        // A new day resets today's best to this result even if it is lower. The date string
        // follows the device's short date format.
        if (data.todayTime != todayTime || data.bestTtoday < data.finalScore)
        {
            data.todayTime = todayTime;
            data.bestTtoday = data.finalScore;
        }
        if (data.bestAll < data.finalScore)
        {
            data.bestAll = data.finalScore;
        }

        
        Tween.TweenValue(m_ScoreText, 0, data.score, 1);
        Tween.TweenValue(m_TimeBenus_Text, 0, data.lastTime, 1);
        Tween.TweenValue(m_FinalScore_Text, 0, data.finalScore, 1);
        Tween.TweenValue(m_BestTtoday_Text, 0, data.bestTtoday, 1);
        Tween.TweenValue(m_BestAll_Time_Text, 0, data.bestAll, 1);
    }

    void Update()
    {
        if (isSubmit)
            return;
        startTime += Time.deltaTime;
        // The fill falls from 1 at 0 to 0 at 5, about 7 seconds after Refresh, because
        // Image.fillAmount is clamped to 0..1 and shows a full ring during the -2 start. After
        // that SubmitScores runs once.
        if (startTime > 5)
        {
            SubmitScores();
            isSubmit = true;

        }
        else
        {
            m_CountDownImg.fillAmount = (5 - startTime) / 5;
        }
    }

    private void SubmitScores()
    {
        // Whenever PlayADVideoCount is a multiple of 3 (0, 3, 6 ...), an interstitial plays
        // instead of the submission.
        if (SDKManager.instance.PlayADVideoCount % 3 == 0)
        {
            AdsManager.Instance.PlayInsert();
        }
        else
        {
            OnClickSubmit();
        }
    }

    public void OnClickSubmit()
    {
        string json = JsonUtility.ToJson(data);
        // Saved before the network check, so the bests persist even without a connection.
        PlayerPrefs.SetString("Score", json);

        Debug.LogError("Score: " + string.Format("https://www.scores.example/single/submit", data.finalScore, FightMatchData.type, FightMatchData.confId));
        // Cup games send the round from FightMatchData, and other matches send round -1. confId
        // and round must parse as integers.
        if (FightMatchData.iscup == "yes")
        {
            string json1 = JsonUtility.ToJson(new SubmitData() { score = data.finalScore, type = FightMatchData.type ,confId = int.Parse(FightMatchData.confId), round=int.Parse(FightMatchData.round) }); //晋级赛发这个链接+轮数；
            if (NetWorkManager.Instance.IsCanConnect())
            {
                SDKManager.instance.OpenWebByPost("https://www.scores.example/cupGame/cupSubmit", json1);//赛制
                if (CardPlayer.instance)
                {
                    CardPlayer.instance.StopGame();
                }
                FightMatchData.Clear();
                Close();
            }
            else
            {
                // Without a connection, the view stays open and the no-internet view is shown.
                UI_NoInter.Open(); UI_NoInter.isWeb = false;
            }
        }
        else
        {
            string json1 = JsonUtility.ToJson(new SubmitData() { score = data.finalScore, type = FightMatchData.type ,confId = int.Parse(FightMatchData.confId), round= -1});
            if (NetWorkManager.Instance.IsCanConnect())
            {
                SDKManager.instance.OpenWebByPost("https://www.scores.example/single/submit", json1);//匹配赛
                if (CardPlayer.instance)
                {
                    CardPlayer.instance.StopGame();
                }
                FightMatchData.Clear();
                Close();
            }
            else
            {
                UI_NoInter.Open(); UI_NoInter.isWeb = false;
            }
        }

    }
}

[System.Serializable]
public class ScoreData
{
    public int  score;//输赢的分
    public int lastTime;//剩余时间分
    public int finalScore;//最终分

    public string todayTime;//今天最好成绩的时间
    public int bestTtoday;//今天的最好成绩

    public int bestAll;//总的最好成绩
};
