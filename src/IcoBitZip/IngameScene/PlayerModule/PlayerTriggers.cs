/*
 * Relays the active scene player's death, movement start and piece count changes to inspector
 * UnityEvents. It subscribes once, in Start, through the game service.
 */
using UnityEngine;
using Obbera.IcoBitZip.IngameScene;
using Obbera.TelbeDex.Services;
using UnityEngine.Events;

namespace Obbera.IcoBitZip.IngameScene.PlayerModule
{

    public class PlayerTriggers : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent Dead;

        [SerializeField]
        private UnityEvent StartedMoving;

        [SerializeField]
        private UnityEvent PieceCollect;

        [SerializeField]
        private UnityEvent PieceSpend;

        private Player player;

        private void Start()
        {
            var gameService = ServiceManager.Get<IcoBitZipGameService>();
            // Requires the game service to already have an active scene with a player when Start
            // runs.
            player = gameService.ActiveScene.Player;

            player.Died += FireDead;
            player.StartedMoving += FireStartedMoving;
            player.PieceCountChanged += FirePieceCountChanged;
        }

        private void FirePieceCountChanged(int endValue, int delta)
        {
            // A positive delta fires PieceCollect, and a zero or negative delta fires PieceSpend.
            if (delta > 0)
            {
                PieceCollect.Invoke();
            }
            else
            {
                PieceSpend.Invoke();
            }
        }

        private void FireStartedMoving()
        {
            StartedMoving.Invoke();
        }

        private void FireDead()
        {
            Dead.Invoke();
        }
    }
}
