/*
 * Bridges Unity to a native Android ad SDK. On Start it initializes the SDK with the current Unity
 * activity, and later it shows rewarded or interstitial ads by the ad ids held in
 * SDKArgsEventHandle. Each call fetches the Java singleton afresh through its static getInstance.
 * Before showing, both paths ask the SDK whether that ad is loaded, where 1 means yes, and record
 * which kind is being shown in SDKManager.instance.isRewardedVideo. A missing rewarded ad notifies
 * the web page and requests another ad, while a missing interstitial submits the score at once.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class AdsManager : MonoBehaviour
{
    [DllImport("__Internal")]//调用原生iOS
    private static extern void getInstance(string userId, string cid);

    [DllImport("__Internal")]
    private static extern void adShow(int type,string userId);

	/// <summary>
	/// Set in Awake, so it is usable only after this component has awoken; a second AdsManager
	/// would overwrite it.
	/// </summary>
	public static AdsManager Instance;
	/// <summary>
	/// Holds the callback passed to Play, assigned only when a rewarded ad is actually shown.
	/// </summary>
	public Action videoAction;

	void Awake()
	{
		Instance = this;
	}
	void Start()
	{
		InitAdSDK();
	}
    

	void InitAdSDK()
	{
		Debug.Log("init");

		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"); 
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass jc2 = new AndroidJavaClass ("com.lali.main.Main"); 
		AndroidJavaObject jo2 = jc2.CallStatic<AndroidJavaObject>("getInstance",new object[]{});
		jo2.Call("unityInit",jo,"YOUR_ADS_APP_ID","YOUR_ADS_APP_KEY",string.Empty,"1.0");
	}

    public void Play(System.Action action)
    {

		SDKManager.instance.isRewardedVideo = true;
        //Android
		Debug.Log("Show Reward Ads");
		AndroidJavaClass jc2 = new AndroidJavaClass ("com.lali.main.Main");
		AndroidJavaObject jo2 = jc2.CallStatic<AndroidJavaObject>("getInstance",new object[]{});

		Debug.Log("loaded:"+SDKArgsEventHandle.Instance.rewardLoadedAd);
		Debug.Log ("判断缓冲接口");
		int isLoaded = jo2.Call<int>("isLoaded",new object[]{SDKArgsEventHandle.Instance.rewardLoadedAd});
		Debug.Log("isloaded "+ isLoaded);
		if (isLoaded == 1) {
			jo2.Call("showLoadedAd",new object[]{"YOUR_ADS_APP_ID",
					SDKArgsEventHandle.Instance.rewardLoadedAd});
			videoAction = action;
		} 
		else 
		{
			Debug.Log ("广告加载失败");
			// No ad is ready: the embedded web page's videoDownloading() function is run, then the
			// SDK is asked to load another ad with type 3; the action argument is not stored on
			// this path.
			WebManager.instance._webView.EvaluatingJavaScript ("videoDownloading();");
			LoadNextAd(3);
        }
    }

	/// <summary>
	/// 插页广告
	/// </summary>
    public void PlayInsert(){
		SDKManager.instance.isRewardedVideo = false;
		Debug.Log("Show Insert Ads");
		AndroidJavaClass jc2 = new AndroidJavaClass ("com.lali.main.Main");
		AndroidJavaObject jo2 = jc2.CallStatic<AndroidJavaObject>("getInstance",new object[]{});
        Debug.Log ("insert:" + SDKArgsEventHandle.Instance.insertLoadedAd);
		int isLoaded = jo2.Call<int>("isLoaded",new object[]{SDKArgsEventHandle.Instance.insertLoadedAd});
		Debug.Log("isloaded "+ isLoaded);
		if (isLoaded == 1) {
			jo2.Call("showLoadedAd",new object[]{"YOUR_ADS_APP_ID",
					SDKArgsEventHandle.Instance.insertLoadedAd});
		} 
		else 
		{
			Debug.Log ("广告加载失败 直接提交比分");
			// Falls back to submitting the score from the game-over screen without showing any ad.
			UI_GameOver.instance.OnClickSubmit();
		}
    }

	public void LoadNextAd(int type){
		AndroidJavaClass jc2 = new AndroidJavaClass ("com.lali.main.Main");
		AndroidJavaObject jo2 = jc2.CallStatic<AndroidJavaObject>("getInstance",new object[]{});
		jo2.Call ("loadNextAd",new object[] { "YOUR_ADS_APP_ID",type });
	}

}
