/*
 * Dialog with two buttons: resume closes it and continues the game through GameControler, and end
 * closes it and opens the game-over view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UI_GameTip : ViewBase<UI_GameTip>
{
    public Button resumeBtn;
    public Button endBtn;
    public static UI_GameTip instance;
    void Awake()
    {
        instance = this;
        resumeBtn.onClick.AddListener(OnClickResume);
        endBtn.onClick.AddListener(OnClickEndGame);
    }

    private void OnClickEndGame()
    {
        this.Close();
        UI_GameOver.Open();
    }

    private void OnClickResume()
    {
        this.Close();
        GameControler.instance.Continue();
        Debug.Log("OnClickResume");
    }
}
