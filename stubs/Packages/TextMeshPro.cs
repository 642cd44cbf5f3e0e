// Stand-in for the TextMeshPro text package (namespace TMPro): a UI label holding its text and colour.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }
}
