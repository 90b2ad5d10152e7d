/*
 * Wires two scene buttons to handlers that write to the Unity console: one button for clicks, the
 * other for press-down and press-up, each registered with a text argument.
 */
using BH.Core.Event;
using UnityEngine;

public class Test : BH.Core.Base.BaseView
{

    public GameObject button;
    public GameObject button1;
    // Use this for initialization
    void Awake()
    {
        int i = 0;
    
        int  j = 0;
        for (; i < 14; i++) {
            j++;
        }
        // Registering in Awake attaches the handlers once, when the script instance loads, before
        // any input can arrive.
        AddButtonEvent(button, OnClick, "我点击了");
        
        AddButtonPressDownEvent(button1, OnPressDown, "我按下了");
        AddButtonPressUpEvent(button1, OnPressUp, "我抬起了了");
        
    }

    void OnPressUp(GameObject btn, object sender)
    {
        Debug.Log("我抬起了了");
    }
    
    void OnPressDown(GameObject btn, object sender)
    {
        Debug.Log("我按下了");
    }
    
    
    
    void OnPress(GameObject btn, object sender)
    {
        Debug.Log(sender);
    }

    /// <summary>
    /// Logs whatever sender value the event call supplies, unlike the press handlers, which print
    /// fixed text.
    /// </summary>
    void OnClick(GameObject btn, object sender)
    {
        Debug.Log(sender);
    }
}
