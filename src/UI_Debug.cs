/*
 * Collects every log message into a hidden on-screen panel that is shown or hidden with a
 * three-finger swipe.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Debug : MonoBehaviour
{
    public GameObject info;
    public Text Content;
    private string msg = string.Empty;
    void Start()
    {
        info.SetActive(false);
        Application.logMessageReceived += Application_logMessageReceived;
    }

    void Application_logMessageReceived(string condition, string stackTrace, LogType type)
    {
        // Each message appends its condition and stack trace, and the whole accumulated text is
        // reassigned to the label.
        msg += "Condition -> " + condition + ", StackTrace -> " + stackTrace + "\n";
        Content.text = msg;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= Application_logMessageReceived;
    }

    void Update()
    {
        if(Input.touchCount == 3)
        {
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);
            Touch touch2 = Input.GetTouch(2);
            // The three finger deltas are summed into one direction; only its sign against down
            // matters.
            Vector2 dir = (touch0.deltaPosition + touch1.deltaPosition + touch2.deltaPosition).normalized;
            if (touch0.phase == TouchPhase.Moved && touch1.phase == TouchPhase.Moved && touch2.phase == TouchPhase.Moved)
            {
                // Touch coordinates grow upward, so a positive dot with down is a downward swipe
                // that opens the panel, and a negative one is an upward swipe that closes it; a
                // purely sideways swipe changes nothing.
                if(Vector2.Dot(dir, Vector2.down) > 0)
                {
                    info.SetActive(true);
                }
                if (Vector2.Dot(dir, Vector2.down) < 0)
                {
                    info.SetActive(false);
                }
            }
        }
    }
}
