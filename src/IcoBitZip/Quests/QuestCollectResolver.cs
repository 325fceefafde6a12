using Obbera.IcoBitZip.Metagame;

namespace Obbera.IcoBitZip.Quests {
    /// <summary>
    /// Links quest collection to currency: collecting pays the prize into the metagame wallet.
    /// </summary>
    public class QuestCollectResolver {
        IcoBitZipQuestService questSerice;
        IcoBitZipMetagameService metagameService;
        public QuestCollectResolver(IcoBitZipQuestService questSerice, IcoBitZipMetagameService metagameService) {
            this.questSerice = questSerice;
            this.metagameService = metagameService;
            // DailyQuest must already exist, so the quest service must be prepared first.
            Init();
        }
        void Init() {
            questSerice.DailyQuest.Collected += OnQuestCollect;
        }
        void OnQuestCollect(IcoBitZipQuest quest) {
            metagameService.GainCurrency(quest.Prize);
        }
    }
}
