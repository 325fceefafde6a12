/*
 * Starts the linked SceneStarter from Unity's Start, so startup runs after the Awake calls of the
 * scene's objects.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Initialization {
    public class SceneStarterTrigger : MonoBehaviour {
        [SerializeField] private SceneStarter starter;

        private void Start() {
            starter.BeginStartupSequence();
        }
    }
}
