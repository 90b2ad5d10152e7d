/*
 * A rules screen that applies language text and images on start and closes from its button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_GameRule : ViewBase<UI_GameRule>
{
    public Button close;

    void Start()
    {
        LanguageMgr.SetupLanguage (transform as RectTransform);
        UGUIExtern.SetLangImg (transform as RectTransform);
        close.onClick.AddListener (Close);
    }
}
