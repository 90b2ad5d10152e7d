// The ad SDK's names of its loaded ads, which AdsManager passes back to the SDK.
public class SDKArgsEventHandle
{
    static SDKArgsEventHandle instance;
    public static SDKArgsEventHandle Instance
    {
        get
        {
            if (instance == null)
                instance = new SDKArgsEventHandle();
            return instance;
        }
    }

    public string rewardLoadedAd = string.Empty;
    public string insertLoadedAd = string.Empty;
}
