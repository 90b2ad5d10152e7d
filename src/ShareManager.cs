/*
 * Sends share requests to UnityAndroidExtras by platform type: Facebook shares the link as text,
 * and the other types share an image with the title and link. For an image share, the picture is
 * first downloaded once by a coroutine and saved under persistentDataPath. Its file URI is then
 * kept in imgPath for later calls. Awake must run before callers use the static instance.
 */
using UnityEngine;
using System.Collections;

public class ShareManager : MonoBehaviour
{
    public static ShareManager instance;

    public ShareManager()
    {
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Empty until the first download succeeds; after that, every image share reuses that file
    /// whatever imgUrl it passes.
    /// </summary>
    string imgPath;

    public void ShowShareView(ShareData data)
    {
        switch (data.type)
        {
            case "facebook":
                ShareText(data.url, "facebook", "https://www.facebook.com/");
                break;
            case "twitter":
                ShareImage(data.title + "\t\n" + data.url, data.picture, "twitter", "https://twitter.com/");
                break;
            default:
                ShareImage(data.title + "\t\n" + data.url, data.picture, data.type, data.appUrl);
                Debug.LogError("没有此平台！");
                break;
        }
    }

    public void ShareText(string fblink, string appName, string appUrl)
    {
        UnityAndroidExtras.instance.shareText(fblink, appName, appUrl);
    }

    public void ShareImage(string content, string imgUrl, string appName, string appUrl)
    {
        if (string.IsNullOrEmpty(imgPath))
        {
            WriteIntoPic(imgUrl, () =>
            {
                UnityAndroidExtras.instance.shareImage(content, imgPath, appName, appUrl);
            });
        }
        else
        {
            UnityAndroidExtras.instance.shareImage(content, imgPath, appName, appUrl);
        }
    }

    public void StartApp(string appPkg, string marketPkg)
    {
        UnityAndroidExtras.instance.startApp(appPkg, marketPkg);
    }


    public void WriteIntoPic(string imgUrl, System.Action action)
    {
        StartCoroutine(WritePic(imgUrl, action));
    }

    IEnumerator WritePic(string imgUrl, System.Action action)
    {
        using (WWW www = new WWW(imgUrl))
        {
            yield return www;
            // If the download fails, the callback never runs and imgPath stays empty, so the next
            // share tries again.
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                System.IO.File.WriteAllBytes(Application.persistentDataPath + "/test.png", www.bytes);
                imgPath = "file://" + Application.persistentDataPath + "/test.png";
                yield return new WaitForSeconds(0.02f);
                action?.Invoke();
            }
        }
    }

}
