/*
 * Shows the player's piece count as text and briefly fades it into view whenever the count
 * changes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.IcoBitZip.IngameScene.PlayerModule
{
    public class PlayerPieceCounterText : MonoBehaviour
    {

        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private Text text;

        private Tween tween;

        private void Start()
        {
            // Relies on PlayerBody.Init having already run, since body.Player stays unset until
            // then.
            var body = GetComponentInParent<PlayerBody>();
            var player = body.Player;

            player.PieceCountChanged += OnPieceCountChanged;
        }

        private void OnPieceCountChanged(int value, int delta)
        {
            text.text = value.ToString();

            StartShowTween();
        }

        private void StartShowTween()
        {
            // A running sequence is killed without completing, so each new change restarts the
            // show from the current alpha: a 0.2s fade in, a 0.5s hold and a 0.5s fade out, 1.2s
            // in all.
            if (tween != null && tween.IsActive())
            {
                tween.Kill(false);
            }

            Sequence sequence = DOTween.Sequence();
            sequence.Append(canvasGroup.DOFade(1, 0.2f));
            sequence.AppendInterval(0.5f);
            sequence.Append(canvasGroup.DOFade(0, 0.5f));
            tween = sequence;
        }

    }
}
