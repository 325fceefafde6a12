/*
 * Fades the required CanvasGroup's alpha with a DOTween fade when raised or lowered. With the
 * default settings it fades to 1 over 0.1 s and to 0.95 over 1 s.
 */
using Obbera.TelbeDex.Services.Flags.Internal;
using DG.Tweening;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Flags.FlagListeners
{
	[RequireComponent(typeof(CanvasGroup))]
	public class CanvasGroupAlphaByFlags : FlagListenerBehaviour
	{
		private CanvasGroup cg;

		[SerializeField, Header("Alpha Values")] float alphaWhenRaised = 1f;
		[SerializeField] float alphaWhenLowered = 0.95f;

		[SerializeField, Header("Transition Durations")] float raiseTransitionTime = 0.1f;
		[SerializeField] float lowerTransitionTime = 1f;

		Tween tween;

		private void Awake()
		{
			cg = this.GetComponent<CanvasGroup>();
		}

		protected override void OnRaised()
		{
			// Kills a fade that is still running first, so two fades never drive the alpha at
			// once. The new fade starts from the current alpha.
			if (tween != null && tween.active)
			{
				tween.Kill();
			}
			tween = cg.DOFade(alphaWhenRaised, raiseTransitionTime);
		}

		protected override void OnLowered()
		{
			if (tween != null && tween.active)
			{
				tween.Kill();
			}
			tween = cg.DOFade(alphaWhenLowered, lowerTransitionTime);
		}
	}
}
