// Stand-in for TextMeshPro's TMP_Text and TextMeshProUGUI (namespace TMPro; the package is not available here).
namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        private string t = "";
        public virtual string text { get => t; set => t = value ?? ""; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
