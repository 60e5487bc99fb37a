// Stand-in for TextMesh Pro's text components (com.unity.textmeshpro, TMPro; not rebuilt): the text,
// its alignment and the auto-size flag are kept as given (serialized, so Instantiate copies them);
// nothing is measured or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Center = 514
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string _text = string.Empty;
        [SerializeField] private TextAlignmentOptions _alignment;

        [field: SerializeField] public bool enableAutoSizing { get; set; }

        public virtual string text
        {
            get => _text;
            set => _text = value;
        }

        public virtual TextAlignmentOptions alignment
        {
            get => _alignment;
            set => _alignment = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
