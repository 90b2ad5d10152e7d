/// <summary>
/// Two orientations, with Portrait as 0 and LandScape as 1.
/// </summary>
public enum UniWebViewOrientation
{
    Portrait = 0,
    LandScape = 1,
}
