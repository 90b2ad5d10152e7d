/*
 * Holds a placeholder view whose fakeMid object, when tapped, reopens the portal home page in the
 * web view; other code shows or hides it through the static instance.
 */
using BH.Core.Base;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class FakeViewManager : BaseView
{
    public static FakeViewManager instance;

    public Image fakeShow;
    public GameObject fakeMid;

    string curUrl;
    string lastUrl;
    private int lastIdx = -1;


    void Awake()
    {
        instance = this;
        curUrl = "https://www.card-portal.example/page/home";
    }

    private void Start()
    {
        // fakeMid is the tap target itself, so hiding it also removes the button.
        AddButtonEvent(fakeMid.gameObject, OnClickResetWeb);
    }
    void OnClickResetWeb(GameObject btn, object sender)
    {
        if (SDKManager.instance)
        {
            SDKManager.instance.OpenWebByGet(WebManager.instance.GetCurViewUrl("https://www.card-portal.example/page/home"));
        }
    }

    public void ShowHideFakeView(bool isShow)
    {
        if (fakeMid.activeSelf != isShow)
        {
            fakeMid.SetActive(isShow);
        }
    }
}
