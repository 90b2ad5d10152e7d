using UnityEngine;

public class Launcher : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Opens the main screen once, then removes this component so it never runs again.
        ViewBase<UI_Main>.Open();
        Destroy(this);
    }
}
