// Stand-in for Unity's UI pieces (UnityEngine.UI's Image and Text, and RectTransform): the values
// the game's scripts set and read, with nothing drawn.
namespace UnityEngine
{
    public class RectTransform : Component
    {
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount = 1f;
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text = "";
    }
}
