/*
 * Central game service: Prepare stores the save, metagame, quest and analytics services and then
 * initializes, subscribing to the metagame's match events and creating an IcoBitZipSaver and a
 * QuestCollectResolver. OnEnteredScene records the current scene, which ActiveScene and ActiveGrid
 * expose, and ReloadIngame loads the in-game scene. Completed matches reach analytics through
 * OnMatchCompleted, and started matches go straight to the analytics service.
 */
using Obbera.IcoBitZip.Analytics;
using Obbera.IcoBitZip.IngameScene;
using Obbera.IcoBitZip.Metagame;
using Obbera.IcoBitZip.Quests;
using Obbera.IcoBitZip.Save;
using Obbera.TelbeDex.HyperCasual.Services.CasualMatches;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Flags;
using Obbera.TelbeDex.Services.Flags.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using Obbera.Grids;

namespace Obbera.IcoBitZip
{
    public class IcoBitZipGameService : Service
    {
        [SerializeField] private int ingameSceneId;

        private IcoBitZipIngameScene currentScene;
        private bool initialized;


        private IcoBitZipSaveService saveService;
        private IcoBitZipMetagameService metagameService;
        private IcoBitZipQuestService questService;
        private AnalyticsService analyticsService;


        public IcoBitZipIngameScene ActiveScene => currentScene;
        /// <summary>
        /// Throws a NullReferenceException until OnEnteredScene has supplied a scene.
        /// </summary>
        public WorldGrid ActiveGrid => ActiveScene.WorldGrid;

        protected override void OnSpawned()
        {

        }

        public override void Verify()
        {
            
        }

        public void Prepare(
            IcoBitZipSaveService saveService, 
            IcoBitZipMetagameService metagameService,
            IcoBitZipQuestService questService,
            AnalyticsService analyticsService)
        {
            this.saveService = saveService;
            this.metagameService = metagameService;
            this.questService = questService;
            this.analyticsService = analyticsService;

            Init();
        }


        private void Init()
        {
            SetupEvents();

            var saver = new IcoBitZipSaver(metagameService, saveService);
            var resolver = new QuestCollectResolver(questService, metagameService);

            initialized = true;
        }

        

        private void SetupEvents()
        {
            // Both subscriptions use services stored by Prepare, so Init must run only after they
            // are assigned.
            metagameService.MatchCompleted += OnMatchCompleted;
            metagameService.MatchStarted += analyticsService.OnMatchStart;
        }
        

        public void ReloadIngame()
        {
            // ingameSceneId is a build index, and LoadScene replaces the currently loaded scenes.
            SceneManager.LoadScene(ingameSceneId);
        }

        public void OnEnteredScene(IcoBitZipIngameScene scene)
        {
            currentScene = scene;
        }

        private void OnMatchCompleted(IcoBitZipMatch match)
        {
            analyticsService.OnMatchOver(match);
        }
    }
}
