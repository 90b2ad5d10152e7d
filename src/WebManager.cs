using UnityEngine;

public class WebManager : MonoBehaviour
{
    public static WebManager instance;
    public UniWebView _webView;
    public bool isWebShow;
    private string lastUrl;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void OpenWebViewByGet(string url = null, UniWebView.ReceivedMessageDelegate onReceivedMessage = null, bool isShow = true)
    {
        Debug.LogError("打开Web界面");
        if (string.IsNullOrEmpty(url))
        {
            url = lastUrl;
        }
        lastUrl = url;
        isWebShow = isShow;
        if (FakeViewManager.instance)
        {
            FakeViewManager.instance.ShowHideFakeView(isShow);
        }
        if (_webView != null)
        {
            _webView.Load(url);
            _webView.Show(edge: UniWebViewTransitionEdge.None);
            return;
        }

        _webView = CreateWebView();
        _webView.backButtonEnable = true;
        _webView.SetBackgroundColor(new Color(1, 1, 1, 0));
        _webView.zoomEnable = false;
        _webView.url = url;
        _webView.OnReceivedMessage += onReceivedMessage;
        _webView.OnLoadBegin += OnLoadBegin;
        _webView.OnLoadComplete += OnLoadComplete;
        _webView.autoShowWhenLoadComplete = isShow;
        _webView.Load(false);
        if (isShow)
        {
            _webView.Show(edge: UniWebViewTransitionEdge.None);
        }
        else
        {
            _webView.Hide(edge: UniWebViewTransitionEdge.None);
        }
        
        
    }
    public string GetLoaclUrl()
    {
        string url = "UniWebViewDemo/nointer/nointer.html";
        return UniWebViewHelper.streamingAssetURLForPath(url);
    }
    void OnLoadBegin(UniWebView webview, string loadingurl)
    {
        Debug.LogError("当前进入页面：" + loadingurl);
        if (!NetWorkManager.Instance.IsCanConnect() && !loadingurl.Contains("nointer"))
        {
            Debug.LogError("进入本地错误页面");
            string url = GetLoaclUrl();
            SDKManager.instance.OpenWebByGet(url, true);
        }
    }
    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success == false && !webView.currentUrl.Contains("nointer"))
        {
            Debug.LogError("网络连接状态：" + errorMessage);
            string url = GetLoaclUrl();
            SDKManager.instance.OpenWebByGet(url, true);
        }
    }

    public void OpenWebViewByPost(string url = null, string base64Str = null, UniWebView.ReceivedMessageDelegate onReceivedMessage = null, bool isShow = true)
    {
        Debug.LogError("打开Web界面");
        isWebShow = isShow;
        if (FakeViewManager.instance)
        {
            FakeViewManager.instance.ShowHideFakeView(isShow);
        }
        if (_webView != null)
        {
            Debug.LogError("_webView != null");
            if (_webView.url != url && url != null)
            {
                _webView.Post(url, base64Str);
                _webView.Show(edge: UniWebViewTransitionEdge.None);
                return;
            }
            _webView.Post(base64Str);
            _webView.Show(edge: UniWebViewTransitionEdge.None);
            return;
        }
        _webView = CreateWebView();
        Debug.Log("CreateWebView()");
        _webView.backButtonEnable = true;
#if UNITY_ANDROID
        _webView.SetUseWideViewPort(true);
        Debug.Log("_webView.SetUseWideViewPort(true);");
        _webView.LoadWithOverviewMode(true);
#endif
        _webView.SetBackgroundColor(new Color(1, 1, 1, 0));
        _webView.zoomEnable = false;
        _webView.url = url;
        Debug.Log("_webView.url_webView.url" + _webView.url);
        _webView.OnReceivedMessage += onReceivedMessage;
        _webView.OnLoadBegin += OnLoadBegin;
        _webView.OnLoadComplete += OnLoadComplete;
        _webView.autoShowWhenLoadComplete = isShow;
        _webView.Post(base64Str);
        if (isShow)
        {
            Debug.Log("网页准备打开");
            _webView.Show(edge: UniWebViewTransitionEdge.None);
            Debug.Log("网页打开了");
        }
        else
        {
            Debug.Log("网页隐藏了");
            _webView.Hide(edge: UniWebViewTransitionEdge.None);
        }
    }

    UniWebView CreateWebView()
    {
        GameObject obj = GameObject.Find("WebView");
        if (obj == null)
        {
            obj = new GameObject("WebView");
        }
        UniWebView webView = obj.AddComponent<UniWebView>();
        webView.transform.parent = transform;
        webView.toolBarShow = false;
        return webView;
    }

    public bool GoBackView()
    {
        if (_webView != null && !_webView.CanGoBack())
        {
            HideWebView();
            return true;
        }
        return false;
    }

    public void HideWebView()
    {
        isWebShow = false;
        if (_webView != null)
        {
            _webView.Hide(edge: UniWebViewTransitionEdge.None);
        }
        if (FakeViewManager.instance)
        {
            FakeViewManager.instance.ShowHideFakeView(false);
        }
    }

    public string GetCurViewUrl(string url)
    {
        if (_webView != null)
        {
            return _webView.GetCurViewUrl(url);
        }
        return url;
    }

    public void DestroyWebView()
    {
        Destroy(_webView);
        if (FakeViewManager.instance)
        {
            FakeViewManager.instance.ShowHideFakeView(false);
        }
    }

    public void ShowWebView()
    {
        if (_webView != null)
        {
            _webView.Show(edge: UniWebViewTransitionEdge.None);
        }
    }
    void OnApplicationQuit()
    {
        Destroy(_webView);
    }
}
