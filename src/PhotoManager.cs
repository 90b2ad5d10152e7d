using System;
using System.Runtime.InteropServices;
using UnityEngine;
public class PhotoManager
{
    #region 单利  
    private static PhotoManager instance;
    public static PhotoManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PhotoManager();
            }
            return instance;
        }
    }
    public PhotoManager() {
#if UNITY_ANDROID && !UNITY_EDITOR
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//固定写法
        unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");//固定写法
        m_PhotoManagerObj = new AndroidJavaObject("com.unity.photo.spider.SDKManager"); //Class与InitSDKManager对应
#endif
    }
    #endregion

    private AndroidJavaObject unityActivity;
    private object m_PhotoManagerObj;
    #region Mobile
    [DllImport("__Internal")]
    private static extern void SettingAvaterFormiOS(string strObjectName, string strFuncName, string strFileName);
#endregion

    #region Mobile
    /// <summary>
    /// 打开手机相册 Mobile
    /// </summary>
    /// <param name="strObjectName"></param>
    /// <param name="strFuncName"></param>
    /// <param name="strFileName"></param>
    /// <returns></returns>
    public void SettingAvaterFormMobile(string strObjectName, string strFuncName, string strFileName)
    {
        if (string.IsNullOrEmpty(strObjectName) || string.IsNullOrEmpty(strFuncName) || string.IsNullOrEmpty(strFileName))
        {
            Debug.Log("NativeHandle::SettingAvaterFormMobile params is invalid");
            return;
        }

#if UNITY_IPHONE
		SettingAvaterFormiOS(strObjectName, strFuncName, strFileName);
#elif UNITY_ANDROID
        Debug.Log("NativeHandle::SettingAvaterFormMobile no handle at this Modlue");
        if (m_PhotoManagerObj == null)
            return;
        ((AndroidJavaObject)m_PhotoManagerObj).Call("SettingAvaterFormMobile",
            new object[] { this.unityActivity, strObjectName, "SavePhoto" });
#elif UNITY_WP8
		Debug.Log("NativeHandle::SettingAvaterFormMobile no handle at this Modlue");
#elif UNITY_EDITOR
        Debug.Log("NativeHandle::SettingAvaterFormMobile no handle at this Modlue");
#else
		Debug.Log("NativeHandle::SettingAvaterFormMobile no handle at this Modlue");		
#endif
    }
    #endregion

    #region 拍成功后Base64转Texture2d
    /// <summary>
    /// 拍成功后Base64转Texture2d
    /// </summary>
    /// <param name="base64"></param>
    public Texture2D SavePhoto(string base64)
    {
        byte[] bytes = System.Convert.FromBase64String(base64);
        return BttetoPicByByte(bytes);
    }
    #endregion

    #region 拍照后马上缩小图片
    /// <summary>
    /// 拍照后马上缩小图片
    /// </summary>
    /// <param name="base64"></param>
    /// <returns></returns>
    public Texture2D SaveMiniPhoto(string base64)
    {
        byte[] bytes = System.Convert.FromBase64String(base64);
        return BttetoPicByByte(bytes);
    }
    #endregion

    #region Base64 转换成 Texture2D
    /// <summary>
    /// Base64 转换成 Texture2D 
    /// </summary>
    /// <param name="base64"></param>
    /// <returns></returns>
    private Texture2D BttetoPic(string base64)
    {
        Texture2D photo = new Texture2D(600, 400);
        byte[] bytes = System.Convert.FromBase64String(base64);
        photo.LoadImage(bytes);
        return photo;
    }
    #endregion

    #region (二进制)byte[]转为Texture2D
    public Texture2D BttetoPicByByte(byte[] bytes)
    {
        Texture2D photo = new Texture2D(600, 400);
        photo.LoadImage(bytes);
        return photo;
    }
    #endregion

    #region  ...
    /// <summary>
    /// 将一张图片截取成与目标一样的尺寸
    /// </summary>
    /// <param name="targetHeight"></param>
    /// <param name="targetWidth"></param>
    /// <param name="curHeight"></param>
    /// <param name="curWidth"></param>
    /// <param name="newHeight"></param>
    /// <param name="newWidth"></param>
    public static void GetCutSize(int targetHeight, int targetWidth, int curHeight, int curWidth,
        ref int newHeight, ref int newWidth)
    {
        float scale = 1.0f;
        if (curWidth > targetWidth)
        {
            scale = (float)targetWidth / curWidth;
        }
        newHeight = (int)(curHeight * scale);

        if (newHeight > targetHeight)
        {
            scale = (float)targetHeight / curHeight;
        }

        newHeight = (int)(curHeight * scale);
        newWidth = (int)(curWidth * scale);
    }
    #endregion
}
