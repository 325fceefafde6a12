// Stand-in for TextMeshPro's TextMeshProUGUI (namespace TMPro; the package is not available here).
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.MaskableGraphic
    {
        private string t = "";
        public virtual string text { get => t; set => t = value ?? ""; }
    }
}
