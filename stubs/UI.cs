// Stand-in for Unity's UI, event system and scene namespaces (plain replacement: the widgets hold what the code sets).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public struct SpriteState
    {
        public Sprite pressedSprite, disabledSprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public int constraintCount = 1;
    }

    public class Canvas : Behaviour
    {
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        public void Raycast(EventSystems.PointerEventData eventData, List<EventSystems.RaycastResult> resultAppendList)
        {
            // No hit testing here: while pointerOverUI is set, the raycaster's own object is added
            // as the only result, whatever the position. Unity instead tests each graphic under
            // the pointer.
            if (EventSystems.EventSystem.current.pointerOverUI) resultAppendList.Add(new EventSystems.RaycastResult { gameObject = gameObject });
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>No UI hit tests here: a touch is over UI only when the host says so (pointerOverUI).</summary>
    public class EventSystem
    {
        public static EventSystem current { get; set; } = new EventSystem();
        public bool pointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => pointerOverUI;
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class SceneNamespace { }
}

namespace Spine.Unity
{
    internal static class SpineNamespace { }
}
