// Stand-in for the ad SDK's Android class com.lali.main.Main: never has an ad loaded.
using UnityEngine;

namespace com.lali.main
{
    public class Main
    {
        static readonly Main instance = new Main();

        public static Main getInstance() { return instance; }

        public void unityInit(object activity, string appId, string appKey, string channel, string version)
        {
            Debug.Log("Ads: init " + appId);
        }

        public void loadNextAd(string appId, int type) { Debug.Log("Ads: load ad of type " + type); }

        public int isLoaded(object ad) { return 0; }

        public void showLoadedAd(string appId, object ad) { Debug.Log("Ads: show " + ad); }
    }
}
