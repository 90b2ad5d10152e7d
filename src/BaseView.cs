using System;
using BH.Core.Event;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BH.Core.Base
{
    // Base of views and managers that take pointer events on any GameObject, with or without a
    // Button: the handler gets the object and the sender given at registration.
    public class BaseView : MonoBehaviour
    {
        public void AddButtonEvent(GameObject btn, Action<GameObject, object> handler, object sender = null)
        {
            PointerListener.Get(btn).onClick += () => handler(btn, sender);
        }

        public void AddButtonPressDownEvent(GameObject btn, Action<GameObject, object> handler, object sender = null)
        {
            PointerListener.Get(btn).onDown += () => handler(btn, sender);
        }

        public void AddButtonPressUpEvent(GameObject btn, Action<GameObject, object> handler, object sender = null)
        {
            PointerListener.Get(btn).onUp += () => handler(btn, sender);
        }
    }
}

namespace BH.Core.Event
{
    // One per object: passes its click, press and release on to the registered handlers.
    public class PointerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public event Action onClick, onDown, onUp;

        public static PointerListener Get(GameObject go)
        {
            PointerListener listener = go.GetComponent<PointerListener>();
            return listener ? listener : go.AddComponent<PointerListener>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null) onClick();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onDown != null) onDown();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onUp != null) onUp();
        }
    }
}
