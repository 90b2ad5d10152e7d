/*
 * Connects the in-game buttons to pausing, help, undo, game over and starting a timed game. It
 * keeps the sound toggle in step with saved user data, and loads a deal from the server before
 * play starts. Pausing only stops UI_Main's timer and opens a view, and Continue restarts the
 * timer only while a game is running. instance is set in Start, not Awake, so it stays null until
 * this object's first frame, yet SDKManager's play message reads it. LoadDealAndPlay is a
 * coroutine and must be started by a MonoBehaviour.
 */
using BH.Core.Base;
using static CardSuit;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GameControler : BaseView
{
    public static GameControler instance;

    public GameObject pauseObj;
    public Toggle soundObj;
    public GameObject helpObj;

    public GameObject unDoObj;
    public GameObject startObj;
    public GameObject submitObj;

    private UserData userData;
    private void Start()
    {
        instance = this;
        userData = SettingCtr.instance.GetUserData();

        AddButtonEvent(pauseObj, OnClickPauseGame);
        if (soundObj != null)
        {
            // Set before the listener is added, so loading the saved value doesn't fire
            // SoundControl and save it again.
            soundObj.isOn = userData.sound;
            soundObj.onValueChanged.AddListener(SoundControl);
        }
        AddButtonEvent(helpObj, OnClickHelp);
        AddButtonEvent(unDoObj, OnClickUnDo);
        AddButtonEvent(submitObj, OnClickStopGame);
        AddButtonEvent(startObj, OnClickStartGame);
    }

    public void OnClickStartGame(GameObject btn, object sender)
    {
        if (CardPlayer.instance)
        {
            // A timed game is no daily challenge: no day of its own.
            SettingCtr.instance.tzDT = default(DateTime);
            // LoadDealAndPlay makes this same call with the same 300 and -1 after its download.
            CardPlayer.instance.ChallengeGame(300, -1);
        }
    }

    public void OnClickStopGame(GameObject btn, object sender)
    {
        PauseGame();
        ViewBase<UI_GameOver>.Open();
    }

    public void OnClickPauseGame (GameObject btn, object sender)
    {
        PauseGame();
        ViewBase<UI_GameTip>.Open();
        SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
    }

    private void PauseGame()
    {
        UI_Main.instance.PauseTimer();
    }

    /// <summary>
    /// Resumes the timer only while SettingCtr reports a game in progress, so closing a view on the
    /// menu starts no clock.
    /// </summary>
    public void Continue()
    {
        if (SettingCtr.instance.isPlaying)
        {
            UI_Main.instance.ContinueTimer();
        }
    }

    /// <summary>
    /// Applies the toggle to SoundMgr at once, then asks SettingCtr to save the user data.
    /// </summary>
    public void SoundControl(bool isOn)
    {
        userData.sound = isOn;
        SoundMgr.instance.Switch(userData.sound);
        SettingCtr.instance.SaveUserData();
    }

    public void OnClickHelp(GameObject btn, object sender)
    {
        PauseGame();

        if (SettingCtr.instance.isPlaying)
        {
        }

        ViewBase<UI_GameHelp>.Open();

        SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
    }

    public void OnClickUnDo(GameObject btn, object sender)
    {
        CardPlayer.instance.UnDo();

        SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
    }

    /// <summary>
    /// Collects card data pile by pile, from sevenCollect into the "seven" list and from
    /// fourCollect into "four", keeping each pile's cList order. With no CardGround the map stays
    /// empty.
    /// </summary>
    public void GetAndSendRecord()
    {
        Dictionary<string, List<WebCardData>> listMap = new Dictionary<string, List<WebCardData>>();
        List<WebCardData> sevenList = new List<WebCardData>();
        List<WebCardData> fourList = new List<WebCardData>();

        if (CardGround.instance)
        {
            listMap.Add("seven", sevenList);
            for (int i = 0; i < CardGround.instance.sevenCollect.Length; i++)
            {
                List<Card> lists = CardGround.instance.sevenCollect[i].cList;
                for (int j = 0; j < lists.Count; j++)
                {
                    sevenList.Add(lists[j].GetCardData());
                }
            }
            listMap.Add("four", fourList);
            for (int i = 0; i < CardGround.instance.fourCollect.Length; i++)
            {
                List<Card> lists = CardGround.instance.fourCollect[i].cList;
                for (int j = 0; j < lists.Count; j++)
                {
                    fourList.Add(lists[j].GetCardData());
                }
            }
        }
    }

    //主动检查是否可以通关
    public void CheckAutoFinish()
    {
        // Same walk as GetAndSendRecord, but over the sevenCollect piles only.
        Dictionary<string, List<WebCardData>> listMap = new Dictionary<string, List<WebCardData>>();
        List<WebCardData> sevenList = new List<WebCardData>();

        if (CardGround.instance)
        {
            listMap.Add("seven", sevenList);
            for (int i = 0; i < CardGround.instance.sevenCollect.Length; i++)
            {
                List<Card> lists = CardGround.instance.sevenCollect[i].cList;
                for (int j = 0; j < lists.Count; j++)
                {
                    sevenList.Add(lists[j].GetCardData());
                }
            }
        }
    }

    /// <summary>
    /// Set by LoadDealAndPlay from CardOrderResult, not straight from the downloaded lists.
    /// </summary>
    public List<GCard>  list24;
    public List<GCard> list28;

    /// <summary>
    /// Downloads the deal rules for FightMatchData.gameCode, builds the two card lists and starts a
    /// 300-second challenge, with a loading image shown meanwhile. The web view is destroyed before
    /// the request.
    /// </summary>
    public IEnumerator LoadDealAndPlay()
    {
        WebManager.instance.DestroyWebView();

        TipsManagerOnlyMe.instance.LoadingImageTip(true);
        WWW data = new WWW("https://www.card-portal.example/cardType/getRule?gameCode=" + FightMatchData.gameCode);
        Debug.Log("等待下载");
        float timer = 0;
        while (!data.isDone)
        {
            timer += Time.deltaTime;
            // The first second is always waited out. After that, any frame with no network route
            // opens the offline page and stops the wait; while a route exists, the loop waits as
            // long as the download takes.
            if (timer > 1 && !NetWorkManager.Instance.IsCanConnect())
            {
                Debug.Log("网络连接超时，开启断网页面");
                SDKManager.instance.OpenWebByGet(WebManager.instance.GetLoaclUrl());
                break;
            }

            yield return new WaitForEndOfFrame();
        }
        Debug.Log("下载完成");
        Debug.Log(data.text);
        // A timed-out or failed download has no deal to read.
        if (!data.isDone || !string.IsNullOrEmpty(data.error))
        {
            data.Dispose();
            TipsManagerOnlyMe.instance.LoadingImageTip(false);
            yield break;
        }

        JsonData jd = JsonMapper.ToObject(data.text);
        data.Dispose();
        JsonData l24 = jd["bk_list24"];
        List<GCard> list_24 = new List<GCard>();
        // Each entry needs a type and a number. ToJson renders the JSON number as text,
        // Convert.ToInt32 parses it, and type is then cast to Card.CardType.
        for (int i = 0; i < l24.Count; i++)
        {
            GCard gCard = new GCard();
            gCard.type = (Card.CardType)Convert.ToInt32(l24[i]["type"].ToJson());
            gCard.number = Convert.ToInt32(l24[i]["number"].ToJson());
            list_24.Add(gCard);
        }
        JsonData l28 = jd["bk_list28"];
        List<GCard> list_28 = new List<GCard>();
        for (int i = 0; i < l28.Count; i++)
        {
            GCard gCard = new GCard();
            gCard.type = (Card.CardType)Convert.ToInt32(l28[i]["type"].ToJson());
            gCard.number = Convert.ToInt32(l28[i]["number"].ToJson());
            list_28.Add(gCard);
        }

        CardOrderResult cardResult = new CardOrderResult(list_24, list_28);

        list24 = cardResult.getBk_list24();
        for (int i = 0; i < list_24.Count; i++)
        {
            Debug.Log(list24[i].type + " " + list24[i].number);
        }
        list28 = cardResult.getBk_list28();
        for (int i = 0; i < list_28.Count; i++)
        {
            Debug.Log(list28[i].type + " " + list28[i].number);
        }


        TipsManagerOnlyMe.instance.LoadingImageTip(false);

        Debug.Log("准备开始游戏");
        if (CardPlayer.instance)
        {
            Debug.Log("开始游戏");
            // Same start as OnClickStartGame. Sound then goes back to the user's setting, because
            // opening the web view switched it off, and isPlayed is set again.
            SettingCtr.instance.tzDT = default(DateTime);
            CardPlayer.instance.ChallengeGame(300, -1);
            Debug.Log("设置声音");
            UserData user = SettingCtr.instance.GetUserData();
            SoundMgr.instance.Switch(user.sound);
            SDKManager.instance.isPlayed = true;
        }
    }
}
