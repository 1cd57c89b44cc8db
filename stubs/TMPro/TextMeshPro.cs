// Stand-in for the TextMeshPro add-on: a text component with its colour. The host prints the
// active texts as the screen.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
