/*
 * Shows a four-page help panel one page at a time. The back and forward buttons step a shared page
 * index and redraw through SetupPage, and the close button dismisses the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ChallengeHelp : ViewBase<UI_ChallengeHelp>
{
    public Button close;
    public Button last;
    public Button next;
    public Text pageNumber;
    public GameObject[] pages;
    /// <summary>
    /// Current page, kept in 0..3 by the button handlers.
    /// </summary>
    int idx;
    void Start()
    {
        LanguageMgr.SetupLanguage (transform as RectTransform);
        last.onClick.RemoveAllListeners ();
        next.onClick.RemoveAllListeners ();
        close.onClick.RemoveAllListeners ();
        last.onClick.AddListener (delegate {
            idx--;
            if (idx < 0)
            {
                idx = 0;
            }
            SetupPage ();
        });
        next.onClick.AddListener (delegate {
            idx++;
            if (idx > 3)
            {
                idx = 3;
            }
            SetupPage ();
        });
        close.onClick.AddListener (delegate {
            Close ();
        });
        SetupPage();
    }

    /// <summary>
    /// Enables the arrows except at the ends, activates only the page whose index matches, and
    /// labels it one-based, e.g. idx 2 shows "3 / 4".
    /// </summary>
    void SetupPage()
    {
        last.interactable = idx != 0;
        next.interactable = idx != 3;
        for (int i = 0; i < pages.Length; i++)
        {
            pages [i].gameObject.SetActive (i == idx);
        }
        pageNumber.text = (idx + 1) + " / 4";
    }
}
