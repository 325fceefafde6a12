/*
 * Component that, on Run, uses DOTween to tween its transform's local scale to scale over time
 * seconds.
 */
using DG.Tweening;
using UnityEngine;

namespace Obbera.TelbeDex.Tweens.TweenScripts
{
    public class SetScale : MonoBehaviour
    {
        public Vector3 scale;
        public float time = 0.5f;

        public void Run()
        {
            transform.DOScale(scale, time);
        }
    }
}
