/*
 * Registers itself with the required PlayerChecker on Awake and turns each reported entry into a
 * player death.
 */
using Obbera.IcoBitZip.IngameScene.PlayerModule;
using Obbera.InteractableObjects;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.Rooms {
    /// <summary>
    /// Kills the player its PlayerChecker reports.
    /// </summary>
    [RequireComponent(typeof(PlayerChecker))]
    public class Wall : MonoBehaviour, ITriggerListener<PlayerBody> {
        private void Awake() {
            GetComponent<PlayerChecker>().Init(this);
        }

        public void OnObjectEntered(PlayerBody body) {
            // A body with no Player yet is skipped, and Die ignores repeat calls.
            body.Player?.Die();
        }

        public void OnObjectLeft(PlayerBody body) {
        }
    }
}
