/*
 * Signature for an action run on a single IcoBitZipQuest.
 */
namespace Obbera.IcoBitZip.Quests {
    public delegate void QuestFunction(IcoBitZipQuest quest);
}
