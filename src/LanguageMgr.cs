/*
 * Loads a JSON table that maps a language code to key/text pairs, and applies the text for the
 * user's language setting to UI Text components and sprites. Awake fills the table and instance,
 * so it must run before any of the static lookups.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageMgr : MonoBehaviour
{
    static Dictionary<string,Dictionary<string, string>> language;
    public List<LangImage> langImg;
    static LanguageMgr instance;
    private void Awake()
    {
        string json = Resources.Load<TextAsset>("Language/Language").text;
        language = Tiny.Json.Decode<Dictionary<string, Dictionary<string, string>>>(json);

        instance = this;
    }

    /// <summary>
    /// 更新语言显示
    /// </summary>
    /// <param name="rt"></param>
    public static void SetupLanguage(RectTransform rt)
    {
        // The user's language code must be a top-level key in the JSON, or the dictionary indexer
        // throws.
        Dictionary<string, string> lang = language[SettingCtr.instance.GetUserData().language];
        foreach (UnityEngine.UI.Text t in rt.GetComponentsInChildren<UnityEngine.UI.Text>())
        {
            // Only Text objects whose name contains a '#' are translated, and the part before the
            // first '#' is the key. A Text named Title#2 uses key Title, and keys missing from the
            // table leave the text unchanged.
            if (t.name.Contains("#"))
            {
                string key = t.name.Split('#')[0];
                string value;
                if (lang.TryGetValue(key, out value))
                {
                    t.text = value;
                }
            }
        }
    }
    //如果语言显示需要.需要一并语言化的话，修改脚本语言的key return（key）
    public static string GetlanguageText(string languageKey)
    {
        Dictionary<string, string> lang = language[SettingCtr.instance.GetUserData().language];
        string value;

        if (lang.TryGetValue(languageKey, out value))
        {
            return value;
        }
        // Falls back to the key itself when no translation exists.
        return languageKey;
    }

    public static void SetLangSprite(UnityEngine.UI.Image image, string key)
    {
        Debug.Log("SetLangSprite: " + key);
        string s = SettingCtr.instance.GetUserData().language;
        // Uses cnImg when the language code is exactly "cn" and enImg for any other code. When no
        // entry matches the key, the sprite is left unchanged.
        LangImage found = instance.langImg.Find(li => { return li.key == key; });
        if(found != null)
            image.sprite = s == "cn" ? found.cnImg : found.enImg;
    }

    [System.Serializable]
    public class LangImage
    {
        public string key;
        public Sprite cnImg;
        public Sprite enImg;
    }
}
