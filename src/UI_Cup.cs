/*
 * Keeps a per-month record of the days on which a challenge was completed, stored as JSON in
 * PlayerPrefs with the newest month first and at most twelve months. It shows the record as month
 * rows, and a month earns a tier once ten days are done. RefreshUI builds one row per month into
 * numbered slots and selects the first month that has a tier; choosing another such row sends it
 * through ShowInfo, which looks the month up again by the row's name. UpdateCup marks a day and
 * saves, and GetList pads the list forward to the current month when reading it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Cup : ViewBase<UI_Cup>
{
    public Button helpBtn;
    public Toggle template;
    public Image infoImage;
    public Text infoMonth;
    public Text infoDetial;
    public Button done;
    public Button info;
    /// <summary>
    /// Arguments from Setup; the done button expects a UI_Challenge in the first entry and closes
    /// it.
    /// </summary>
    object[] data;

    List<CupData> list;

    void Start()
    {
        list = CupData.GetList ();
        RefreshUI ();
        // RefreshUI runs again after every orientation change, so each of its steps has to
        // tolerate repeat runs.
        SettingCtr.instance.OnScreenOrientationChange += RefreshUI;
    }

    void RefreshUI()
    {
        UGUIExtern.Bind<UI_Cup> (this);

        template.gameObject.SetActive (false);

        // Rows go into sibling slots named 0, 1, 2... under the template's grandparent, matching
        // list indices; the row name set below is the index that ShowInfo parses back.
        Transform tempRoot = template.transform.parent.parent;
        bool isInit = false;
        infoDetial.text = LanguageMgr.GetlanguageText ("cupInfo_0");
        for (int i = 0; i < list.Count; i++)
        {
            Transform slot = tempRoot.transform.Find(i.ToString());
            // A re-layout replaces the row that an earlier one left in this slot.
            foreach (Transform old in slot)
                Destroy (old.gameObject);
            GameObject g = Instantiate (template.gameObject, slot);
            g.name = i.ToString ();
            Toggle t = g.GetComponent<Toggle> ();
            g.transform.Find ("month").GetComponent<Text> ().text = LanguageMgr.GetlanguageText ("m" + list [i].month);
            if (list [i].cupNumber >= 10) {
                t.interactable = true;
                t.isOn = false;
                g.transform.Find ("infoA").gameObject.SetActive (true);
                // Levels 3, 2 and 1 mean 10-19 days, 20 or more, and a full month, and they light
                // image 1, 2 or 3 respectively.
                int imgIndex = list [i].CupLevel;
                g.transform.Find ("infoA/Image/1").gameObject.SetActive (imgIndex == 3);
                g.transform.Find ("infoA/Image/2").gameObject.SetActive (imgIndex == 2);
                g.transform.Find ("infoA/Image/3").gameObject.SetActive (imgIndex == 1);
                g.transform.Find ("infoB").gameObject.SetActive (false);
                // Only the first month with at least ten days is preselected; if no month has ten,
                // the text stays cupInfo_0.
                if (!isInit) {
                    ShowInfo (g.transform);
                    t.isOn = true;
                    isInit = true;
                }
            } else {
                t.isOn = false;
                t.interactable = false;
                g.transform.Find ("infoA").gameObject.SetActive (false);
                g.transform.Find ("infoB").gameObject.SetActive (true);
            }
            t.onValueChanged.RemoveAllListeners ();
            // Responds only to a toggle turning on, then shows whichever toggle in the group is
            // on.
            t.onValueChanged.AddListener (delegate(bool b) {
                Toggle tog;
                if (b && UGUIExtern.GetIsOnToggle(t.group, out tog))
                {
                    ShowInfo(tog.transform);
                }
            });
            g.SetActive (true);
        }

        helpBtn.onClick.RemoveAllListeners();
        helpBtn.onClick.AddListener (delegate {
            UI_ChallengeHelp.Open ();
        });
        info.onClick.RemoveAllListeners();
        info.onClick.AddListener (delegate {
            Close ();
        });
        done.onClick.RemoveAllListeners();
        done.onClick.AddListener (delegate {
            Close ();
            (data [0] as UI_Challenge).MyClose ();
        });
    }

    /// <summary>
    /// Takes the sprite of the first active tier image and fills cupInfo_1, e.g. 12 of 30 days
    /// gives count 12, days 30, 8 left to reach 20 and the silver name, while 25 of 31 gives 6 left
    /// to finish the month and gold.
    /// </summary>
    void ShowInfo(Transform trans)
    {
        CupData cData = list[int.Parse(trans.name)];

        foreach (Transform t in trans.Find("infoA/Image"))
        {
            if (t.gameObject.activeSelf)
            {
                infoImage.sprite = t.GetComponent<Image>().sprite;
                infoMonth.text = LanguageMgr.GetlanguageText("m" + cData.month);
                int daysInMonth = System.DateTime.DaysInMonth(cData.year, cData.month);
                string info = string.Format (LanguageMgr.GetlanguageText ("cupInfo_1"), cData.cupNumber, daysInMonth, cData.cupNumber < 20 ? (20 - cData.cupNumber) : (daysInMonth - cData.cupNumber), cData.cupNumber < 20 ? LanguageMgr.GetlanguageText ("silver") : LanguageMgr.GetlanguageText ("gold"));
                infoDetial.text = info;
                break;
            }
        }
    }

    protected override void Setup (object[] data)
    {
        this.data = data;
    }

    void OnDestroy()
    {
        SettingCtr.instance.OnScreenOrientationChange -= RefreshUI;
    }
}

[System.Serializable]
public class CupData
{
    public int year;
    public int month;
    /// <summary>
    /// One flag per day of the month, indexed by day minus one.
    /// </summary>
    public bool[] isChallenged;
    public int cupNumber
    {
        get{
            int value = 0;
            for (int i = 0; i < isChallenged.Length; i++) {
                if (isChallenged [i])
                    value++;
            }
            return value;
        }
    }

    /// <summary>
    /// Returns 0 below 10 days, 3 for 10-19, 2 from 20 up to one short of the month, and 1 when
    /// every day is done; e.g. 25 of 31 gives 2.
    /// </summary>
    public int CupLevel
    {
        get{
            if (cupNumber < 10) {
                return 0;
            } else if(cupNumber >= 10 && cupNumber < 20) {
                return 3;
            } else if(cupNumber >= 20 && cupNumber < isChallenged.Length) {
                return 2;
            }
            return 1;
        }
    }
    /// <summary>
    /// True exactly when the count sits on a threshold: 10, 20 or the whole month.
    /// </summary>
    public bool cupLevelUp()
    {
        return cupNumber == 10 || cupNumber == 20 || cupNumber == isChallenged.Length;
    }
    private static string cupKey = "cupKey";
    /// <summary>
    /// Example: the newest stored month is March and it is now May, so April and then May are
    /// inserted in front. The loop compares month numbers only. Padding and trimming here are not
    /// written back; only the fresh-start branch and UpdateCup save.
    /// </summary>
    public static List<CupData> GetList()
    {
        if (PlayerPrefs.HasKey (cupKey)) {
            string json = PlayerPrefs.GetString (cupKey);
            List<CupData> list = Tiny.Json.Decode<List<CupData>> (json);

            System.DateTime dt = new System.DateTime(list[0].year, list[0].month, 1);
            System.DateTime now = System.DateTime.Now;
            while(now.Month != dt.Month)
            {
                dt = dt.AddMonths(1);
                list.Insert(0,new CupData{year = dt.Year, month = dt.Month, isChallenged = new bool[System.DateTime.DaysInMonth (dt.Year, dt.Month)]});
            }
            if(list.Count > 12)
            {
                // Drops the oldest entries beyond twelve.
                list.RemoveRange(12, list.Count - 12);
            }
            return list;
        } else {
            // With nothing stored, seeds empty records for this month and the previous one and
            // saves them.
            List<CupData> list = new List<CupData>();
            System.DateTime dt = System.DateTime.Now;
            list.Add( new CupData{ year = dt.Year, month = dt.Month, isChallenged = new bool[System.DateTime.DaysInMonth (dt.Year, dt.Month)]} );
            dt = dt.AddMonths (-1);
            list.Add( new CupData{ year = dt.Year, month = dt.Month, isChallenged = new bool[System.DateTime.DaysInMonth (dt.Year, dt.Month)]} );
            PlayerPrefs.SetString (cupKey, Tiny.Json.Encode (list));
            return list;
        }
    }

    public static void UpdateCup(System.DateTime tzDT)
    {
        List<CupData> list = GetList ();
        CupData data = list.Find (delegate(CupData cd) {
            return cd.year == tzDT.Year && cd.month == tzDT.Month;
        });
        // A month not yet listed is added at the front, and the oldest entry is dropped if that
        // makes more than twelve.
        if (data == null) {
            data = new CupData{ year = tzDT.Year, month = tzDT.Month, isChallenged = new bool[System.DateTime.DaysInMonth (tzDT.Year, tzDT.Month)] };
            list.Insert (0, data);
            if (list.Count > 12) {
                list.RemoveAt (list.Count - 1);
            }
        }
        // Day 1 maps to index 0; the whole list is saved on every call.
        data.isChallenged [tzDT.Day - 1] = true;
        PlayerPrefs.SetString (cupKey, Tiny.Json.Encode (list));
    }
}
