// Stand-in for TextMeshPro (TMPro): a 3D text component that keeps its text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        [SerializeField] string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public void SetText(string sourceText) { text = sourceText; }
    }
}
