// Stand-in for TextMesh Pro's UI text: it keeps its text and draws nothing.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}
