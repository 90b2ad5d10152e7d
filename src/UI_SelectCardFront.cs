/*
 * Adds one toggle per atlas in frontAtlas, named after the atlas, and previews five of its
 * sprites. When the button is pressed, the selected toggle's name, which is an atlas name, is
 * stored as cardFront and the view closes.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UI_SelectCardFront : ViewBase<UI_SelectCardFront>
{
    public ToggleGroup content;
    public GameObject cardFrontTemplate;
    public Button deon;
    public SpriteAtlas[] frontAtlas;

    private void Start()
    {
        LanguageMgr.SetupLanguage(transform as RectTransform);
        (transform as RectTransform).SetLangImg();
        SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);

        for (int i = 0; i < frontAtlas.Length; i++)
        {
            GameObject go = Instantiate(cardFrontTemplate, content.transform);
            go.name = frontAtlas[i].name;
            // The child named "n" under "card" shows the atlas sprite "B_n". Renaming either side
            // breaks the lookup.
            go.transform.Find("card/1").GetComponent<Image>().sprite = frontAtlas[i].GetSprite("B_1");
            go.transform.Find("card/13").GetComponent<Image>().sprite = frontAtlas[i].GetSprite("B_13");
            go.transform.Find("card/12").GetComponent<Image>().sprite = frontAtlas[i].GetSprite("B_12");
            go.transform.Find("card/11").GetComponent<Image>().sprite = frontAtlas[i].GetSprite("B_11");
            go.transform.Find("card/10").GetComponent<Image>().sprite = frontAtlas[i].GetSprite("B_10");
        }

        deon.onClick.AddListener(() =>
        {
            // If no toggle is on, cardFront stays unchanged.
            if (content.GetIsOnToggle(out Toggle toggle))
            {
                SettingCtr.instance.GetUserData().cardFront = toggle.name;
            }
            SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
            Close();
        });

        // Hidden after cloning, so the clones keep the template's active state.
        cardFrontTemplate.SetActive(false);
    }
}
