/*
 * Stores and reads a token, and checks for or launches other apps by package name, through an
 * Android Java helper class reached from a lazily created singleton. Each method looks up the
 * current Unity activity and creates a new helper object per call. SetToken also saves the token
 * in PlayerPrefs under "token", but GetToken reads only from the helper, not from PlayerPrefs.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class CookieSDKManager
{
    //存储数据
    [DllImport("__Internal")]
	private static extern void _SaveToken(string str);
    //取出数据
    [DllImport("__Internal")]
    private static extern string _GetToken();

    /// <summary>
    /// Created on first access to Instance.
    /// </summary>
    private static CookieSDKManager instance;
    public static CookieSDKManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CookieSDKManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// 存储token
    /// </summary>
    public void SetToken(string token)
    {
        // 此方法为android方法
        PlayerPrefs.SetString("token", token);

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject myCookie = new AndroidJavaObject("com.android.unitysdk.cookie.MyCookie");
        myCookie.Call("SetCookie", jo, token);
    }

    /// <summary>
    /// 取出token
    /// </summary>
    /// <returns></returns>
    public string GetToken()
    {
        // 此方法为android方法
        AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"); 
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject myCookie = new AndroidJavaObject("com.android.unitysdk.cookie.MyCookie");
        return myCookie.Call<string>("GetCookie", jo);
    }

    public bool IsHasGame(string packageName)
    {
        AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"); 
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject myCookie = new AndroidJavaObject("com.android.unitysdk.cookie.MyCookie");
        // CallStatic runs a static Java method through the object's class with the activity and
        // package name, and its bool result is returned unchanged.
        return myCookie.CallStatic<bool>("isAvilible", jo,packageName);
    }

    public void StartGame(string packageName)
    {
        AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"); 
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject myCookie = new AndroidJavaObject("com.android.unitysdk.cookie.MyCookie");
        // Also a static Java call, given the activity so the helper can start the named package.
        myCookie.CallStatic("startActivityForPackage",jo,packageName);
    }
}
