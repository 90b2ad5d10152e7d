using System;
using UnityEngine;
using UnityEngine.UI;

// Tweens run on the tweened object. The float is a speed: a tween ends after 1/speed seconds and
// then calls onFinish. A new tween of the same kind on an object replaces the running one.
public static class Tween
{
    public static void TweenPosition(RectTransform rt, Vector3 to, float speed, Action onFinish)
    {
        Vector3 from = rt.localPosition;
        Run<global::TweenPosition>(rt.gameObject, speed, t => rt.localPosition = from + (to - from) * t, onFinish);
    }

    public static void TweenColor(Text text, Color to, float speed, Action onFinish)
    {
        Color from = text.color;
        Run<global::TweenColor>(text.gameObject, speed, t => text.color = Color.Lerp(from, to, t), onFinish);
    }

    public static void TweenValue(Text text, int from, int to, float speed)
    {
        Run<global::TweenValue>(text.gameObject, speed, t => text.text = ((int)Math.Round(from + (to - from) * t)).ToString(), null);
    }

    static void Run<T>(GameObject go, float speed, Action<float> step, Action onFinish) where T : Tweener
    {
        T tween = go.GetComponent<T>();
        if (!tween)
            tween = go.AddComponent<T>();
        tween.Begin(1 / speed, step, onFinish);
    }
}

// Update-driven: step gets the share of the time passed, 0..1.
public class Tweener : MonoBehaviour
{
    float duration, time;
    Action<float> step;
    Action onFinish;

    public void Begin(float duration, Action<float> step, Action onFinish)
    {
        this.duration = duration;
        this.step = step;
        this.onFinish = onFinish;
        time = 0;
    }

    void Update()
    {
        if (step == null)
            return;
        time += Time.deltaTime;
        float t = Math.Min(1, time / duration);
        step(t);
        if (t < 1)
            return;
        Action finish = onFinish;
        Remove();
        // Called last, so onFinish may start a new tween here.
        if (finish != null)
            finish();
    }

    // Cancels the running tween where it is, without onFinish.
    public void Remove()
    {
        step = null;
        onFinish = null;
    }
}

public class TweenPosition : Tweener { }
public class TweenColor : Tweener { }
public class TweenValue : Tweener { }
