/*
 * Base keeps every open view in one of three static lists chosen by ViewType. It reorders their
 * siblings under the UI root so default views sit lowest, permanent views above them and tips on
 * top. ViewBase<T>.Open loads the prefab named after T, instantiates it under the root and
 * registers it. It then runs the caller's callback and Setup, and closes any view the new one
 * replaces. Close removes a view from its list and destroys it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BH.Core.Base;
using UnityEngine;

public class Base : BaseView
{
    public ViewType queueType;
    static Transform _uiRoot;

    protected static List<Base> defaultQueue;
    protected static List<Base> tipQueue;
    protected static List<Base> permanentQueue;

    public Type type;

    /// <summary>
    /// The returned view is looked up in defaultQueue by the new view's queueType before the new
    /// view is added, so it can never be the new view itself; only defaultQueue is searched.
    /// </summary>
    protected static Base AddToQueue(Base _new, Type type)
    {
        if (defaultQueue == null)
            defaultQueue = new List<Base>();

        if (tipQueue == null)
            tipQueue = new List<Base>();

        if (permanentQueue == null)
            permanentQueue = new List<Base>();

        Base old = defaultQueue.Find((obj) =>
        {
            return obj.queueType == _new.queueType;
        });
        _new.type = type;

        switch (_new.queueType)
        {
            case ViewType.Default:
                defaultQueue.Add(_new);
                break;
            case ViewType.Tip:
                tipQueue.Add(_new);
                break;
            case ViewType.Permanent:
                permanentQueue.Add(_new);
                break;
        }

        // Sibling indices are reassigned across all three lists in order; with two default views,
        // one permanent view and one tip, they get 0, 1, 2 and 3, and later siblings draw on top.
        int depth = 0;

        defaultQueue.ForEach((obj) =>
        {
            obj.transform.SetSiblingIndex(depth++);
        });

        permanentQueue.ForEach((obj) =>
        {
            obj.transform.SetSiblingIndex(depth++);
        });

        tipQueue.ForEach((obj) =>
        {
            obj.transform.SetSiblingIndex(depth++);
        });

        return old;
    }

    protected static void RemoveFromQueue(Base old)
    {
        switch (old.queueType)
        {
            case ViewType.Default:
                defaultQueue.Remove(old);
                break;
            case ViewType.Tip:
                tipQueue.Remove(old);
                break;
            case ViewType.Permanent:
                permanentQueue.Remove(old);
                break;
        }
        UnityEngine.Object.Destroy(old.gameObject);
    }

    static protected Transform uiRoot
    {
        get
        {
            // Unity's bool check is false for a destroyed Transform, so the UI child under Canvas
            // is looked up again if the cached root was destroyed.
            if (!_uiRoot)
            {
                _uiRoot = GameObject.Find("Canvas").transform.Find("UI");
            }
            return _uiRoot;
        }
    }
}

public class ViewBase<T> : Base where T : ViewBase<T>
{
    /// <param name="data">传递的数据</param>
    public static void Open(Action<T> onOpen = null, params object[] data)
    {
        Type type = typeof(T);

        Debug.Log("start open " + type.Name);
        UILoader.Load(type, (go) =>
        {

            Debug.Log(go.name + " is loaded!");
            GameObject instance = GameObject.Instantiate(go, uiRoot);
            // Keeping the prefab name stops the instance from carrying Unity's (Clone) suffix.
            instance.name = go.name;
            T view = instance.GetComponent<T>();
            Base _old = AddToQueue(view, typeof(T));
            if (onOpen != null)
                onOpen(view);
            view.Setup(data);
            // The replaced view is closed only after the new one is set up, by calling Close
            // through reflection on the type stored when it was queued.
            if (_old)
            {
                var method = _old.type.GetMethod("Close");
                method.Invoke(_old, null);
            }
        });
    }

    public void Close()
    {
        RemoveFromQueue(this);
    }

    protected virtual void Setup(params object[] data)
    {
        Debug.Log(name + " setup");
    }
}

public enum ViewType
{
    Default,
    Tip,
    Permanent
}
