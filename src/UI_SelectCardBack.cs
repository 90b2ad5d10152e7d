/*
 * Shows every sprite in backAtlas as a toggle in content. When the button is pressed, the selected
 * toggle's name is stored as the user's cardBack and the view closes.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UI_SelectCardBack : ViewBase<UI_SelectCardBack>
{
    public ToggleGroup content;
    public GameObject cardbackTemplate;
    public Button deon;
    public SpriteAtlas backAtlas;

    private void Start()
    {
        LanguageMgr.SetupLanguage(transform as RectTransform);
        (transform as RectTransform).SetLangImg();
        SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);

        Sprite[] sprites = new Sprite[backAtlas.spriteCount];
        backAtlas.GetSprites(sprites);
        for (int i = 0; i < sprites.Length; i++)
        {
            GameObject go = Instantiate(cardbackTemplate, content.transform);
            // Drops the last seven characters, as many as in "(Clone)", so the stored name matches
            // the sprite's own name.
            go.name = sprites[i].name.Remove(sprites[i].name.Length - 7);
            go.transform.Find("Background").GetComponent<Image>().sprite = sprites[i];
            // The checkmark shows the same sprite as the background.
            go.transform.Find("Background/Checkmark").GetComponent<Image>().sprite = sprites[i];
            go.SetActive(true);
        }

        deon.onClick.AddListener(() =>
        {
            // If no toggle is on, cardBack keeps its old value, but the view still closes.
            if (content.GetIsOnToggle(out Toggle toggle))
            {
                SettingCtr.instance.GetUserData().cardBack = toggle.name;
            }
            SoundMgr.instance.Play(SoundMgr.SoundType.ClickUI);
            Close();
        });

        cardbackTemplate.SetActive(false);
    }
}
