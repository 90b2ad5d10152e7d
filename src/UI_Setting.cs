/*
 * Settings view. Start caches the user data, loads every toggle from it, subscribes to screen
 * orientation changes so the toggles are reloaded, pauses UI_Main's timer and publishes the static
 * instance. Done writes the toggles back into the user data. If card3 or the score model changed
 * during play, it restarts the game; otherwise, while playing, it opens UI_Contimu. It then saves
 * and closes. OnDestroy removes the handler and clears instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_Setting : ViewBase<UI_Setting>
{
    public Toggle vertical, horizontal, auto;
    public Toggle cn, en;
    public Toggle sound, conguaAnima, card3;
    public Toggle closeHint, manulHint, autoHint;
    public Toggle closeScore, standardScore, wjsScore;
    public Toggle wjsAdd;
    public Button alive, cardFrontBtn, cardBackBtn, mainBgBtn, cardFrameBtn,countInfoBtn, ruleBtn, questionBtn, policyBtn, done;
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null whenever no settings view is alive.
    /// </summary>
    public static UI_Setting instance;

    /// <summary>
    /// Done writes straight into this object before SettingCtr saves it.
    /// </summary>
    private UserData ud;

    private void Start()
    {
        ud = SettingCtr.instance.GetUserData();

        RefreshUI();

        // Paired with the removal in OnDestroy, so a destroyed view is no longer refreshed.
        SettingCtr.instance.OnScreenOrientationChange += Setting;

        UI_Main.instance.PauseTimer();
        instance = this;
    }

    private void Setting()
    {
        RefreshUI();
    }

    private void RefreshUI()
    {
        this.Bind();
        // screenDirection 0 selects vertical and 1 selects horizontal; any other value selects
        // auto, which Done writes back as 2.
        vertical.GetComponentInParent<ToggleGroup>().NotifyToggleOn(ud.screenDirection == 0 ? vertical : ud.screenDirection == 1 ? horizontal : auto);

        // Any language other than "cn" shows en.
        cn.GetComponentInParent<ToggleGroup>().NotifyToggleOn(ud.language == "cn" ? cn : en);
        sound.isOn = ud.sound;
        conguaAnima.isOn = ud.congratulateAnima;
        card3.isOn = ud.card3;

        // Both groups map 0, 1 and any other value to their first, second and third toggle.
        closeHint.GetComponentInParent<ToggleGroup>().NotifyToggleOn(ud.hintModel == 0 ? closeHint : ud.hintModel == 1 ? manulHint : autoHint);
        closeScore.GetComponentInParent<ToggleGroup>().NotifyToggleOn(ud.scoreModel == 0 ? closeScore : ud.scoreModel == 1 ? standardScore : wjsScore);

        // In a challenge game these toggles are locked, so Done sees card3 and the score model
        // unchanged and does not restart.
        if (SettingCtr.instance.isPlaying && SettingCtr.instance.gameType == SettingCtr.GameType.Challenge)
        {
            card3.interactable = false;
            closeScore.interactable = false;
            standardScore.interactable = false;
            wjsScore.interactable = false;
        }

        wjsAdd.isOn = ud.wjsAdd;

        // RefreshUI runs again on every orientation change. Without clearing listeners first, each
        // click would open its view once per refresh.
        alive.onClick.RemoveAllListeners();
        alive.onClick.AddListener(() =>
        {
            ViewBase<UI_AliveSetting>.Open();
        });

        cardFrontBtn.onClick.RemoveAllListeners();
        cardFrontBtn.onClick.AddListener(() =>
        {
            ViewBase<UI_SelectCardFront>.Open();
        });

        cardBackBtn.onClick.RemoveAllListeners();
        cardBackBtn.onClick.AddListener(() =>
        {
            ViewBase<UI_SelectCardBack>.Open();
        });

        cardFrameBtn.onClick.RemoveAllListeners();
        cardFrameBtn.onClick.AddListener(() =>
        {
            ViewBase<UI_SelectCardFrame>.Open();
        });

        mainBgBtn.onClick.RemoveAllListeners();
        mainBgBtn.onClick.AddListener(() =>
        {
            ViewBase<UI_SelectMainBg>.Open();
        });

        countInfoBtn.onClick.RemoveAllListeners();
        countInfoBtn.onClick.AddListener(() =>
        {
            ViewBase<UI_PlayCountInfo>.Open();
        });

        ruleBtn.onClick.RemoveAllListeners();
        ruleBtn.onClick.AddListener(() =>
        {
            ViewBase<UI_GameRule>.Open();
        });

        questionBtn.onClick.RemoveAllListeners();
        questionBtn.onClick.AddListener(() =>
        {
            ViewBase<UI_GameQustion>.Open();
        });

        policyBtn.onClick.RemoveAllListeners();
        policyBtn.onClick.AddListener(() =>
        {
            Application.OpenURL("https://privacy.example/");
        });

        done.onClick.RemoveAllListeners();
        done.onClick.AddListener(Done);
    }

    void Done()
    {
        ud.screenDirection = vertical.isOn ? 0 : horizontal.isOn ? 1 : 2;

        ud.language = cn.isOn ? "cn" : "en";

        ud.sound = sound.isOn;

        ud.congratulateAnima = conguaAnima.isOn;



        ud.hintModel = closeHint.isOn ? 0 : manulHint.isOn ? 1 : 2;

        // For example, scoreModel 1 with wjsScore chosen gives sm 2. That differs, so the new
        // values are stored and, during play, the game restarts.
        int sm = closeScore.isOn ? 0 : standardScore.isOn ? 1 : 2;
        if (ud.scoreModel != sm || ud.card3 !=  card3.isOn)
        {
            ud.card3 = card3.isOn;
            ud.scoreModel = sm;
            if (SettingCtr.instance.isPlaying)
            {
                CardPlayer.instance.RestartGame();
            }
        }
        else
        {
            // With nothing game-changing altered, play resumes through UI_Contimu.
            if (SettingCtr.instance.isPlaying)
            {
                ViewBase<UI_Contimu>.Open();
            }
        }

        // wjsAdd is saved without triggering a restart.
        ud.wjsAdd = wjsAdd.isOn;

        SettingCtr.instance.SaveUserData();
        // Switched after the save: it can save the user data again, which resets this view's toggles.
        SoundMgr.instance.Switch(ud.sound);

        SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
        (transform as RectTransform).SetLangImg();
        Close();
    }

    private void OnDestroy()
    {
        // Removes the handler added in Start.
        SettingCtr.instance.OnScreenOrientationChange -= Setting;
        instance = null;
    }
}
