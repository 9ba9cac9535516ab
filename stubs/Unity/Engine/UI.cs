// Stand-in for the Unity engine's UI and event system (UnityEngine.UI, UnityEngine.EventSystems):
// plain holders of their values. A test or the host calls a handler as the event system would.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;

        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition;

        public void StopMovement()
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}

// Namespaces the scripts name in using lines; nothing in the build calls them.
namespace UnityEngine.Events
{
    public class UnityEvent
    {
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup
    {
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}
