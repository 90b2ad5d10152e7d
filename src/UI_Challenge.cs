using System;
using UnityEngine;
using UnityEngine.UI;

// Daily challenge screen: plays today's challenge, opens the trophies and the challenge help.
// Opened with "onChallengeWin" after a challenge win, it opens the trophies when that win raised
// the month's cup.
public class UI_Challenge : ViewBase<UI_Challenge>
{
    public Button play;
    public Button cup;
    public Button help;
    public Button close;

    void Start()
    {
        LanguageMgr.SetupLanguage(transform as RectTransform);
        play.onClick.AddListener(delegate
        {
            SettingCtr.instance.tzDT = DateTime.Today;
            CardPlayer.instance.ChallengeGame();
            MyClose();
        });
        cup.onClick.AddListener(delegate
        {
            UI_Cup.Open(null, this);
        });
        help.onClick.AddListener(delegate
        {
            UI_ChallengeHelp.Open();
        });
        close.onClick.AddListener(MyClose);
    }

    protected override void Setup(params object[] data)
    {
        base.Setup(data);
        if (data.Length > 0 && (data[0] as string) == "onChallengeWin" && ChallengeModel.GegInstance().TakeCupLevelUp())
        {
            UI_Cup.Open(null, this);
        }
    }

    public void MyClose()
    {
        SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
        Close();
    }
}
