// Stand-in for TextMesh Pro: a UI graphic that holds its text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string _text = string.Empty;

        public virtual string text { get => _text; set => _text = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
