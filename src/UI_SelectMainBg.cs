/*
 * Shows every sprite in mainBgAtlas as a toggle. When the button is pressed, the selected toggle's
 * name is stored as the user's MainBg and the view closes.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UI_SelectMainBg : ViewBase<UI_SelectMainBg>
{
    public ToggleGroup content;
    public GameObject cardbackTemplate;
    public Button deon;
    public SpriteAtlas mainBgAtlas;

    private void Start()
    {
        LanguageMgr.SetupLanguage(transform as RectTransform);
        (transform as RectTransform).SetLangImg();
        SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);

        Sprite[] sprites = new Sprite[mainBgAtlas.spriteCount];
        mainBgAtlas.GetSprites(sprites);
        for (int i = 0; i < sprites.Length; i++)
        {
            GameObject go = Instantiate(cardbackTemplate, content.transform);
            // Removes the seven-character "(Clone)" suffix, so the stored name is the sprite's own
            // name.
            go.name = sprites[i].name.Remove(sprites[i].name.Length - 7);
            go.transform.Find("Background").GetComponent<Image>().sprite = sprites[i];
            go.SetActive(true);
        }

        deon.onClick.AddListener(() =>
        {
            // If no toggle is on, MainBg is left unchanged.
            if (content.GetIsOnToggle(out Toggle toggle))
            {
                SettingCtr.instance.GetUserData().MainBg = toggle.name;
            }
            SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
            Close();
        });

        cardbackTemplate.SetActive(false);
    }
}
