/*
 * A help view that pages through the listTex images and marks the current page with a row of dots.
 * One button advances the page; on the last page it closes the view and resumes the game. Each
 * time the view is enabled it returns to the first page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UI_GameHelp : ViewBase<UI_GameHelp>
{
    public Button doneBtn;
    public Image helpBg;
    public List<Sprite> listTex;
    public List<Image> listDots;
    public Sprite dotOn;
    public Sprite dotOff;
    public static UI_GameHelp instance;
    int index;
    bool isDone;
    void Awake()
    {
        instance = this;
        doneBtn.onClick.AddListener(OnClickNext);
    }

    private void OnEnable()
    {
        isDone = false;
        index = 0;
        Refresh(0);
    }

    private void OnClickNext()
    {
        if (isDone)
        {
            OnClickBackGame();
        }
        else
        {
            index++;
            // Wraps with the page count, but CheckBtn marks the last page as done, so the click
            // after it closes the view. With 3 pages, clicks go 0, 1, 2 and then close; with a
            // single page, the first click stays on page 0 and marks it done.
            index = (index + listTex.Count) % listTex.Count;
            CheckBtn(index);
            Refresh(index);
        }
                    
    }

    private void OnClickBackGame()
    {
        this.Close();
        GameControler.instance.Continue();
    }

    private void Refresh(int idx)
    {
        // Guards against an index past the images; the dots are still updated.
        if(idx < listTex.Count)
        {
            this.helpBg.sprite = listTex[idx];
        }
        
        ShowDot(idx);
    }

    private void ShowDot(int idx)
    {
        for (int i = 0; i < listDots.Count; i++)
        {
            listDots[i].sprite = (i == idx ? dotOn : dotOff);
        }
    }

    private void CheckBtn(int idx)
    {
        // Reads the field index, which OnClickNext has already advanced.
        isDone = (index == listTex.Count - 1);

        if (isDone)
        {
            doneBtn.transform.Find("Text").GetComponent<Text>().text = "Done";
        }
        else
        {
            doneBtn.transform.Find("Text").GetComponent<Text>().text = "Next";
        }
    }
}
