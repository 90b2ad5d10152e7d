/*
 * Persistent bridge between the game and the embedded web pages. On start it resets EncryptModel's
 * chains to no-ops and requests the init data. The response fills FightGameData.mGameData,
 * installs the encrypt and decrypt rules and supplies the public key that OpenWebByPost needs.
 * Pages talk back through onReceivedMessage, which acts on the message path: network checks,
 * reward videos, sharing, app launching, avatar upload and game start. isPlayed gates the play
 * message: it is cleared whenever a page is shown and set when a game starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BH.Core.Base;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SDKManager : BaseView
{
    public static SDKManager instance;

    /// <summary>
    /// True at start, so a play message starts a game only after OpenWebByGet or OpenWebByPost has
    /// shown a page.
    /// </summary>
    public bool isPlayed = false;
    public int PlayADVideoCount = 0;

    public bool isRewardedVideo;

    private static Dictionary<string, int> fm;

    [DllImport("__Internal")]
    private static extern void SettingAvaterFormiOS(string strObjectName, string strFuncName, string strFileName);
    [DllImport("__Internal")]
    private static extern void OpenQkWallTask(string gameId, string thirdUserId, string currencyType);
    [DllImport("__Internal")]
    private static extern void StartAppOnIOS(string itmAppUrl);
    [DllImport("__Internal")]
    private static extern void ShareOnIOS(string url, string title, string picture, string appUrl);

    /// <summary>
    /// Awake sets instance before any Start runs, and the object survives scene loads.
    /// </summary>
    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Until init data arrives, both chains leave values unchanged.
        EncryptModel.Instance.InitPassFun(null, true);
        EncryptModel.Instance.InitPassFun(null, false);

        RequestInitData();

        isPlayed = true;
        Screen.fullScreen = true;
    }

    void Update()
    {
    }

    private Action OnReceiveAction;
    #region InitData

    //请求获得
    public void RequestInitData(Action action=null)
    {
        Debug.Log("请求初始化数据: " + string.Format("https://www.card-portal.example/user/getGameInitData?gameId={0}", FightGameData.gameId));
        C_UnityWebRequest.Instance.Get(string.Format("https://www.card-portal.example/user/getGameInitData?gameId={0}", FightGameData.gameId), GetInitData);
        OnReceiveAction = action;
    }

    //获取请求
    private void GetInitData(UnityWebRequest obj)
    {
        string jsonStr = obj.downloadHandler.text;
        // An empty body leaves the chains and the data as they were, and the stored action never
        // runs.
        if (string.IsNullOrEmpty(jsonStr))
        {
            return;
        }
        Debug.LogError("JSON length: " + jsonStr.Length);

        try
        {
            FightGameData.Instance.mGameData = JsonUtility.FromJson<GameInitData>(jsonStr);
        }
        catch (Exception)
        {
            // On bad JSON, mGameData becomes an empty object and the exception is rethrown, so the
            // chains and the action are skipped.
            FightGameData.Instance.mGameData = new GameInitData();
            Debug.LogError("tyr cachet");
            throw;
        }

        // encryptKey and decryptKey use the op|number form that InitPassFun parses.
        EncryptModel.Instance.InitPassFun(FightGameData.Instance.mGameData.encryptKey, true);
        EncryptModel.Instance.InitPassFun(FightGameData.Instance.mGameData.decryptKey, false);
        // The action runs at most once per request and is then cleared.
        if (OnReceiveAction != null)
        {
            OnReceiveAction();
            OnReceiveAction = null;
        }
    }

    #endregion

    #region 处理交互数据
    /// <summary>
    /// 打开网页视图
    /// </summary>
    /// <param name="url"></param>
    /// <param name="isShow"></param>
    public void OpenWebByGet(string url,bool isShow=true)
    {
        Debug.LogError("网页跳转url: "+url);
        if (isShow)
        {
            isPlayed = false;
            Debug.LogError("关闭声音");
            SoundMgr.instance.Switch(false);
        }
        WebManager.instance.OpenWebViewByGet(url, onReceivedMessage, isShow);
    }

    /// <summary>
    /// The body is RSA-encrypted and sent as the jsonData field, while an empty body goes through
    /// unchanged. Encryption needs the public key from the init data.
    /// </summary>
    public void OpenWebByPost(string url,string base64Str, bool isShow = true)
    {
        if (isShow)
        {
            isPlayed = false;
            SoundMgr.instance.Switch(false);
        }
        if (!string.IsNullOrEmpty(base64Str))
        {
            base64Str = "jsonData=" + EncryptModel.RSAEncrypt(base64Str);
        }
        WebManager.instance.OpenWebViewByPost(url, base64Str, onReceivedMessage, isShow);
    }

    /// <summary>
    /// 网页交互触发事件
    /// </summary>
    /// <param name="message"></param>
    public void onReceivedMessage(UniWebView webView,UniWebViewMessage message)
    {
        Debug.LogError("网页 地址："+message.path);
        switch (message.path)
        {
            case "gotoError":
                instance.OpenWebByGet(WebManager.instance.GetLoaclUrl());
                Debug.LogError("gotoError 进入断网页面");
                break;

            case "checkNetwork":
                //检测网络
                if (!NetWorkManager.Instance.IsCanConnect())
                {
                    instance.OpenWebByGet(WebManager.instance.GetLoaclUrl());
                }
                Debug.LogError("checkNetwork 检测网络");
                break;
            case "gobackGame":
                if (NetWorkManager.Instance.IsCanConnect())
                {
                    instance.OpenWebByGet("https://www.card-portal.example/single/gobackGame");
                }
                else
                {
                    OpenWebByGet(WebManager.instance.GetLoaclUrl());
                }
                break;

            // When AdsManager runs the reward action, the page is told through changeVideoFlag,
            // and the reward is posted with the stored lastPass, the local time and gameId.
            // OpenWebHome then calls watchedVideo_2 in the page.
            case "showRewardVideo":
                if (!NetWorkManager.Instance.IsCanConnect())
                {
                    OpenWebByGet(WebManager.instance.GetLoaclUrl());
                    return;
                }
                PlayRewardVideo(delegate
                {
                    WWWForm form = new WWWForm();
                    form.AddField("lastPass", FightGameData.Instance.MToken.lastPass);
                    form.AddField("time", DateTime.Now.ToString());
                    form.AddField("gameId", FightGameData.gameId);
                    WebManager.instance._webView.EvaluatingJavaScript("changeVideoFlag();");
                    C_UnityWebRequest.Instance.Post("https://www.card-portal.example/callback/advCallback", form, OpenWebHome);
                    Debug.LogError("视屏广告 奖励获取");
                });
                break;

            // The page hands over its lastPass, which FightGameData keeps through SetCookie;
            // reward and points requests later send it.
            case "getlastPass":
                string lastPass = message.args["lastPass"].ToString();

                FightGameData.Instance.SetCookie(lastPass);
                break;

            case "getShareImg":
                //创建图片 
                string shareImgUrl = "https://" + message.args["ShareImg"];
                ShareManager.instance.WriteIntoPic(shareImgUrl, null);
                break;

            // type, confId and iscup are read without a key check; only round is optional. With no
            // route, no game starts but isPlayed stays set. The check below then opens the offline
            // page, and its OpenWebByGet clears isPlayed so a later play can retry.
            case "play":
                //开启声音
                if (isPlayed)
                {
                    return;
                }
                isPlayed = true;
                FightMatchData.type = message.args["type"];
                FightMatchData.confId = message.args["confId"];
                FightMatchData.iscup = message.args["iscup"];
                if (message.args.ContainsKey("round"))
                {
                    FightMatchData.round = message.args["round"];
                }
                Debug.Log("从服务器获取卡牌数据");
                //进入游戏判断 网络状况
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    //没有网
                }
                else
                {
                    //开启游戏
                    PlayADVideoCount ++;
                    // Counts each started game and asks AdsManager to load the next ad before the
                    // deal downloads.
                    AdsManager.Instance.LoadNextAd(1);
                    StartCoroutine(GameControler.instance.LoadDealAndPlay());
                }
                if (!NetWorkManager.Instance.IsCanConnect())
                {
                    instance.OpenWebByGet(WebManager.instance.GetLoaclUrl());
                }
                break;

            case "integral":
                string token = FightGameData.Instance.MToken.lastPass;

                // The points page gets cid 0, with the stored lastPass as its token.
                OpenWebByGet(string.Format("https://points.reward-mall.example/Exchange/ec/extoken.shtml?cid={0}&token={1}", 0, token));

                break;

            case "switchUsers":
                Token tMToken = FightGameData.Instance.MToken;
                string passes = string.Empty;
                // Joins passList with a comma after every entry: [a, b] gives "a,b,", and an empty
                // list sends an empty pass.
                for (int i = 0; i < tMToken.passList.Count; i++)
                {
                    passes += tMToken.passList[i] + ",";
                }

                OpenWebByGet(string.Format("https://www.card-portal.example/user/userSwitch?gameId={0}&pass={1}", FightGameData.gameId, passes));
                //切换用户
                break;

            case "ChangeImage":
                // On Android, PhotoManager names SavePhoto as the callback on this object; on iOS
                // the name Test is passed on.
                PhotoManager.Instance.SettingAvaterFormMobile(gameObject.name, "Test", "image.png");
                break;

            case "ShareGame":
                if (ShareManager.instance)
                {              
                    ShareData shareData = new ShareData();
                    shareData.type = message.args["platform"];
                    shareData.title = message.args["title"];
                    shareData.picture = "https://" + message.args["picture"];
                    // The share link carries the page's code, ios and android values plus gameId;
                    // appUrl is optional.
                    shareData.url = "https://" + message.args["url"] + "?code=" + message.args["code"] + "&ios=" + message.args["ios"] + "&android=" + message.args["android"] + "&gameId=" + FightGameData.gameId;
                    if (message.args.ContainsKey("appUrl"))
                    {
                        shareData.appUrl = "https://" + message.args["appUrl"];
                    }
                    ShareManager.instance.ShowShareView(shareData);

                    Debug.LogError("地址： " + message.rawMessage);
                }
                break;

            case "OpenApp":
                if (ShareManager.instance)
                {
                    string package = message.args["appPkg"];
                    string market = message.args["marketPkg"];
                    ShareManager.instance.StartApp(package, market);
                    
                }
                break;

            case "CheckApp":
                string checkPackage = message.args["appPkg"];
                string checkMarket = message.args["marketPkg"];
                // Unlike OpenApp, this starts the app only if CookieSDKManager reports the package
                // installed; otherwise nothing happens.
                if (CheckGameHad(checkPackage))
                {
                    ShareManager.instance.StartApp(checkPackage, checkMarket);
                }
                break;

            default:

                break;
        }
    }

    /// <summary>
    /// Handles the reward post's response; the body is not read.
    /// </summary>
    private void OpenWebHome(UnityWebRequest obj)
    {
        WebManager.instance._webView.EvaluatingJavaScript("watchedVideo_2();");
        Debug.Log("获取广告奖励动效");
    }
    #endregion

    #region 拍照和头像
    public void OpenPhoto()
    {
        PhotoManager.Instance.SettingAvaterFormMobile(gameObject.name, "Test", "image.png");
    }

    bool isOpenPhoto = true;
    /// <summary>
    /// Native photo callback: the Base64 image is decoded and uploaded as the binary field imgStr,
    /// and a malformed string makes FromBase64String throw.
    /// </summary>
    public void SavePhoto(string data)
    {
        isOpenPhoto = true;
        byte[] bytes = System.Convert.FromBase64String(data);

        Debug.LogError(data);

        //使用web  request 服购
        WWWForm form = new WWWForm();
        form.AddBinaryData("imgStr", bytes);
        C_UnityWebRequest.Instance.Post("https://www.card-portal.example/user/postIcon", form, OnPhotoRequest);
    }

    /// <summary>
    /// 提交头像回来
    /// </summary>
    /// <param name="obj"></param>
    private void OnPhotoRequest(UnityWebRequest obj)
    {
        Debug.LogError(obj.downloadHandler.text);
        // The upload response text goes into the changeIcon URL as it is, and that page is opened.
        OpenWebByGet(string.Format("https://www.card-portal.example/user/changeIcon?imgStr={0}", obj.downloadHandler.text));
    }

    /// <summary>
    /// 获取Ios头像回调
    /// </summary>
    /// <param name="strResult"></param>
    private void OnAvaterCallBack(string strResult)
    {
        // Compares against the enum member's name. Only success loads and uploads the saved
        // image.png; cancel and failure do nothing.
        if (strResult.Equals(ENUM_AVATAR_RESULT.eResult_Success.ToString()))
        {
            StartCoroutine(LoadTexture("image.png"));
        }
        else if (strResult.Equals(ENUM_AVATAR_RESULT.eResult_Cancel.ToString()))
        {
        }
        else if (strResult.Equals(ENUM_AVATAR_RESULT.eResult_Failed.ToString()))
        {
        }

    }


    /// <summary>
    /// 协程得到头像
    /// </summary>
    /// <param name="name">文件名</param>
    /// <returns></returns>
    private IEnumerator LoadTexture(string name)
    {
        string path = "file://" + Application.persistentDataPath + "/" + name;
        using (WWW www = new WWW(path))
        {
            yield return www;
            if (www.error != null)
            {
            }
            else if (www.isDone)
            {
                isOpenPhoto = true;
                byte[] bytes = www.bytes;

                //使用web  request 服购
                WWWForm form = new WWWForm();
                form.AddBinaryData("imgStr", bytes);
                C_UnityWebRequest.Instance.Post("https://www.card-portal.example/user/postIcon", form, OnPhotoRequest);
            }
        }
    }
    #endregion

    #region 设备检测
    /// <summary>
    /// 检测游戏是否存在
    /// </summary>
    /// <param name="package"></param>
    /// <returns></returns>
    public bool CheckGameHad(string package)
    {
        return CookieSDKManager.Instance.IsHasGame(package);
    }
    /// <summary>
    /// 通过包名打开游戏
    /// </summary>
    /// <param name="package"></param>
    private void OpenGameByPackage(string package)
    {
        CookieSDKManager.Instance.StartGame(package);
    }
    #endregion

    #region 获取广告奖励
    private void PlayRewardVideo(Action rewardAction)
    {
        AdsManager.Instance.Play(rewardAction);
    }

    public void RewardVideoOver()
    {
    }
    #endregion
}

public class ShareData
{
    public string type;
    public string title;
    public string picture;
    public string url;
    public string appUrl;
}
