// Stand-in for Unity's UnityEngine.UI (Text, Image, Button, GraphicRaycaster): state only, nothing is drawn.
// Not Unity: only the members that the game calls.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class GraphicRaycaster : Behaviour
    {
    }
}
