/*
 * StartScene wires a new Player, the body's GridMover and a RoomSpawner, then opens the menu and
 * score popups. Two fields carry state between handlers: match, which stays null until the mover's
 * first direction change, and startPos, the snapped cell after the initial Stop. From then on
 * Update feeds climbed rows to the match, GridPosChanged moves rooms forward, and Player.Died ends
 * the run.
 */
using System;
using Obbera.Grids;
using Obbera.IcoBitZip.GameManagement;
using Obbera.IcoBitZip.IngameScene.PlayerModule;
using Obbera.IcoBitZip.IngameScene.Rooms;
using Obbera.IcoBitZip.IngameScene.Ui;
using Obbera.IcoBitZip.Metagame;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene
{
    /// <summary>
    /// Starts the ingame scene and runs its loop: the first turn begins a match, the score follows
    /// the cells climbed, passing a room's top row spawns the next room, and death shows the
    /// result popup.
    /// </summary>
    public class IcoBitZipIngameScene : IcoBitZipSceneStarterBase
    {
        [SerializeField] private WorldGrid worldGrid;
        [SerializeField] private PlayerBody playerBody;
        [SerializeField] private Transform roomsParent;
        [SerializeField] private RoomSpawner.Configs roomConfigs;

        private Player player;
        private RoomSpawner roomSpawner;
        private IcoBitZipMatch match;
        private Vector2Int startPos;

        public WorldGrid WorldGrid => worldGrid;
        public PlayerBody PlayerBody => playerBody;
        public Player Player => player;
        public Room CurrentRoom => roomSpawner.CurrentRoom;
        public Room NextRoom => roomSpawner.NextRoom;
        public bool HasBegun { get; private set; }

        public event Action OnNewRoom;
        public event Action GameBegun;

        private GridMover Mover => playerBody.Mover;

        protected override void StartScene()
        {
            gameService.OnEnteredScene(this);

            player = new Player();
            playerBody.Init(player);
            player.Died += OnPlayerDied;

            // Stopping first and reading the snapped cell afterwards makes startPos the resting
            // cell that every climbed distance counts from.
            Mover.Init(worldGrid);
            Mover.Stop();
            startPos = Mover.SnappedGridPos;
            Mover.DirectionChanged += OnDirectionChanged;
            Mover.GridPosChanged += OnGridPosChanged;

            roomSpawner = new RoomSpawner(roomConfigs, worldGrid, roomsParent);
            roomSpawner.Init();

            popups.SpawnOrGetPopup<MainMenuUiPopup>();
            popups.SpawnOrGetPopup<ScoresHudPopup>();
        }

        private void Update()
        {
            if (match != null && !player.IsDead)
            {
                // Rows climbed from the start cell: start y 2 and current y 9 give 7. Nothing is
                // reported before the first turn or after death.
                match.RegisterPlayerDistance(Mover.GridPos.y - startPos.y);
            }
        }

        /// <summary>
        /// Only the first accepted turn begins the game.
        /// </summary>
        private void OnDirectionChanged(Vector2 previous, Vector2 current)
        {
            // Later turns and turns after death return here, so at most one match starts for this
            // scene object.
            if (HasBegun || player.IsDead)
            {
                return;
            }

            HasBegun = true;
            Mover.Restart();
            match = meta.StartNewMatch();
            player.StartMoving();
            GameBegun?.Invoke();
        }

        private void OnGridPosChanged(Vector2Int previous, Vector2Int current)
        {
            var room = CurrentRoom;
            // With a room at y 10 and height 6, topRow is 13, so stepping onto y 14 advances the
            // spawner and raises OnNewRoom.
            var topRow = room.Position.y + room.Size.y / 2;
            if (current.y > topRow)
            {
                roomSpawner.Advance();
                OnNewRoom?.Invoke();
            }
        }

        private void OnPlayerDied()
        {
            Mover.Stop();
            playerBody.OnDead();

            // A death before the first turn has no match, so only the mover stops and the body
            // reacts, and no result popup opens.
            if (match == null)
            {
                return;
            }

            match.OnPlayerDead();

            var resultPopup = popups.SpawnOrGetPopup<MatchResultPopup>();
            resultPopup.Prepare(match);
            resultPopup.AddCloseListener(gameService.ReloadIngame);
        }
    }
}
