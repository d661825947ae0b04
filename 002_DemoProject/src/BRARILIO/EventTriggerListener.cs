/*
 * Turns Unity pointer down, up and exit events on one GameObject into three replaceable callbacks,
 * each given that GameObject. Get makes sure an object carries only one listener, so BaseUIForm's
 * button registration can be repeated without stacking components.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BRARILIO
{
    /// <summary>
    /// 按钮事件监听：挂在物体上，把指针的按下、抬起、移出转成 VoidDelegate 回调
    /// </summary>
    public class EventTriggerListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        /// <summary>
        /// The handler gets the listener's own GameObject, so one handler can serve several buttons
        /// and tell them apart.
        /// </summary>
        public delegate void VoidDelegate(GameObject go);

        /// <summary>
        /// Plain fields, not events: assigning replaces whatever handler was there.
        /// </summary>
        public VoidDelegate onDown;
        public VoidDelegate onUp;
        public VoidDelegate onExit;

        /// <summary>
        /// 取物体上的监听器，没有就加一个
        /// </summary>
        public static EventTriggerListener Get(GameObject go)
        {
            // Reuses an existing listener so repeated registration keeps a single component per
            // object.
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null)
            {
                listener = go.AddComponent<EventTriggerListener>();
            }
            return listener;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // An unassigned callback is skipped, so an object wired only for onUp ignores presses
            // and exits.
            if (onDown != null) onDown(gameObject);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onUp != null) onUp(gameObject);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (onExit != null) onExit(gameObject);
        }
    }
}
