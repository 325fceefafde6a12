/*
 * Component that, on Run, uses DOTween to fade a CanvasGroup's alpha to target over time seconds;
 * each Run starts a new fade tween.
 */
using DG.Tweening;
using UnityEngine;

namespace Obbera.TelbeDex.Tweens.TweenScripts
{
    public class Fade : MonoBehaviour
    {
        public CanvasGroup cg;
        public float target;
        public float time = 0.5f;

        public void Run()
        {
            cg.DOFade(target, time);
        }
    }
}
