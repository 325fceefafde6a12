using Obbera.IcoBitZip.Analytics;
using Obbera.IcoBitZip.Customization;
using Obbera.IcoBitZip.IngameScene.Rooms;
using Obbera.IcoBitZip.Metagame;
using Obbera.IcoBitZip.Quests;
using Obbera.IcoBitZip.Save;
using Obbera.IcoBitZip.Store;
using Obbera.TelbeDex.Initialization;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Audio;
using Obbera.TelbeDex.Services.Events;
using Obbera.TelbeDex.Services.Flags;
using Obbera.TelbeDex.Services.Layering;
using Obbera.TelbeDex.Services.Persistence;
using Obbera.TelbeDex.Services.Popups;

namespace Obbera.IcoBitZip.GameManagement
{
    public abstract class IcoBitZipSceneStarterBase : SceneStarter
    {
        protected IcoBitZipGameService gameService;

        protected FlagService flags;
        protected LayeringService layers;
        protected PopupService popups;
        protected EventService eventService;
        protected AudioService audioService;
        protected PersistenceService persistence;
        protected IcoBitZipSaveService save;
        protected IcoBitZipMetagameService meta;
        protected IcoBitZipQuestService quests;
        protected IcoBitZipStoreService store;
        private CustomizationService customization;
        private AnalyticsService analytics;

        protected override void InitializeServices()
        {
            InitializeDefaultServices();
        }

        /// <summary>
        /// Order matters: each service is created before any service whose Prepare receives it, so
        /// popups follow flags and layers, and everything built on save follows persistence.
        /// </summary>
        private void InitializeDefaultServices()
        {
            var s = ServiceManager.Instance;

            flags = s.SafeInitializeService<FlagService>();
            layers = s.SafeInitializeService<LayeringService>();
            popups = s.SafeInitializeService<PopupService>(s => s.Prepare(flags, layers));
            eventService = s.SafeInitializeService<EventService>();
            audioService = s.SafeInitializeService<AudioService>(s => s.Prepare(eventService));
            persistence = s.SafeInitializeService<PersistenceService>();

            // Save must exist before meta, quests, store, customization and the game service,
            // which all receive it in Prepare.
            save = s.SafeInitializeService<IcoBitZipSaveService>(s => s.Prepare(persistence));
            meta = s.SafeInitializeService<IcoBitZipMetagameService>(s => s.Prepare(save));
            quests = s.SafeInitializeService<IcoBitZipQuestService>(s => s.Prepare(save));
            store = s.SafeInitializeService<IcoBitZipStoreService>(s => s.Prepare(meta, save));
            customization = s.SafeInitializeService<CustomizationService>(s => s.Prepare(store, save));
            analytics = s.SafeInitializeService<AnalyticsService>();

            // The game service comes last among the prepared services because it needs save, meta,
            // quests and analytics already initialized.
            gameService = s.SafeInitializeService<IcoBitZipGameService>(s => s.Prepare(save, meta, quests, analytics));
            s.SafeInitializeService<RoomBuilderService>();
        }
    }
}
