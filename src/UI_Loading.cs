/*
 * Shows a counted loading percentage while scene 1 loads in the background. The label goes up one
 * percent per FixedUpdate step. The scene may activate only after 100 steps, whatever the real
 * load progress is.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_Loading : MonoBehaviour
{
    private float fps = 10.0f;
    private float time = 0.0f;

    private int nowFram = 0;
    private AsyncOperation async = null;
    private int progress;
 
    int startInt;
    public Text label;


    void Start()
    {
        startInt = 0;
    
        StartCoroutine(loadScene());
    }
    IEnumerator loadScene()
    {

        yield return new WaitForEndOfFrame();

        async = SceneManager.LoadSceneAsync(1);
        // While activation is held, the operation stays unfinished, so this coroutine waits until
        // FixedUpdate releases it.
        async.allowSceneActivation = false;
        yield return async;

    }
    void FixedUpdate()
    {
        if (startInt < 100)
        {
            startInt++;
            label.text = "Loading：" + startInt + "%";
        }
        else
        {
            if (async != null)
            {
                async.allowSceneActivation = true;
            }
        }
        if (async != null)
        {
            progress = (int)(async.progress * 100);

        }
    }
}
