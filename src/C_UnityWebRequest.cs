using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

// Runs web requests as coroutines on an object made on first use, and hands each finished request
// to its callback, failed ones included.
public class C_UnityWebRequest : MonoBehaviour
{
    static C_UnityWebRequest instance;
    public static C_UnityWebRequest Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("C_UnityWebRequest", typeof(C_UnityWebRequest)).GetComponent<C_UnityWebRequest>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public void Get(string url, Action<UnityWebRequest> onDone)
    {
        StartCoroutine(Send(UnityWebRequest.Get(url), onDone));
    }

    public void Post(string url, WWWForm form, Action<UnityWebRequest> onDone)
    {
        StartCoroutine(Send(UnityWebRequest.Post(url, form), onDone));
    }

    IEnumerator Send(UnityWebRequest request, Action<UnityWebRequest> onDone)
    {
        yield return request.SendWebRequest();
        if (!string.IsNullOrEmpty(request.error))
            Debug.Log("request failed: " + request.error);
        if (onDone != null)
            onDone(request);
    }
}
