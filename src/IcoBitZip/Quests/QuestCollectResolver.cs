/*
 * Pays a quest's prize into the metagame currency whenever the daily quest reports its reward as
 * collected. It subscribes in the constructor, so the quest service must already be prepared.
 */
using Obbera.IcoBitZip.Metagame;

namespace Obbera.IcoBitZip.Quests {
    public class QuestCollectResolver {
        IcoBitZipQuestService questService;
        IcoBitZipMetagameService metagameService;
        public QuestCollectResolver(IcoBitZipQuestService questService, IcoBitZipMetagameService metagameService) {
            this.questService = questService;
            this.metagameService = metagameService;
            Init();
        }
        void Init() {
            questService.DailyQuest.Collected += OnQuestCollect;
        }
        void OnQuestCollect(IcoBitZipQuest quest) {
            metagameService.GainCurrency(quest.Prize);
        }
    }
}
