/*
 * Start screen that wires the play button and the sound toggle. The toggle keeps the sound choice
 * in the saved user data. Play first checks the network and makes sure game data with a key has
 * been loaded. It then opens a web page carrying the game id and pass progress, and the panel
 * closes itself a second later.
 */
using BH.Core.Base;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UI_GameStart : ViewBase<UI_GameStart>
{
    public GameObject playBtn;

    public Toggle audioToggle;
    public static UI_GameStart instance;

    void Start()
    {
        instance = this;

        AddButtonEvent(playBtn, PlayGame);

        // The listener is added before isOn is set, so a saved value that differs from the
        // toggle's current state also runs SoundControl, which saves the data again.
        audioToggle.onValueChanged.AddListener(SoundControl);
        var userData = SettingCtr.instance.GetUserData();
        audioToggle.isOn = userData.sound;
        SoundMgr.instance.Switch(userData.sound);
    }

    void SoundControl(bool isOn)
    {
        var userData = SettingCtr.instance.GetUserData();
        userData.sound = isOn;
        SoundMgr.instance.Switch(userData.sound);
        SettingCtr.instance.SaveUserData();
    }

    void PlayGame(GameObject btn, object sender)
    {

        if (!NetWorkManager.Instance.IsCanConnect())
            return;
        // Without a key, the init data is requested first and PlayGame runs again from its
        // callback, this time with null arguments.
        if (!string.IsNullOrEmpty(FightGameData.Instance.mGameData.pubKey))
        {

            Token currToken = FightGameData.Instance.MToken;
            string passes = string.Empty;
            string strLastPass = string.Empty;
            for (int i = 0; i < currToken.passList.Count; i++)
            {
                // Each pass is followed by a comma, so passes 3 and 7 give 3,7, including the
                // trailing comma.
                passes += currToken.passList[i] + ",";
            }
            // IsFirst is only set after a play goes through, so the first request sends an empty
            // lastPass and guide 0, and later requests send the token's lastPass and guide 1.
            if (PlayerPrefs.HasKey("IsFirst"))
            {
                strLastPass = currToken.lastPass;
            }
            else
            {
                strLastPass = string.Empty;
            }
            int guide = 0;
            if (PlayerPrefs.HasKey("IsFirst"))
            {
                guide = 1;
            }
            Debug.LogError("当前地址： " + string.Format("https://www.cardportal.example/user/open?gameId={0}&pass={1}&lastPass={2}&guide={3}", FightGameData.gameId, passes, strLastPass, guide));
            SDKManager.instance.OpenWebByGet(string.Format("https://www.cardportal.example/user/open?gameId={0}&pass={1}&lastPass={2}&guide={3}", FightGameData.gameId, passes, strLastPass, guide), true);
            // Invoke finds CloseStartPanel by its name, so renaming that method stops the panel
            // from closing.
            Invoke("CloseStartPanel", 1);
            PlayerPrefs.SetInt("IsFirst", 1);
        }
        else
        {
            SDKManager.instance.RequestInitData(() =>
            {
                PlayGame(null, null);
            });
        }
    }

    #region 关闭面板
    public void CloseStartPanel()
    {
        Close();
    }
    #endregion
}
