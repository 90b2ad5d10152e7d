// Stand-in for the UniWebView plug-in's web view component: draws nothing, but loads and posts pages through the engine's requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using UnityEngine.Networking;

public class UniWebView : MonoBehaviour
{
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event LoadBeginDelegate OnLoadBegin;
    public event LoadCompleteDelegate OnLoadComplete;

    public string url;
    public bool backButtonEnable, zoomEnable, toolBarShow, autoShowWhenLoadComplete;
    public string currentUrl { get; private set; }
    readonly List<string> history = new List<string>();
    int loadId;
    bool shown;

    public void Load(string url) { Begin(url, null); }
    public void Load(bool cleanCache) { Begin(url, null); }
    public void Post(string url, string data) { this.url = url; Post(data); }
    public void Post(string data) { Begin(url, data ?? ""); }

    // A new load replaces one still running, also one started by an OnLoadBegin handler.
    void Begin(string target, string postData)
    {
        int id = ++loadId;
        currentUrl = target;
        OnLoadBegin?.Invoke(this, target);
        if (id != loadId) return;
        history.Add(target);
        StartCoroutine(postData == null ? Get(id, target) : Send(id, target, postData));
    }

    IEnumerator Get(int id, string target)
    {
        using (WWW www = new WWW(target))
        {
            yield return www;
            Finish(id, target, www.error);
        }
    }

    // The page posts its data as a form body ("key=value&..."), as the native view does.
    IEnumerator Send(int id, string target, string data)
    {
        WWWForm form = new WWWForm();
        foreach (string pair in data.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            form.AddField(eq < 0 ? pair : pair.Substring(0, eq), eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1)));
        }
        UnityWebRequest request = UnityWebRequest.Post(target, form);
        yield return request.SendWebRequest();
        Finish(id, target, request.error);
    }

    void Finish(int id, string target, string error)
    {
        if (id != loadId) return;
        bool success = string.IsNullOrEmpty(error);
        Debug.Log("UniWebView: " + (success ? "loaded " + target : "failed " + target + ": " + error));
        if (success && autoShowWhenLoadComplete) Show();
        OnLoadComplete?.Invoke(this, success, error);
    }

    public void Show(UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None) { if (!shown) Debug.Log("UniWebView: show"); shown = true; }
    public void Hide(UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None) { if (shown) Debug.Log("UniWebView: hide"); shown = false; }
    public void SetBackgroundColor(Color color) { }
    public void SetUseWideViewPort(bool use) { }
    public void LoadWithOverviewMode(bool overview) { }
    public bool CanGoBack() { return history.Count > 1; }

    // The page shown now, or the given address when none or only a local (file://) page is shown.
    public string GetCurViewUrl(string url)
    {
        return currentUrl != null && currentUrl.StartsWith("http") ? currentUrl : url;
    }

    public void EvaluatingJavaScript(string javaScript) { Debug.Log("UniWebView: run script " + javaScript); }

    // The native side's UnitySendMessage("WebView", "ReceivedMessage", "uniwebview://path?key=value").
    public void ReceivedMessage(string rawMessage)
    {
        OnReceivedMessage?.Invoke(this, new UniWebViewMessage(rawMessage));
    }
}
