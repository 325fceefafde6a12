using Obbera.Grids;
using Obbera.IcoBitZip.IngameScene.PlayerModule;
using Obbera.IcoBitZip.IngameScene.Rooms;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Flags.FlagListeners;
using System;
using System.Linq;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.CameraModule
{
    /// <summary>
    /// Controls the positioning and behavior of the game camera.
    /// It does so by selecting camera profiles based on the active flags.
    /// The pivot object is a separate GameObject within the camera itself, which takes the positioning information from a profile.
    /// The camera itself just takes the orthographic size from the profile.
    /// </summary>
    public class CameraController : MonoBehaviour
    {
        [Header("Dependencies")]
        public Camera camera;
        public Transform pivot;

        [Header("Cameras")]
        public CameraProfile.Configs defaultConfigs;
        public Setup[] setups;

        private SelectByFlags<CameraProfile> cameraSelector;
        private CameraState cameraState;

        private void Start()
        {
            // One shared state is passed to every profile, so switching profiles keeps the current
            // velocities and the SmoothDamp motion continues without a jump.
            cameraState = new(camera, pivot);

            // Used whenever no setup's flags select another profile.
            var defaultProfile = new CameraProfile(cameraState, defaultConfigs);
            var includeFlags = setups.Select(s => s.flags).ToArray();
            var invertedFlags = setups.Select(s => s.invertedFlags).ToArray();
            // Setups are turned into profiles in array order, so flags, inverted flags and configs
            // stay aligned by index for the selector.
            var profiles = setups.Select(s => new CameraProfile(cameraState, s.configs)).ToArray();
            cameraSelector = new(profiles, includeFlags, invertedFlags, defaultProfile);
        }

        [Serializable]
        public class Setup
        {
            public string[] flags;
            public string[] invertedFlags;
            public CameraProfile.Configs configs;
        }

        private void Update()
        {
            cameraSelector.ActiveValue.Update();
        }
    }

    /// <summary>
    /// Describes the posiitoning of the camera in relation to the room and player.
    /// The setups specify the distance relative to the player on both axes, the border kept from the room's edges and the camera size.
    /// </summary>
    public class CameraProfile
    {
        private CameraState cameraState;
        private Configs configs;
        private IcoBitZipIngameScene scene;
        private WorldGrid grid;
        private PlayerBody player;
        private Vector2 gridOffset;

        private Transform transform => cameraState.pivot.transform;
        private float border => configs.border;

        /// <summary>
        /// Reads the active scene, grid and player at construction, so profiles must be built after
        /// the game service has an active scene.
        /// </summary>
        public CameraProfile(CameraState cameraState, Configs configs)
        {
            this.cameraState = cameraState;
            this.configs = configs;
            Init();
        }

        private void Init()
        {
            var gameService = ServiceManager.Get<IcoBitZipGameService>();
            this.scene = gameService.ActiveScene;
            this.grid = scene.WorldGrid;
            this.player = scene.PlayerBody;
            InitializeOffset();
        }

        /// <summary>
        /// The starting offset keeps the pivot where it was placed relative to the player; for
        /// example pivot at grid (5, 8) and player at (2, 3) gives offset (3, 5). Fixated axes
        /// replace the measured value with the configured one.
        /// </summary>
        private void InitializeOffset()
        {
            this.gridOffset = grid.WorldToGrid(transform.position) - player.Mover.GridPos;
            if (configs.fixateXOffset) gridOffset.x = configs.gridOffset.x;
            if (configs.fixateYOffset) gridOffset.y = configs.gridOffset.y;
        }

        public void Activate()
        {
        }

        public void Update()
        {

            // Target is the player's grid position plus the stored offset, optionally clamped, and
            // converted to world space only at the end.
            Vector2 targetPos = player.Mover.GridPos;
            targetPos += gridOffset;
            if (configs.clampByRoom)
            {
                targetPos = ClampByRoom(targetPos);
            }

            Vector3 worldPos = grid.GridToWorld(targetPos);
            // Both position and zoom share lerpTime as the SmoothDamp smoothing time and write
            // their velocities back into the shared state.
            transform.position = Vector3.SmoothDamp(transform.position, worldPos, ref cameraState.velocity, configs.lerpTime);
            cameraState.camera.orthographicSize = Mathf.SmoothDamp(cameraState.camera.orthographicSize, configs.size, ref cameraState.zoomVelocity, configs.lerpTime);
        }

        /// <summary>
        /// Only the x axis is clamped. With a room at x 10 and width 20 and a border of 3, x is
        /// held between 3 and 17. If twice the border exceeds the room width, left is greater than
        /// right.
        /// </summary>
        private Vector2 ClampByRoom(Vector2 targetPos)
        {
            var room = scene.CurrentRoom;

            float left = room.Position.x - room.Size.x / 2;
            left += border;

            float right = room.Position.x + room.Size.x / 2;
            right -= border;

            targetPos.x = Mathf.Clamp(targetPos.x, left, right);
            return targetPos;
        }

        [Serializable]
        public class Configs
        {
            public bool fixateXOffset;
            public bool fixateYOffset;
            public Vector2 gridOffset;

            public float size = 10f;
            public float border = 3f;
            public float lerpTime = 0.1f;
            public bool clampByRoom = true;
        }
    }

    /// <summary>
    /// Describes the state of the camera along its path.
    /// </summary>
    public class CameraState
    {
        public Camera camera;
        public Transform pivot;
        public Vector3 velocity;
        public float zoomVelocity;

        public CameraState(Camera camera, Transform pivot)
        {
            this.camera = camera;
            this.pivot = pivot;
        }
    }
}
