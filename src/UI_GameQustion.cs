/*
 * A question screen that applies language images and text on start and closes from its single
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_GameQustion : ViewBase<UI_GameQustion>
{

    public Button close;

    void Start()
    {
        UGUIExtern.SetLangImg (transform.GetComponent<RectTransform> ());
        LanguageMgr.SetupLanguage (transform as RectTransform);
        close.onClick.AddListener (Close);
    }
}
