// Stand-in for TextMesh Pro's 3D text (TMPro.TextMeshPro): keeps its text and colour; draws nothing.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        string m_text = "";
        Color m_color = Color.white;

        public string text { get => m_text; set => m_text = value ?? ""; }
        public Color color { get => m_color; set => m_color = value; }

        public float alpha
        {
            get => m_color.a;
            set { Color c = m_color; c.a = value; m_color = c; }
        }
    }
}
