using System;

namespace Obbera.IcoBitZip.IngameScene.PlayerModule
{
    /// <summary>
    /// The run's player state: its pieces and whether it has started moving or died.
    /// </summary>
    public class Player
    {
        private int pieceCount;

        /// <summary>
        /// Raised with the new value and the change on every set, a change of zero included.
        /// </summary>
        public event Action<int, int> PieceCountChanged;
        public event Action StartedMoving;
        public event Action Died;

        public bool IsDead { get; private set; }

        public int PieceCount
        {
            get => pieceCount;
            set
            {
                var delta = value - pieceCount;
                pieceCount = value;
                PieceCountChanged?.Invoke(pieceCount, delta);
            }
        }

        public void StartMoving()
        {
            StartedMoving?.Invoke();
        }

        /// <summary>
        /// Only the first call counts, so Died is raised once.
        /// </summary>
        public void Die()
        {
            if (IsDead)
            {
                return;
            }

            IsDead = true;
            Died?.Invoke();
        }
    }
}
