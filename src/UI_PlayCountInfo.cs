/*
 * Builds the statistics view: one row per PlayInfo for the "one" record under oneRoot and the
 * "three" record under threeRoot. Each row is cloned from the template, with a translated label
 * and the value shown as is.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlayCountInfo : ViewBase<UI_PlayCountInfo>
{
    public Transform oneRoot;
    public GameObject template;
    public Transform threeRoot;
    public Button close;

    private void Start()
    {
        LanguageMgr.SetupLanguage(transform as RectTransform);
        (transform as RectTransform).SetLangImg();

        PlayInfo[] piOne = PlayCountModel.GetInfoOne();
        for (int i = 0; i < piOne.Length; i++)
        {
            GameObject go = Instantiate(template,oneRoot);
            go.transform.Find("str0").GetComponent<Text>().text = piOne[i].str0.GetlanguageText();
            go.transform.Find("str1").GetComponent<Text>().text = piOne[i].str1;
        }

        PlayInfo[] piThree = PlayCountModel.GetInfoThree();
        for (int i = 0; i < piThree.Length; i++)
        {
            GameObject go = Instantiate(template, threeRoot);
            go.transform.Find("str0").GetComponent<Text>().text = piThree[i].str0.GetlanguageText();
            go.transform.Find("str1").GetComponent<Text>().text = piThree[i].str1;
        }
        // Hidden after both loops, so every clone is copied from an active template.
        template.SetActive(false);

        close.onClick.AddListener(Close);
    }
}
