/*
 * Fills this object's ToggleGroup with one toggle per sprite of the chosen Type from SpriteMgr,
 * each cloned from a template. Callers can then select or read the chosen sprite by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowSprite : MonoBehaviour
{
    public Toggle template;
    public Type type;
    public enum Type
    {
        Front, Back, MainBg
    }

    private void Awake()
    {
        Sprite[] allSprite = null;
        switch (type)
        {
            case Type.Front:
                allSprite = SpriteMgr.instance.GetAllFrontSpriteForSetting();
                break;
            case Type.Back:
                allSprite = SpriteMgr.instance.GetAllBackSprite();
                break;
            case Type.MainBg:
                allSprite = SpriteMgr.instance.GetAllMainBgSprite();
                break;
        }

        ToggleGroup tg = GetComponent<ToggleGroup>();
        for (int i = 0; i < allSprite.Length; i++)
        {
            GameObject go = Object.Instantiate(template.gameObject, transform);
            // Any "(Clone)" is removed, so each toggle's name matches the name that SetSelect and
            // GetSelected work with.
            go.name = allSprite[i].name.Replace("(Clone)", string.Empty);
            go.transform.Find("Background").GetComponent<Image>().sprite = allSprite[i];
            Toggle tg0 = go.GetComponent<Toggle>();
            tg0.group = tg;
        }
        // The template is hidden only after the loop, so the clones are copied while it is still
        // active and stay visible.
        template.gameObject.SetActive(false);
    }

    /// <summary>
    /// 选择某个精灵
    /// </summary>
    public void SetSelect(string goName)
    {
        // goName must be the name of a toggle created in Awake. Otherwise Find returns null.
        GetComponent<ToggleGroup>().NotifyToggleOn(transform.Find(goName).GetComponent<Toggle>());
    }

    /// <summary>
    /// 获取当前选中的精灵名称
    /// </summary>
    public string GetSelected()
    {
        // GetComponentsInChildren skips inactive objects here, so the hidden template is never
        // returned. The first toggle that is on wins, and the result is null if none is on.
        foreach (Toggle toggle in transform.GetComponentsInChildren<Toggle>())
        {
            if (toggle.isOn)
            {
                return toggle.name;
            }
        }
        return null;
    }
}
