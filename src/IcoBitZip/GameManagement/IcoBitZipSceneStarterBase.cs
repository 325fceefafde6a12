/*
 * Builds the shared services a scene needs by registering each one through
 * ServiceManager.Instance.SafeInitializeService and, where needed, passing a callback that calls
 * Prepare with its dependencies. The call order matters because each Prepare callback reads fields
 * assigned on earlier lines. Storage feeds the game layer in this order: persistence, then save,
 * then metagame and quests, then store, then customization, and the game service comes last.
 * Subclasses reach most services through protected fields, while customization and analytics stay
 * private to this class.
 */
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

        private void InitializeDefaultServices()
        {
            var manager = ServiceManager.Instance;

            flags = manager.SafeInitializeService<FlagService>();
            layers = manager.SafeInitializeService<LayeringService>();
            // Popups are prepared with flags and layers, so both of those must be assigned before
            // this line.
            popups = manager.SafeInitializeService<PopupService>(s => s.Prepare(flags, layers));
            eventService = manager.SafeInitializeService<EventService>();
            audioService = manager.SafeInitializeService<AudioService>(s => s.Prepare(eventService));
            persistence = manager.SafeInitializeService<PersistenceService>();

            // Metagame, quests, store and customization all take save in their Prepare, so save
            // must come before all four.
            save = manager.SafeInitializeService<IcoBitZipSaveService>(s => s.Prepare(persistence));
            meta = manager.SafeInitializeService<IcoBitZipMetagameService>(s => s.Prepare(save));
            quests = manager.SafeInitializeService<IcoBitZipQuestService>(s => s.Prepare(save));
            // Store needs both meta and save, so it comes after both.
            store = manager.SafeInitializeService<IcoBitZipStoreService>(s => s.Prepare(meta, save));
            customization = manager.SafeInitializeService<CustomizationService>(s => s.Prepare(store, save));
            analytics = manager.SafeInitializeService<AnalyticsService>();

            // The game service takes save, meta, quests and analytics, so it is created only after
            // all four.
            gameService = manager.SafeInitializeService<IcoBitZipGameService>(s => s.Prepare(save, meta, quests, analytics));
            // The RoomBuilderService result is not kept in a field here.
            manager.SafeInitializeService<RoomBuilderService>();
        }
    }
}
