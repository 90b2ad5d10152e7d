using UnityEngine;
using UnityEngine.UI;

// Sets the share of random games that are dealt as survival games (UserData.alive), in steps of
// 5%; Done saves it, close leaves it unchanged.
public class UI_AliveSetting : ViewBase<UI_AliveSetting>
{
    public Button minus;
    public Button plus;
    public Text value;
    public Button done;
    public Button close;

    int percent;

    void Start()
    {
        LanguageMgr.SetupLanguage(transform as RectTransform);
        percent = (int)System.Math.Round(SettingCtr.instance.GetUserData().alive * 100);
        Refresh();
        minus.onClick.AddListener(delegate { percent = System.Math.Max(0, percent - 5); Refresh(); });
        plus.onClick.AddListener(delegate { percent = System.Math.Min(100, percent + 5); Refresh(); });
        done.onClick.AddListener(delegate
        {
            SettingCtr.instance.GetUserData().alive = percent / 100f;
            SettingCtr.instance.SaveUserData();
            SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
            Close();
        });
        close.onClick.AddListener(Close);
    }

    void Refresh()
    {
        value.text = percent + "%";
    }
}
