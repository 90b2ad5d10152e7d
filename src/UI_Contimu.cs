/*
 * A dismissable overlay that closes itself after three seconds or on a background tap, then
 * resumes the main timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Contimu : ViewBase<UI_Contimu>
{
    public Button bgBtn;
    bool isAutoClose = true;

    void Start()
    {
        LanguageMgr.SetupLanguage (transform as RectTransform);
        bgBtn.onClick.AddListener (delegate {
            DelayClose();
        });
        if(isAutoClose)Invoke ("DelayClose",3);
    }

    void DelayClose()
    {
        // Cancels the pending timed call so that closing by a tap is not followed by a second
        // close later.
        if(isAutoClose)CancelInvoke ("DelayClose");
        Close ();
        UI_Main.instance.ContinueTimer ();
    }
}
