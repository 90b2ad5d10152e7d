/*
 * Holds the user's settings as a UserData object stored as JSON in PlayerPrefs under key, and
 * applies them. Applying them covers the card and background art through SpriteMgr, the screen
 * orientation, and the language and orientation callbacks. Awake loads or creates the settings and
 * applies them, so SpriteMgr.instance must already be set when it runs. SaveUserData writes the
 * settings and applies them again.
 */
using System;
using UnityEngine;

public class SettingCtr : MonoBehaviour
{
	public static SettingCtr instance;
	public Action OnScreenOrientationChange;
	public Action SetupLanguage;
	public enum GameType
	{
		Random,
		Alive,
		Challenge
	}
	public GameType gameType { get; set; }
	public bool isPlaying;
	public string key = "userData";
	private UserData userData;

	void Awake()
	{
		Application.targetFrameRate = 30;

		// On first run, screenDirection follows the current orientation, 0 for either portrait and
		// 1 otherwise, and the settings are saved at once.
		if (PlayerPrefs.HasKey(key))
		{
			userData = JsonUtility.FromJson<UserData>(PlayerPrefs.GetString(key));
		}
		else
		{
			userData = new UserData()
			{
				screenDirection = (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown) ? 0 : 1
			};
			SaveUserData();
		}
		
		RefreshUserData();
		Screen.sleepTimeout = SleepTimeout.NeverSleep; //屏幕常亮
		// Assigned only after the settings are applied.
		instance = this;
	}

	public UserData GetUserData()
	{
		return userData;
	}

	public void SaveUserData()
	{
		string json = JsonUtility.ToJson(userData);
		PlayerPrefs.SetString(key, json);
		RefreshUserData();
	}

	void Update()
	{
		// In auto-rotate mode (2), each change of the device orientation is cached and reported
		// once through OnScreenOrientationChange.
		if (Screen.orientation != curScreenOrientation && userData.screenDirection == 2)
		{
			curScreenOrientation = Screen.orientation;
			OnScreenOrientationChange();
		}
	}
	/// <summary>
	/// Only Update writes this, so it holds the last orientation that Update saw.
	/// </summary>
	ScreenOrientation curScreenOrientation;
	/// <summary>
	/// 获取当前屏幕方向，0为竖屏，1为横屏
	/// </summary>
	public int GetOrientation()
	{
		//自动旋转时根据当前屏幕方向判断
		if(userData.screenDirection == 2){
			if(
			curScreenOrientation == ScreenOrientation.Portrait||
			curScreenOrientation == ScreenOrientation.PortraitUpsideDown
			){
				return 0;
			}else{
				return 1;
			}
	     }else{
			//直接返回设置的 0 或 1 
		return userData.screenDirection;
		}
	}

	public System.DateTime tzDT { get; set; }
	public ChallengeData tzCD { get; set; }//挑战模式数据
	public bool needPlayCrownAnima { get; set; }

	void RefreshUserData()
	{
		SpriteMgr.instance.SetSprite(userData.cardFront, userData.cardBack, userData.MainBg, userData.cardFrame);
		// screenDirection 0 locks portrait, 1 locks landscape right, and 2 enables auto rotation.
		if (userData.screenDirection == 0)
		{
			Screen.orientation = ScreenOrientation.Portrait;
		}
		if (userData.screenDirection == 1)
		{
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
		if (userData.screenDirection == 2)
		{
			Screen.orientation = ScreenOrientation.AutoRotation;
		}

		if (SetupLanguage != null)
			SetupLanguage();

		if (OnScreenOrientationChange != null)
			OnScreenOrientationChange();
	}
}
