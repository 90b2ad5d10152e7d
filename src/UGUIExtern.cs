/*
 * Extension helpers for UGUI views: picking the on toggle of a group, wiring a view's public
 * fields to child objects of its orientation-specific layout, and filling texts and images from
 * LanguageMgr by keys taken from object names. Bind is the entry point for views. It activates the
 * V or H child by the orientation setting, fills the fields through the private overload, then
 * applies language text and sprites to the whole view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public static class UGUIExtern
{
    /// <summary>
    /// Returns the first toggle from ActiveToggles whose isOn is true; if there is none, toggle is
    /// null and the result is false.
    /// </summary>
    public static bool GetIsOnToggle(this ToggleGroup tg, out Toggle toggle)
    {
        foreach (Toggle element in tg.ActiveToggles())
        {
            if (element.isOn)
            {
                toggle = element;
                return true;
            }
        }
        toggle = null;
        return false;
    }
    public static void Bind<T>(this ViewBase<T> view) where T : ViewBase<T>
    {
        // Orientation 0 activates and binds the V child and 1 the H child; any other value hides
        // both and binds nothing, though the language setup below still runs.
        int type = SettingCtr.instance.GetOrientation();

        Transform versionV = view.transform.Find("V");
        Transform versionH = view.transform.Find("H");

        versionV.gameObject.SetActive(type == 0);
        versionH.gameObject.SetActive(type == 1);

        if (type == 0)
            Bind<T>(view, versionV);
        if (type == 1)
            Bind<T>(view, versionH);

        LanguageMgr.SetupLanguage(view.transform as RectTransform);
        (view.transform as RectTransform).SetLangImg();
        
    }
    /// <summary>
    /// Matches each public field against every descendant of root, inactive ones included, named
    /// fieldName@TypeName, so a Text field named done looks for done@Text. GameObject and Transform
    /// fields take the object itself and other fields the component found by type name; when
    /// several objects match, each one overwrites the field, so the last found wins.
    /// </summary>
    static void Bind<T>(ViewBase<T> view, Transform root) where T : ViewBase<T>
    {
        Type type = view.GetType();
        foreach (var item in type.GetFields())
        {
            string gameObjectName = item.Name + "@" + item.FieldType.Name;
            foreach (Transform trans in root.GetComponentsInChildren<Transform>(true))
            {
                if (gameObjectName == trans.name)
                {
                    if (item.FieldType == typeof(GameObject))
                    {
                        item.SetValue(view, trans.gameObject);
                    }
                    else if (item.FieldType == typeof(Transform))
                    {
                        item.SetValue(view, trans);
                    }
                    else
                    {
                        item.SetValue(view, trans.GetComponent(item.FieldType.Name));
                    }
                }
            }
        }
    }

    public static string GetlanguageText(this string key)
    {
        return LanguageMgr.GetlanguageText(key);
    }

    public static void GetLangDynamic(this Text text, params object[] p)
    {
        // The key is the part of the name before the first '@', and the text LanguageMgr returns
        // is used as a format string for p; names without '@' get an error text instead.
        if (text.name.Contains("@"))
        {
            string lang = LanguageMgr.GetlanguageText(text.transform.name.Split('@')[0]);
            text.text = string.Format(lang, p);
        }
        else
        {
            text.text = "Language Error";
        }
    }

    public static void SetLangImg(this RectTransform rt)
    {
        // Only active images are found, because includeInactive is not set; each one whose name
        // contains '#' gets the sprite for the key before the first '#'.
        Image[] imges = rt.GetComponentsInChildren<Image>();
        foreach (var item in imges)
        {
            if (item.transform.name.Contains("#"))
            {
                LanguageMgr.SetLangSprite(item, item.transform.name.Split('#')[0]);
            }
        }
    }
}
