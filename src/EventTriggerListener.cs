/*
 * Forwards pointer clicks on an object to onClick, passing that object. Get reuses a listener
 * already on the object or adds one, so repeated calls share one listener; assigning onClick
 * replaces the previous handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 点击事件监听，Get给物体挂上监听组件
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // With no handler assigned, a click is ignored.
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
