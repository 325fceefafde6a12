/*
 * Covers the metagame through the engine test harness: the high score, currency and save sections,
 * the daily quest's progress and prize, and the skin store. Each test either starts a scene and
 * drives it with scripted keys, clicks and frame runs, or builds save services directly. Results
 * are checked through shown Text objects, playing audio clips, raised flags, and a newly built
 * save service. Tests that need state to outlive a restart call EngineHost.Reset and then
 * StartScene again.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Example;
using Obbera.IcoBitZip;
using Obbera.IcoBitZip.Customization;
using Obbera.IcoBitZip.IngameScene;
using Obbera.IcoBitZip.IngameScene.PlayerModule;
using Obbera.IcoBitZip.IngameScene.Ui;
using Obbera.IcoBitZip.Quests;
using Obbera.IcoBitZip.Save;
using Obbera.IcoBitZip.Store;
using Obbera.IcoBitZip.Ui;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Flags;
using Obbera.TelbeDex.Services.Persistence;
using Obbera.TelbeDex.Services.Stores;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Scores, currency and save (J8, issue 5), the daily quest (J9), the store and skins (J10).</summary>
    public class MetagameTests : EngineTest
    {
        private static T Get<T>() where T : Service => ServiceManager.Get<T>();
        /// <summary>
        /// Read from the quest service on every access, so after EngineHost.Reset it returns the
        /// new scene's quest rather than a stale one.
        /// </summary>
        private static IcoBitZipQuest Quest => Get<IcoBitZipQuestService>().DailyQuest;

        /// <summary>The quest and save read the local date: wait out the last half minute of a day so it cannot change mid-test.</summary>
        public MetagameTests()
        {
            // Time left until local midnight; at 23:59:45 this is 15 s, so the constructor sleeps
            // 16 s and the whole test runs on the next day.
            var left = DateTime.Today.AddDays(1) - DateTime.Now;
            if (left < TimeSpan.FromSeconds(30)) Thread.Sleep(left + TimeSpan.FromSeconds(1));
        }

        /// <summary>Turns right, credits the orbs the pieces would give, then (climb) turns up into the
        /// door of room 0, short of pieces (6 cells up), or runs on into the side wall (0 cells); returns at death.</summary>
        private static void PlayMatch(int orbs, int superOrbs, bool climb)
        {
            // Moves off to the right, then after 30 frames adds the orb counts straight to the
            // current match instead of collecting them on the grid.
            Input.PressKey(KeyCode.RightArrow);
            Program.Frames(30);
            Meta.CurrentMatch.RegisterCollectedOrbs(orbs);
            Meta.CurrentMatch.RegisterCollectedSuperOrbs(superOrbs);
            // Without the climb the robot keeps heading right until it hits the side wall and
            // scores 0 cells.
            if (climb) Input.PressKey(KeyCode.UpArrow);
            // Returns only once the player is dead, so the match has ended and the result panel
            // and saved values can be read.
            Until(() => Scene.Player.IsDead, 10);
        }

        /// <summary>
        /// First throws if no Text object has this name, so a missing UI element fails the test
        /// here.
        /// </summary>
        private static string Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name).text;
        /// <summary>
        /// True when any playing AudioSource has a clip with this name.
        /// </summary>
        private static bool Playing(string id) => Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip.name == id);

        /// <summary>Two services over the save folder, built afresh and prepared as the scene starter does.</summary>
        private static IcoBitZipSaveService FreshSave()
        {
            var persistence = new GameObject("Persistence").AddComponent<PlayerPrefsPersistenceService>();
            var save = new GameObject("Save").AddComponent<IcoBitZipSaveService>();
            // The save service reads and writes through the persistence component passed here, so
            // each new pair reads back what was stored before.
            save.Prepare(persistence);
            return save;
        }

        /// <summary>
        /// Built anew on every call, so the values come from storage and not from a live service's
        /// memory.
        /// </summary>
        private static IcoBitZipSaveReadonly Saved() => FreshSave().GetReadonlySaveData();
        /// <summary>
        /// The store section is only reachable through the ISaver&lt;IcoBitZipStoreState&gt;
        /// interface, so the service is cast before GetData.
        /// </summary>
        private static StorePersistentState SavedStore(IcoBitZipSaveService s) => ((ISaver<IcoBitZipStoreState>)s).GetData();

        // ------------------------------------------------------------------ issue 5 / J8: the save service
        [Fact]
        public void SavedSectionsComeBackInFreshServices_AndDebugButtonsResetThemAndSaveAHighScore()
        {
            var save = FreshSave();
            var day = new DateTime(2024, 3, 9);
            // Writes every section in turn: high score, coins, quest, store unlocks and the active
            // skin.
            save.OnNewHighScore(42);
            save.OnCoinsUpdated(17);
            save.OnQuestDataUpdated(new IcoBitZipQuestService.Data { dailyQuest = new IcoBitZipQuest.Data(day, 12, true) });
            var store = new IcoBitZipStoreState();
            store.OnNewUnlocked("skin-gold");
            ((ISaver<IcoBitZipStoreState>)save).SaveData(store);
            save.OnCustomizationDataUpdated(new CustomizationService.SaveData { activeSkinId = "skin-gold" });

            // A second pair of services reads each section back, which proves the data went
            // through persistence.
            var again = FreshSave();
            var data = again.GetReadonlySaveData();
            Assert.Equal((42, 17), (data.HighScore, data.Currency));
            var quest = data.QuestData.dailyQuest;
            // questDate is nullable, so .Value also checks that a date was stored.
            Assert.Equal((day, 12, true), (quest.questDate.Value, quest.questOrbs, quest.wasCollected));
            Assert.Equal(new[] { "skin-gold" }, SavedStore(again).AllUnlockedItems);
            Assert.Equal("skin-gold", data.CustomizationData.activeSkinId);

            // After the reset the quest is dated today with 0 orbs and not collected, the skin id
            // is an empty string, and no store items are unlocked.
            Button(again, "DebugResetData");
            var reset = FreshSave();
            data = reset.GetReadonlySaveData();
            Assert.Equal((0, 0, ""), (data.HighScore, data.Currency, data.CustomizationData.activeSkinId));
            quest = data.QuestData.dailyQuest;
            Assert.Equal((DateTime.Today, 0, false), (quest.questDate.Value, quest.questOrbs, quest.wasCollected));
            Assert.Empty(SavedStore(reset).AllUnlockedItems);

            // DebugSaveNewHighScore saves the value in debugHighScoreToSave, so that field is set
            // before the button is called.
            reset.debugHighScoreToSave = 77;
            Button(reset, "DebugSaveNewHighScore");
            Assert.Equal(77, Saved().HighScore);
        }

        /// <summary>Calls an inspector [Button] method by reflection, as the editor does.</summary>
        private static void Button(object target, string method) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, null);

        // ------------------------------------------------------------------ J8: scores and currency in play
        [Fact]
        public void MatchEndRaisesBeatenHighScoreAndCurrencyShownOnNextStart()
        {
            // Climbing 6 cells scores 6, and the 3 super orbs become 3 currency.
            StartScene();
            PlayMatch(0, 3, climb: true);
            Assert.Equal(("6", "3"), (Text("HighScore"), Text("Currency")));
            Assert.Equal("New record!", Text("NewRecord"));
            Assert.Equal((6, 3), (Saved().HighScore, Saved().Currency));

            Program.Click("RetryButton");
            Program.Frames(2);
            PlayMatch(0, 2, climb: true); // ties the record: no new high score
            // Currency adds up across matches (3 + 2 = 5), but a score of 6 that only ties the
            // record leaves the high score at 6.
            Assert.Equal((6, 5), (Meta.HighScore, Meta.Currency));
            Assert.DoesNotContain(Object.FindObjectsOfType<Text>(), t => t.name == "NewRecord");

            EngineHost.Reset();
            // After a restart, the start screen shows the saved high score and currency.
            StartScene();
            Assert.Equal(("6", "5"), (Text("HighScore"), Text("Currency")));
        }

        // ------------------------------------------------------------------ J9: daily quest
        [Fact]
        public void MatchOrbsAddUpAndResultPanelCollectsPrizeOnce()
        {
            StartScene();
            int completed = 0, collected = 0;
            Quest.Completed += _ => completed++;
            Quest.Collected += _ => collected++;
            // 20 orbs against a target of 30 leaves the quest incomplete.
            PlayMatch(20, 0, climb: false);
            Program.Frames(1);
            Assert.Equal("20/30", Text("Progress"));
            Assert.Equal(20, Saved().QuestData.dailyQuest.questOrbs);
            Program.Click("RetryButton");
            Program.Frames(2);

            // 20 + 15 = 35 reaches the target of 30, so Completed fires exactly once.
            PlayMatch(15, 0, climb: false);
            Assert.Equal(1, completed);
            var flags = Get<FlagService>();
            // The prize is paid with a delay: after 1 s the collecting flag is up but currency is
            // still 0, at 2.5 s the 25 is paid, and by 4 s the flag is down.
            Run(1);
            Assert.True(flags.IsRaised("quest-collecting"));
            Assert.Equal("30/30", Text("Progress"));
            Assert.Equal(0, Meta.Currency);
            Run(1.5f);
            Assert.Equal((1, 25), (collected, Meta.Currency));
            Assert.True(flags.IsRaised("quest-collecting"));
            Run(1.5f);
            Assert.False(flags.IsRaised("quest-collecting"));
            Assert.Equal((1, 25), (collected, Meta.Currency));
            Assert.True(Saved().QuestData.dailyQuest.wasCollected);

            Program.Click("RetryButton");
            Program.Frames(2);
            // Once the prize is collected, further orbs are no longer added: the saved count stays
            // 35, and nothing is completed or paid again.
            PlayMatch(10, 0, climb: false);
            Run(4);
            Assert.Equal((1, 1, 25, 35), (completed, collected, Meta.Currency, Saved().QuestData.dailyQuest.questOrbs));
        }

        [Fact]
        public void QuestPopupOkPaysPrizeOnceAndCountsDownToReset()
        {
            StartScene();
            // Crediting 30 orbs at once completes the quest before the popup is opened.
            Quest.OnOrbsCollected(30);
            var midnight = DateTime.Today.AddDays(1);
            var before = DateTime.Now;
            Program.Click("QuestButton");
            // The cooldown text is cut after its fixed prefix and split on colons into hours,
            // minutes and seconds.
            var shown = Text("Cooldown").Substring("RENOVA EM ".Length).Split(':').Select(int.Parse).ToArray();
            var after = DateTime.Now;
            // The bounds come from the time just before and just after the click; the lower bound
            // allows 1 s for whole-second truncation.
            Assert.InRange(new TimeSpan(shown[0], shown[1], shown[2]).TotalSeconds, (midnight - after).TotalSeconds - 1, (midnight - before).TotalSeconds);

            int collectedShown = 0;
            var panel = Object.FindObjectsOfType<QuestPopup>()[0].GetComponentInChildren<DailyQuestDisplayPanel>();
            ((UnityEvent)Field(panel, "QuestCollectedInstant")).AddListener(() => collectedShown++);
            Program.Click("OkButton");
            // The first OK pays 25 at once, fires the event once and plays the victory clip, while
            // the popup stays open.
            Assert.Equal((25, 1), (Meta.Currency, collectedShown));
            Assert.True(Playing("ingame-victory"));
            Assert.NotEmpty(Object.FindObjectsOfType<QuestPopup>());

            // The second OK closes the popup; after 240 frames it is gone and the currency is
            // still 25.
            Program.Click("OkButton");
            Program.Frames(240);
            Assert.Equal(25, Meta.Currency);
            Assert.Empty(Object.FindObjectsOfType<QuestPopup>());
        }

        [Fact]
        public void NewDayResetsQuestAndSavesIt()
        {
            var save = FreshSave();
            // A quest dated yesterday, already collected with 35 orbs, is stored before the scene
            // starts.
            save.OnQuestDataUpdated(new IcoBitZipQuestService.Data { dailyQuest = new IcoBitZipQuest.Data(DateTime.Today.AddDays(-1), 35, true) });
            EngineHost.Reset();
            StartScene();
            // On start the stale quest is replaced by a fresh one for today, and the fresh one is
            // saved.
            Assert.Equal((0, false), (Quest.CollectedOrbs, Quest.WasCollected));
            var quest = Saved().QuestData.dailyQuest;
            Assert.Equal((DateTime.Today, 0, false), (quest.questDate.Value, quest.questOrbs, quest.wasCollected));
            Program.Click("QuestButton");
            Assert.Equal("0/30", Text("Progress"));
        }

        // ------------------------------------------------------------------ J10: store and skins
        private static Transform Child(Component c, string name) => c.GetComponentsInChildren<Transform>().First(t => t.name == name);
        /// <summary>
        /// Reads the first PlayerBodySkinChanger's MeshRenderer material, which shows the equipped
        /// skin's color.
        /// </summary>
        private static Color RobotColor => Object.FindObjectsOfType<PlayerBodySkinChanger>()[0].GetComponent<MeshRenderer>().material.color;

        [Fact]
        public void StoreBuysSkinSpendsCurrencyEquipsAndSaves()
        {
            StartScene();
            Meta.GainCurrency(12);
            Program.Click("StoreButton");
            Assert.Equal(3, Object.FindObjectsOfType<SkinButton>().Length);
            Assert.Equal(Color.white, RobotColor);
            // The number picks which of the three same-named skin buttons to click; 12 − 10 leaves
            // 2.
            Program.Click("SkinButton(Clone)", 2); // gold, 10
            Assert.Equal(2, Meta.Currency);
            Assert.True(Playing("store-skin-bought"));
            Assert.Equal("skin-gold", Get<CustomizationService>().ActiveSkin.Id);
            Assert.Equal(Color.yellow, RobotColor);
            var saved = Saved();
            Assert.Equal((2, "skin-gold"), (saved.Currency, saved.CustomizationData.activeSkinId));
            // The purchase is written to the store section, and the equipped skin to the
            // customization section.
            Assert.Contains("skin-gold", SavedStore(FreshSave()).AllUnlockedItems);

            EngineHost.Reset();
            StartScene();
            // After a restart the skin is still unlocked and equipped.
            Assert.True(Get<IcoBitZipStoreService>().GetSkinById("skin-gold").IsUnlocked);
            Assert.Equal(Color.yellow, RobotColor);
        }

        [Fact]
        public void StoreRefusesTooDearSkinEquipsOwnedOneAndSlidesOutOnClose()
        {
            StartScene();
            Meta.GainCurrency(12);
            Program.Click("StoreButton");
            var flags = Get<FlagService>();
            Assert.True(flags.IsRaised("ui-store-open"));
            Program.Click("SkinButton(Clone)", 2);
            // Neon costs 25 but only 2 remains, so the purchase is refused with the invalid-action
            // sound and currency, unlocks and the equipped skin stay unchanged.
            Program.Click("SkinButton(Clone)", 3); // neon, 25
            Assert.True(Playing("ui-button-invalid-action"));
            Assert.Equal((2, false, "skin-gold"), (Meta.Currency, Get<IcoBitZipStoreService>().GetSkinById("skin-neon").IsUnlocked,
                Get<CustomizationService>().ActiveSkin.Id));

            // An owned skin is equipped without spending, and the choice is saved.
            Program.Click("SkinButton(Clone)", 1); // classic, owned
            Assert.Equal((2, "skin-classic"), (Meta.Currency, Saved().CustomizationData.activeSkinId));
            Assert.Equal(Color.white, RobotColor);

            var popup = Object.FindObjectsOfType<StoreMenuPopup>()[0];
            var window = Child(popup, "Window");
            // OnHidden records the window's position at the moment the popup reports it has
            // hidden.
            Vector3 closed = Child(popup, "ClosedPos").position, atHide = default;
            popup.OnHidden += _ => atHide = window.position;
            Program.Click("CloseButton");
            // Closing lowers the open flag at once, but the popup object stays while the window
            // slides; 0.4 s later it is gone, and the window ended at ClosedPos.
            Assert.False(flags.IsRaised("ui-store-open"));
            Assert.NotEmpty(Object.FindObjectsOfType<StoreMenuPopup>());
            Run(0.4f);
            Assert.Empty(Object.FindObjectsOfType<StoreMenuPopup>());
            Assert.Equal(closed, atHide);
        }
    }
}
