/*
 * Links the player body's trigger components and event hooks to a Player. Init must be called
 * first: it hands the player to the door and piece triggers and subscribes to piece count changes.
 * Each change is then turned into the PieceCountUp or PieceCountDown inspector event depending on
 * the sign of its delta.
 */
using Obbera.Grids;
using Obbera.IcoBitZip.IngameScene.Doors;
using Obbera.IcoBitZip.IngameScene.Pieces;
using Obbera.TailMovement;
using UnityEngine;
using UnityEngine.Events;


namespace Obbera.IcoBitZip.IngameScene.PlayerModule
{
    [SelectionBase]
    public class PlayerBody : MonoBehaviour
    {
        [SerializeField] private GridInput input;
        [SerializeField] private GridMover mover;
        [SerializeField] private GridMoverTail tail;
        [SerializeField] private PieceTrigger pieceTrigger;
        [SerializeField] private DoorChecker doorTrigger;

        [SerializeField] private Transform centerRef;

        public GridMover Mover => mover;
        public GridMoverTail Tail => tail;
        public Player Player => player;
        public PieceTrigger PieceTrigger => pieceTrigger;
        public DoorChecker DoorTrigger => doorTrigger;
        public Vector3 Center => centerRef.position;

        private Player player;

        [SerializeField] private UnityEvent PieceCountUp;
        [SerializeField] private UnityEvent PieceCountDown;
        [SerializeField] private UnityEvent Dead;

        /// <summary>
        /// Must run before the first Update, because Update reads player and player is unset until
        /// here.
        /// </summary>
        public void Init(Player player)
        {
            this.player = player;
            doorTrigger.Init(player);
            pieceTrigger.Init(player);
            this.player.PieceCountChanged += OnPieceCountChanged;
        }

        public void OnDead()
        {
            Dead.Invoke();
        }

        private void OnPieceCountChanged(int value, int delta)
        {
            // A delta of zero counts as a decrease and fires PieceCountDown.
            if (delta > 0)
            {
                PieceCountUp.Invoke();
            }
            else
            {
                PieceCountDown.Invoke();
            }
        }

        private void Update()
        {
            // Pressing P raises the player's piece count by 10.
            if (Input.GetKeyDown(KeyCode.P))
            {
                player.PieceCount += 10;
            }
        }
    }
}
