// Stand-in for UniWebView's helper: the file:// address of a StreamingAssets page.
using UnityEngine;

public static class UniWebViewHelper
{
    public static string streamingAssetURLForPath(string path)
    {
        return "file://" + Application.streamingAssetsPath + "/" + path;
    }
}
