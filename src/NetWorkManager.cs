/*
 * Lazily created singleton that says whether the device has any network route, judged only by
 * Unity's reachability.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetWorkManager
{
    #region 单利  
    private static NetWorkManager instance;
    public static NetWorkManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NetWorkManager();
            }
            return instance;
        }
    }
    public NetWorkManager() { }
    #endregion
   
    /// <summary>
    /// Carrier data and local network both count as connected; the answer means a route exists, not
    /// that a server responds.
    /// </summary>
    public bool IsCanConnect(string url = null)
    {       
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return true;
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return true;
        }
        return false;
    }
}
