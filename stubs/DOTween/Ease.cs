// Stand-in for DOTween's Ease, LoopType, RotateMode and TweenCallback (DOTween is not available here).
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, LocalAxisAdd }

    // Unset means the default ease (OutQuad).
    public enum Ease
    {
        Unset, Linear, InOutSine, OutQuad
    }

    internal static class EaseCurves
    {
        // Maps normalized time t (0..1) to the eased progress.
        internal static float Evaluate(Ease ease, float time)
        {
            double t = time;
            switch (ease)
            {
                case Ease.Linear: return time;
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
                case Ease.Unset:
                case Ease.OutQuad: return (float)(1 - (1 - t) * (1 - t));
                default: return time;
            }
        }
    }
}
