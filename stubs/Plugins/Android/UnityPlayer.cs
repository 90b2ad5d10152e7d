// Stand-in for Android's com.unity3d.player.UnityPlayer: the current activity and UnitySendMessage.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static object currentActivity = new object();

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            GameObject target = GameObject.Find(gameObjectName);
            if (target == null) Debug.Log("UnitySendMessage: no object " + gameObjectName);
            else target.SendMessage(methodName, message);
        }
    }
}
