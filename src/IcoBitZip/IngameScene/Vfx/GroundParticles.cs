/*
 * Fits the shape radius of every child particle system to the current room, or to the next room
 * when isNext is set. It resizes on Start and again on each new-room event from the active game
 * scene. On Start it also stops and replays every system.
 */
using Obbera.TelbeDex.Services;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.Vfx {
    public class GroundParticles : MonoBehaviour {
        public bool isNext;
        IcoBitZipIngameScene gameScene;
        ParticleSystem[] systems;

        void Start() {
            InitalizeComponents();
            IcoBitZipGameService service = ServiceManager.Get<IcoBitZipGameService>();
            gameScene = service.ActiveScene;
            gameScene.OnNewRoom += UpdateSizes;
            UpdateSizes();
            foreach(ParticleSystem system in systems) {
                system.Stop();
                system.Play();
            }
        }

        void InitalizeComponents() {
            systems = GetComponentsInChildren<ParticleSystem>();
        }

        void UpdateSizes() {
            Rooms.Room room = isNext ? gameScene.NextRoom : gameScene.CurrentRoom;
            foreach (ParticleSystem system in systems) {
                var systemShape = system.shape;
                // The radius is half of the room's x size minus 2. For example, a size of 10 gives
                // a radius of 4 and a radius spread of 0.25.
                float size = (room.Size.x - 2) * 0.5f;
                systemShape.radius = size;
                systemShape.radiusSpread = 1f / size;
            }
        }
    }
}
