// Stand-in for the UnityAndroidExtras plug-in: the device's share sheet and app launcher, printed instead.
using UnityEngine;

public class UnityAndroidExtras
{
    public static readonly UnityAndroidExtras instance = new UnityAndroidExtras();

    public void shareText(string text, string appName, string appUrl)
    {
        Debug.Log("UnityAndroidExtras: share text \"" + text + "\" to " + appName + " (" + appUrl + ")");
    }

    public void shareImage(string text, string imagePath, string appName, string appUrl)
    {
        Debug.Log("UnityAndroidExtras: share image " + imagePath + " with \"" + text + "\" to " + appName + " (" + appUrl + ")");
    }

    public void startApp(string packageName, string marketPackage)
    {
        Debug.Log("UnityAndroidExtras: start app " + packageName + " (market " + marketPackage + ")");
    }
}
