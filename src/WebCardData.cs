using System;

// One card as the portal reads it: its suit name, number and whether it shows its face.
[Serializable]
public class WebCardData
{
    public string type;
    public int number;
    public bool isShowDown;

    public WebCardData(string type, int number, bool isShowDown)
    {
        this.type = type;
        this.number = number;
        this.isShowDown = isShowDown;
    }
}
