/*
 * A connection-lost overlay where a tap anywhere on it closes it once a connection is possible.
 */
using UnityEngine;

public class UI_NoInterShow : ViewBase<UI_NoInterShow>
{
    void Awake()
    {
        // The overlay's own object is the button, so the whole overlay is the tap target.
        AddButtonEvent(gameObject, OnClickRetry);
    }

    void OnClickQuit(GameObject btn, System.Object sender)
    {
        if (WebManager.instance != null)
        {
            WebManager.instance.HideWebView();
        }
        if (CardPlayer.instance)
            CardPlayer.instance.StopGame();
        UI_GameStart.Open();
    }

    void OnClickRetry(GameObject btn, System.Object sender)
    {
        if (NetWorkManager.Instance.IsCanConnect())
        {
            Close();
        }
    }
}
