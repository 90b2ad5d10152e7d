/*
 * Adds one toggle per atlas in frameAtlas, named after the atlas, and previews its sprites "0",
 * "1" and "2". When the button is pressed, the selected toggle's name, which is an atlas name, is
 * stored as cardFrame and the view closes.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UI_SelectCardFrame : ViewBase<UI_SelectCardFrame>
{
    public ToggleGroup content;
    public GameObject frameTemplate;
    public Button deon;
    public SpriteAtlas[] frameAtlas;

    private void Start()
    {
        LanguageMgr.SetupLanguage(transform as RectTransform);
        (transform as RectTransform).SetLangImg();
        SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);

        for (int i = 0; i < frameAtlas.Length; i++)
        {
            GameObject go = Instantiate(frameTemplate, content.transform);
            go.name = frameAtlas[i].name;
            // Each child image under "card" gets the atlas sprite of the same name.
            go.transform.Find("card/0").GetComponent<Image>().sprite = frameAtlas[i].GetSprite("0");
            go.transform.Find("card/1").GetComponent<Image>().sprite = frameAtlas[i].GetSprite("1");
            go.transform.Find("card/2").GetComponent<Image>().sprite = frameAtlas[i].GetSprite("2");
        }

        deon.onClick.AddListener(() =>
        {
            // If no toggle is on, cardFrame is left as it was.
            if (content.GetIsOnToggle(out Toggle toggle))
            {
                SettingCtr.instance.GetUserData().cardFrame = toggle.name;
            }
            SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
            Close();
        });

        frameTemplate.SetActive(false);
    }
}
