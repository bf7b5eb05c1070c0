// Stand-in of the game engine's UI (UnityEngine.UI, UnityEngine.EventSystems and TMPro): texts,
// images and buttons as data the screen and the host read. Not the engine: only the members that
// the game's scripts, the example and the tests call.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    /// <summary>One OnClick call, as the scene's button holds it: a behaviour and a method name.</summary>
    public class Button : Behaviour
    {
        public MonoBehaviour onClickTarget;
        public string onClickMethod;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public float fontSize = 36f;
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
