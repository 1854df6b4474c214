// Stand-in for Unity's UI, events and event system (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// plain components with the members the game's scripts call; a click is the host calling OnPointerClick.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// A plain field here, so setting it neither clamps to a range nor raises a change event,
        /// unlike Unity's Slider.value, which clamps to minValue..maxValue and invokes
        /// onValueChanged.
        /// </summary>
        public float value;
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>
        /// Invokes onClick on every call, unlike Unity's Button, which ignores the click when it is
        /// inactive or not interactable or when it is not the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        List<UIVertex> verts = new List<UIVertex>();
        public int currentVertCount { get { return verts.Count; } }
        public void AddVert(UIVertex v) { verts.Add(v); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public bool IsActive() { return enabled && gameObject.activeInHierarchy; }
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
