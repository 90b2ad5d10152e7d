// Stand-in for the Adjust SDK's types that IAdjust names; nothing calls them.
namespace com.adjust.sdk
{
    public class AdjustConfig { }
    public class AdjustEvent { }
    public class AdjustAttribution { }
}
