// Stand-in for UnityEngine's Canvas, RenderMode and CanvasGroup (Unity engine is not available here).
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    /// <summary>alpha is kept in 0..1; interactable and blocksRaycasts apply to the children's UI.</summary>
    public class CanvasGroup : Behaviour
    {
        private float a = 1f;
        public float alpha { get => a; set => a = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
    }
}
