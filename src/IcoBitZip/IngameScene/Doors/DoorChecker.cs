using Obbera.IcoBitZip.IngameScene.PlayerModule;
using Obbera.InteractableObjects;

namespace Obbera.IcoBitZip.IngameScene.Doors
{
    /// <summary>
    /// Sits on the player. At an active door the player pays the requirement and passes, or dies
    /// when short of pieces.
    /// </summary>
    public class DoorChecker : TriggerFor<Door>, ITriggerListener<Door>
    {
        private Player player;

        public void Init(Player player)
        {
            this.player = player;
            Init(this);
        }

        public void OnObjectEntered(Door door)
        {
            if (!door.IsActive || player.IsDead)
            {
                return;
            }

            if (player.PieceCount >= door.Requirement)
            {
                door.OnPassed();
                player.PieceCount -= door.Requirement;
            }
            else
            {
                player.Die();
            }
        }

        public void OnObjectLeft(Door door)
        {
        }
    }
}
