/*
 * Loads UI prefabs asynchronously from Resources at UI/ plus the type name and hands each result
 * to a callback. The coroutine runs on one loader GameObject that Load creates the first time it
 * is needed.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class UILoader : MonoBehaviour
{
    const string uiPath = "UI/";
    public static UILoader uiloader;
    public static void Load(Type type, Action<GameObject> onLoad)
    {
        if (uiloader == null)
        {
            uiloader = new GameObject("uiloader", typeof(UILoader)).GetComponent<UILoader>();
        }
        uiloader.StartCoroutine(uiloader.AsycLoadUI(type, onLoad));
    }
    IEnumerator AsycLoadUI(Type type, Action<GameObject> onLoad)
    {
        ResourceRequest request = Resources.LoadAsync<GameObject>(uiPath + type.Name);
        while (!request.isDone)
        {
            yield return null;
        }
        // The callback gets null if nothing was found at the path or the asset is not a
        // GameObject.
        GameObject go = request.asset as GameObject;
        if (onLoad != null)
            onLoad(go);
    }
}
