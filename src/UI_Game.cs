/*
 * A game-options menu whose buttons start a random deal, another deal type or a restart on
 * CardPlayer and then close. Setting wires the buttons at start and again after each orientation
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Game : ViewBase<UI_Game>
{
    public Button randomGame;
    public Button lGame;
    public Button restartGame;
    public Button cancel;
    public Button close;

    void Start()
    {
        Setting ();
        SettingCtr.instance.OnScreenOrientationChange += Setting;
    }

    void Setting()
    {
        UGUIExtern.Bind<UI_Game> (this);
        // Clearing first keeps each button at one handler when Setting runs again.
        randomGame.onClick.RemoveAllListeners ();
        lGame.onClick.RemoveAllListeners ();
        restartGame.onClick.RemoveAllListeners ();
        cancel.onClick.RemoveAllListeners ();
        // The lookup of closeBtn is reached only if Bind left close unset.
        if (close) {
            close.onClick.RemoveAllListeners ();
        } else {
            close = transform.Find ("closeBtn").GetComponent<Button> ();
        }

        randomGame.onClick.AddListener (delegate {
            CardPlayer.instance.RandomGame ();
            Close();
        });
        lGame.onClick.AddListener (delegate {
            CardPlayer.instance.AliveGame ();
            Close();
        });
        restartGame.onClick.AddListener (delegate {
            CardPlayer.instance.RestartGame ();
            Close();
        });
        cancel.onClick.AddListener (Close);
        close.onClick.AddListener (Close);
    }

    void Update () {
	
	}

    /// <summary>
    /// Unsubscribes so that orientation changes stop reaching a destroyed menu.
    /// </summary>
    void OnDestroy () {
        SettingCtr.instance.OnScreenOrientationChange -= Setting;
    }
}
