/*
 * A connection-lost dialog whose retry and quit buttons are registered in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 网络断开
/// </summary>
public class UI_NoInter : ViewBase<UI_NoInter>
{
    public static bool isWeb = false;
    public static bool isOpen = false;
    public GameObject retryBtn;
    public GameObject quitBtn;
    public Image showWebBg;

    void Awake()
    {
        AddButtonEvent(retryBtn, OnClickRetry);
        AddButtonEvent(quitBtn, OnClickQuit);
    }
    void Start()
    {

    }

    /// <summary>
    /// Quit hides any web view, stops the current game, returns to the start screen, and closes the
    /// game-over screen and this dialog.
    /// </summary>
    void OnClickQuit(GameObject btn, System.Object sender)
    {
        if (WebManager.instance != null)
        {
            WebManager.instance.HideWebView();
        }
        if (CardPlayer.instance)
            CardPlayer.instance.StopGame();
        UI_GameStart.Open();
        if (UI_GameOver.instance)
            UI_GameOver.instance.Close();
        Close();
    }

    void OnClickRetry(GameObject btn, System.Object sender)
    {
        // Retry does nothing while no connection is possible; otherwise it resubmits through the
        // game-over screen and closes.
        if (NetWorkManager.Instance.IsCanConnect())
        {
            UI_GameOver.instance.OnClickSubmit();
            Close();
        }
    }
}
