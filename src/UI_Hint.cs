/*
 * A generic message box filled from its open arguments, which give the title, body and button
 * label as the first three entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Hint : ViewBase<UI_Hint>
{

    public Text title;
    public Text info;
    public Button done;

    protected override void Setup (object[] data)
    {
        base.Setup (data);
        title.text = data [0].ToString ();
        info.text = data [1].ToString ();
        done.GetComponentInChildren<Text> ().text = data [2].ToString ();
        // An optional fourth entry must be an Action; it runs after the box closes.
        if (data.Length > 3) {
            System.Action action = (System.Action)data [3];
            done.onClick.AddListener (delegate {
                Close ();
                action ();
            });
        }else{
            done.onClick.AddListener(Close);
        }
    }
}
