using Obbera.IcoBitZip.IngameScene.PlayerModule;
using Obbera.IcoBitZip.Metagame;
using Obbera.TelbeDex.Services;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.Pieces
{
    /// <summary>
    /// Sits on the player and collects what it touches: a "Piece" adds one piece and one orb to
    /// the match, a "SuperPiece" one super orb. Either is destroyed.
    /// </summary>
    public class PieceTrigger : MonoBehaviour
    {
        public const string PieceTag = "Piece";
        public const string SuperPieceTag = "SuperPiece";

        private Player player;

        public void Init(Player player)
        {
            this.player = player;
        }

        private void OnTriggerEnter(Collider col)
        {
            if (player == null || player.IsDead)
            {
                return;
            }

            var match = ServiceManager.Get<IcoBitZipMetagameService>().CurrentMatch;
            if (col.tag == PieceTag)
            {
                player.PieceCount += 1;
                match?.RegisterCollectedOrbs(1);
            }
            else if (col.tag == SuperPieceTag)
            {
                match?.RegisterCollectedSuperOrbs(1);
            }
            else
            {
                return;
            }

            Destroy(col.gameObject);
        }
    }
}
