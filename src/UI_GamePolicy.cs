/*
 * A policy screen that sets up its language text and images, closes on its button, and opens a
 * fixed web page from its link button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_GamePolicy : ViewBase<UI_GamePolicy>
{
    public Button close;
    public Button urlBtn;
    void Start()
    {
        LanguageMgr.SetupLanguage (transform as RectTransform);
        UGUIExtern.SetLangImg (transform as RectTransform);
        close.onClick.AddListener (Close);
        urlBtn.onClick.AddListener (delegate {
            Application.OpenURL("https://sytenex.github.io/");
        });
    }
}
