// Stand-in for TextMesh Pro's UI text (TMPro; the TextMesh Pro package is not available here): a
// Graphic that keeps its text and font size; alpha is its color's alpha. Nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField]
        string m_text = "";
        [SerializeField]
        float m_fontSize = 36f;

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
