// Stand-in for UnityEngine.EventSystems: UIBehaviour, the pointer handler interfaces, PointerEventData,
// and the delivery of an event as Unity's event system does it: to every active and
// enabled handler component of the first object up the parent chain that has one.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    // The host's pointer is the left button or one finger; screen points are world points.
    public class PointerEventData
    {
        public Vector2 position;
        public GameObject pointerPress, pointerDrag;
        public Camera pressEventCamera => null;
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    // Used by the host's input (Host.Click, Host.Drag).
    internal static class ExecuteEvents
    {
        static bool CanHandle<T>(Component c) => c is T && (c is not Behaviour b || b.isActiveAndEnabled);

        static bool CanHandleEvent<T>(GameObject go) => go && go.activeInHierarchy && go.GetComponents<Component>().Any(CanHandle<T>);

        // Calls every handler of T on go; true when there was one.
        public static bool Execute<T>(GameObject go, Action<T> f)
        {
            if (!CanHandleEvent<T>(go)) return false;
            foreach (Component c in go.GetComponents<Component>())
                if (CanHandle<T>(c))
                    try { f((T)(object)c); }
                    catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        public static GameObject GetEventHandler<T>(GameObject go)
        {
            for (Transform t = go ? go.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }
}
