/*
 * Runs a scene's startup: a ServiceManager is initialized from the assigned default only when none
 * exists yet, then the subclass sets up its services and starts the scene, in that order.
 */
using Obbera.TelbeDex.Services;
using NaughtyAttributes;
using UnityEngine;

namespace Obbera.TelbeDex.Initialization {
    [RequireComponent(typeof(SceneStarterTrigger))]
    public abstract class SceneStarter : MonoBehaviour {
        [SerializeField] [Required] private ServiceManager defaultServiceManager;

        public void BeginStartupSequence() {
            InitializeServiceManager();
            StartScene();
        }

        private void InitializeServiceManager() {
            // In a scene loaded after the first, the persisted manager already holds Instance, so
            // this scene's own default is not initialized.
            if (ServiceManager.Instance == null) {
                defaultServiceManager.Initialize();
            }

            InitializeServices();
        }

        protected abstract void InitializeServices();
        protected abstract void StartScene();

        protected static void InitializeDefaults() {
        }
    }
}
