// Stand-in for the TextMeshPro package: a text component that stores its text and its
// rectTransform's size; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text;
        public RectTransform rectTransform { get; } = new RectTransform();
    }
}
