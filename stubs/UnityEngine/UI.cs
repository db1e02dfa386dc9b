// Stand-in for the Unity engine's UI and pointer events (UnityEngine.UI Text and Image,
// UnityEngine.EventSystems pointer handlers). Nothing is drawn: the texts, colours and fills are kept
// for a run or a test to read.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
