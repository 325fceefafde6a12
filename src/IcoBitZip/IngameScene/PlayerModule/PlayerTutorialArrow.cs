/*
 * Drives a tutorial arrow's look through its renderer's material. Emission colour marks the
 * hidden, shown and faded states, alpha fades mark selectable and unselectable, and a scale punch
 * marks selection.
 */
using DG.Tweening;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.PlayerModule
{

    [RequireComponent(typeof(Renderer))]
    public class PlayerTutorialArrow : MonoBehaviour
    {

        private const string EmissionId = "_EmissionColor";

        [SerializeField]
        private Color fadedColor;

        [SerializeField]
        private Color showColor;

        [SerializeField]
        private Color hideColor;

        private Renderer renderer;

        private Tween scaleTween;
        private Tween hideTween;

        private void Awake()
        {
            // Reading renderer.material later gives this renderer its own material instance, so
            // the tweens affect only this arrow.
            renderer = GetComponent<Renderer>();
        }

        public void HideInstant()
        {
            renderer.material.SetColor(EmissionId, hideColor);
        }

        public void Show()
        {
            renderer.material.DOColor(showColor, EmissionId, 0.5f);
        }

        public void Fade()
        {
            renderer.material.DOColor(fadedColor, EmissionId, 0.5f);
        }

        public void OnSelected()
        {
            // Killing the previous punch and resetting the scale to one keeps rapid selections
            // from compounding the scale.
            if (scaleTween != null && scaleTween.IsActive())
            {
                scaleTween.Kill();
                transform.localScale = Vector3.one;
            }

            scaleTween = transform.DOPunchScale(Vector3.one, 0.3f, 0, 0);
        }

        public void OnUnselectable()
        {
            // The alpha tween is shared with OnSelectable and killed first, so the two fades never
            // run against each other.
            if (hideTween != null && hideTween.IsActive())
            {
                hideTween.Kill(false);
            }

            hideTween = renderer.material.DOFade(0, 0.8f);
        }

        public void OnSelectable()
        {
            if (hideTween != null && hideTween.IsActive())
            {
                hideTween.Kill(false);
            }

            hideTween = renderer.material.DOFade(1, 0.2f);
        }
    }
}
