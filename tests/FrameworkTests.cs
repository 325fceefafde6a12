/*
 * Builds the flag, layering, popup, event and audio services in memory, then checks each service's
 * components against timed frames. Boot fills the shared service fields, so each test calls it
 * before anything else; the scene-load test is the exception and calls it only from its scene
 * loader. Tests then advance time with Run and read the results back: playing AudioSources, flag
 * states, callback logs and transforms. Assets and their fields are filled from name/value pairs
 * through Set and SO, so a misspelt field name in those lists changes the wiring rather than the
 * test code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Audio;
using Obbera.TelbeDex.Services.Audio.Bgm;
using Obbera.TelbeDex.Services.Audio.Bgm.Internal;
using Obbera.TelbeDex.Services.Audio.Debugging;
using Obbera.TelbeDex.Services.Audio.Sfx;
using Obbera.TelbeDex.Services.Audio.Sfx.Utils;
using Obbera.TelbeDex.Services.Audio.Utils;
using Obbera.TelbeDex.Services.Events;
using Obbera.TelbeDex.Services.Flags;
using Obbera.TelbeDex.Services.Flags.FlagListeners;
using Obbera.TelbeDex.Services.Flags.FlagRaisers;
using Obbera.TelbeDex.Services.Flags.Internal;
using Obbera.TelbeDex.Services.Layering;
using Obbera.TelbeDex.Services.Popups;
using Obbera.TelbeDex.Utils.SortGroups;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.IngameSceneBuilder;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Framework services from a ServiceManager and its preset, started in the scene starter's order, and their behaviours.</summary>
    public class FrameworkTests : EngineTest
    {
        /// <summary>
        /// The one-element id list {"f"}, passed wherever a listener, selector or wait helper takes
        /// a list of flag ids.
        /// </summary>
        static readonly string[] F = { "f" };
        /// <summary>
        /// Set by Boot and read by every test that calls it; before Boot they are null.
        /// </summary>
        ServiceManager manager;
        FlagService flags;
        LayeringService layers;
        PopupService popups;
        EventService events;
        AudioService audio;

        /// <summary>
        /// One channel at 1000 samples per second with s × 1000 samples, so the clip lasts s
        /// seconds: the default gives 0.5 s and Clip("tick", 5) gives 5 s. The audio tests' timings
        /// depend on these lengths.
        /// </summary>
        static AudioClip Clip(string name, float s = 0.5f) => AudioClip.Create(name, (int)(1000 * s), 1, 1000, false);
        /// <summary>
        /// Wraps an asset of type T, built by SO from the id and the name/value pairs in f, as a
        /// sound-effect database entry under that id.
        /// </summary>
        static SfxDB.Entry Sfx<T>(string id, params object[] f) where T : SoundEffectAsset => new SfxDB.Entry(id) { result = SO<T>(id, f) };
        /// <summary>
        /// Adds T to a new GameObject and applies the name/value pairs; anything the component does
        /// on Start waits for the next Run.
        /// </summary>
        static T New<T>(string name, params object[] f) where T : Component => Set(new GameObject(name).AddComponent<T>(), f);
        static Button Btn(GameObject parent, string name) => Child(parent, name).AddComponent<Button>();
        /// <summary>
        /// Sends the click straight to the Button's handler, skipping the event system, then runs
        /// 0.05 s so the click's effects (spawned popups, played sounds) are in place before the
        /// caller checks them.
        /// </summary>
        static void Click(Component c) { c.GetComponent<Button>().OnPointerClick(new PointerEventData(null)); Run(0.05f); }

        void Boot()
        {
            // "beep" allows two at once and lasts 0.5 s. "tick" lasts 5 s, so its repeats overlap.
            // "rand" has two 0.01 s clips and no minimum interval. "hum" loops until the "stop"
            // event fires.
            var sfx = new List<SfxDB.Entry> {
                Sfx<SimpleSoundEffectAsset>("beep", "clip", Clip("beep"), "maxPlayableAtOnce", 2), Sfx<SimpleSoundEffectAsset>("tick", "clip", Clip("tick", 5)),
                Sfx<SimpleSoundEffectAsset>("button-click", "clip", Clip("button-click")), Sfx<SimpleSoundEffectAsset>("ui-button-negative-click", "clip", Clip("negative")),
                Sfx<RandomSoundEffectAsset>("rand", "clipChoices", new[] { Clip("r1", 0.01f), Clip("r2", 0.01f) }, "minInterval", 0f),
                Sfx<LoopedSoundEffectAsset>("hum", "clip", Clip("hum"), "StopEvent", "stop") };
            // One successive asset per LoopMode value, each under the mode's name as its id (the
            // test uses "Cap", "Loop" and "Yoyo"). Each steps through s0, s1 and s2, with 0.05 s
            // clips, and all of them restart on "reset".
            foreach (var mode in Enum.GetValues<SucessiveSoundEffectAsset.LoopMode>())
                sfx.Add(Sfx<SucessiveSoundEffectAsset>(mode.ToString(), "clipList", new[] { "s0", "s1", "s2" }.Select(n => Clip(n, 0.05f)),
                    "resetEvent", "reset", "loopMode", mode, "minInterval", 0f));
            // Music "a" and "b" each get a 60 s clip, so a track never ends by itself during a
            // test.
            var bgm = new[] { "a", "b" }.Select(id => new BgmDB.Entry(id) { result = SO<SimpleBgmAsset>(id, "Clip", Clip(id, 60)) });
            var a = Asset("AudioService");
            var player = Asset("SoundEffectPlayer");
            var track = Asset("BGMTrackPlayer");
            // A pool starting size of one lets the pooling test see the same SoundEffectPlayer
            // reused. The mixer spawns one BGMTrackPlayer per track, and the music tests find
            // those sources among the audio service's children.
            var audioPrefab = Set(a.AddComponent<AudioService>(), "sfxDB", SO<SfxDB>("Sfx", "entries", sfx), "bgmDB", SO<BgmDB>("Bgm", "entries", bgm),
                "bgmMixer", Set(Child(a, "Mixer").AddComponent<BackgroundMusicMixer>(), "trackPlayerPrefab",
                    Set(track.AddComponent<BGMTrackPlayer>(), "source", track.AddComponent<AudioSource>())),
                "sfxOrigin", Child(a, "SFX").transform, "sfxPoolStartingSize", 1,
                "soundEffectPlayerPrefab", Set(player.AddComponent<SoundEffectPlayer>(), "source", player.AddComponent<AudioSource>()));

            var layer = Asset("UILayer");
            layer.AddComponent<SortedInsertElement>();
            var canvas = Asset("LayeredCanvas");
            canvas.AddComponent<SortedInsertGroup>();
            // Each layer the canvas builds is a copy of this UILayer. The layering test declares
            // the layers Top, Low, Mid and expects them laid out as Low, Mid, Top, which matches
            // their priorities 0, 10, 20.
            var layered = Set(canvas.AddComponent<LayeredCanvas>(), "canvas", canvas.AddComponent<Canvas>(), "layerPrefab", layer.AddComponent<UILayer>());
            LayeredCanvasSetup.Layer L(string id, int p) => new LayeredCanvasSetup.Layer { id = id, priority = p };
            // "Main" is the default canvas, with "Mid" as its default layer. The popup and
            // layering tests rely on "" and null resolving to Main and Mid. "Side" is not an
            // overlay and has order 3, which the layering test reads back as ScreenSpaceCamera
            // with sortingOrder 3.
            var layering = SO<LayeringConfigsAsset>("Layering", "DefaultCanvasID", "Main", "entries", new[] {
                new LayeringConfigsAsset.Entry("Main") { result = new LayeredCanvasSetup { defaultLayer = "Mid", layers = new[] { L("Top", 20), L("Low", 0), L("Mid", 10) } } },
                new LayeringConfigsAsset.Entry("Side") { result = new LayeredCanvasSetup { isOverlay = false, orderInLayer = 3, layers = new[] { L("Only", 0) } } } });

            var pop = Asset("ConfirmationPopup");
            // fadesBG and blocksInput make a shown popup hold the fader and blocker popup flags,
            // and it is placed in layer "Top". The confirmation test finds the buttons by their
            // object names: Ok, Cancel and Close.
            var confirm = Set(pop.AddComponent<ConfirmationPopup>(), "fadesBG", true, "blocksInput", true, "layerID", "Top",
                "headerText", Child(pop, "Header").AddComponent<Text>(), "explanationText", Child(pop, "Text").AddComponent<Text>(),
                "okButton", Btn(pop, "Ok"), "cancelButton", Btn(pop, "Cancel"), "closeButton", Btn(pop, "Close"));

            // "go", "stop" and "reset" are the only event ids any test fires or listens to.
            manager = Services(Svc<FlagService>(), Svc<LayeringService>("configs", layering, "canvasPrefab", layered),
                Svc<PopupService>("database", SO<PopupDB>("Popups", "popupList", new Popup[] { confirm })),
                Svc<EventService>("configs", SO<EventConfigs>("Events", "events",
                    new[] { "go", "stop", "reset" }.Select(id => new EventConfigs.EventDefinition { id = id }))),
                audioPrefab);
            // The popup service is prepared with the flag and layering services, and the audio
            // service with the event service. Each dependency is started before the service that
            // takes it.
            flags = manager.SafeInitializeService<FlagService>();
            layers = manager.SafeInitializeService<LayeringService>();
            popups = manager.SafeInitializeService<PopupService>(s => s.Prepare(flags, layers));
            events = manager.SafeInitializeService<EventService>();
            audio = manager.SafeInitializeService<AudioService>(s => s.Prepare(events));
        }

        /// <summary>
        /// Playing AudioSources anywhere under the audio service, which covers pooled effect
        /// players and music track players. When clip is given, only sources playing a clip of that
        /// name are listed.
        /// </summary>
        IEnumerable<AudioSource> Playing(string clip = null) =>
            audio.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying && (clip == null || s.clip.name == clip));

        // ---- J11 audio
        [Fact]
        public void SoundEffect_PlaysOnAPooledPlayer_ThatGoesBackToThePoolWhenItsClipEnds()
        {
            Boot();
            Assert.True(audio.SoundEffectTriggered("beep"));
            var source = Playing().Single();
            Assert.Equal("beep", source.clip.name);
            // 0.6 s outlasts the 0.5 s beep, so its player stops and is deactivated back into the
            // pool. The next trigger gets that same source, since the pool holds only one player.
            Run(0.6f);
            Assert.Empty(Playing());
            Assert.False(source.gameObject.activeSelf);
            Assert.True(audio.SoundEffectTriggered("beep"));
            Assert.Same(source, Playing().Single());
        }

        /// <summary>
        /// Trace: play at 0 s; refused at once; accepted at 0.15 s; refused at 0.30 s because two
        /// beeps are playing and two is the limit; accepted at 0.55 s because the first beep ended
        /// at 0.5 s.
        /// </summary>
        [Fact]
        public void SoundEffect_IsRefusedInsideItsMinInterval_AndBeyondItsAtOnceLimit()
        {
            Boot();
            Assert.True(audio.SoundEffectTriggered("beep"));
            Assert.False(audio.SoundEffectTriggered("beep"));
            Run(0.15f);
            Assert.True(audio.SoundEffectTriggered("beep"));
            Run(0.15f);
            Assert.False(audio.SoundEffectTriggered("beep"));
            Assert.Equal(2, Playing("beep").Count());
            Run(0.25f);
            Assert.True(audio.SoundEffectTriggered("beep"));
        }

        [Fact]
        public void RandomSoundEffect_PlaysEachOfItsClips()
        {
            Boot();
            var heard = new HashSet<string>();
            // Steps are 0.05 s apart and each clip lasts 0.01 s, so only the newest clip is
            // playing when Single reads it. Thirty draws between two clips make it unlikely that
            // either one is never heard.
            for (int i = 0; i < 30; i++)
            {
                Assert.True(audio.SoundEffectTriggered("rand"));
                heard.Add(Playing().Single().clip.name);
                Run(0.05f);
            }
            Assert.Equal(new[] { "r1", "r2" }, heard.OrderBy(n => n));
        }

        [Fact]
        public void LoopedSoundEffect_PlaysUntilItsStopEventFires()
        {
            Boot();
            Assert.True(audio.SoundEffectTriggered("hum"));
            // Two seconds is four lengths of the 0.5 s clip, so "hum" still playing shows it
            // loops. Only the "stop" event ends it and returns its player to the pool.
            Run(2);
            var hum = Playing("hum").Single();
            events.OnEvent("stop");
            Run(0.05f);
            Assert.Empty(Playing());
            Assert.False(hum.gameObject.activeSelf);
        }

        [Fact]
        public void SuccessiveSoundEffect_StepsThroughItsClipsByLoopMode_AndRestartsOnItsResetEvent()
        {
            Boot();
            // Next triggers the id, records the clip now playing, then waits 0.1 s. That is longer
            // than the 0.05 s clips, so each read sees only the new clip. Seq joins n such names.
            string Next(string id) { Assert.True(audio.SoundEffectTriggered(id)); var n = Playing().Single().clip.name; Run(0.1f); return n; }
            string Seq(string id, int n) => string.Join(" ", Enumerable.Range(0, n).Select(_ => Next(id)));
            // Cap holds on the last clip, Loop wraps to s0, and Yoyo repeats the end clip once and
            // then walks back.
            Assert.Equal("s0 s1 s2 s2 s2 s2 s2", Seq("Cap", 7));
            Assert.Equal("s0 s1 s2 s0 s1 s2 s0", Seq("Loop", 7));
            Assert.Equal("s0 s1 s2 s2 s1", Seq("Yoyo", 5));
            // One "reset" restarts every successive asset: Yoyo begins again at s0, and Cap, which
            // was held at s2, does too.
            events.OnEvent("reset");
            Assert.Equal("s0 s1", Seq("Yoyo", 2));
            Assert.Equal("s0", Seq("Cap", 1));
        }

        /// <summary>
        /// Trace: "a" plays at full volume. After 0.25 s of the crossfade to "b", a's volume is
        /// between 0.3 and 0.7. By 0.6 s a's player is deactivated. Asking for "b" again keeps the
        /// same source at volume 1.
        /// </summary>
        [Fact]
        public void BgmSetter_FadesMusicFromTrackToTrack_AndARepeatedRequestChangesNothing()
        {
            Boot();
            var setter = New<BgmSetter>("Music", "musicID", "a");
            Run(0.1f);
            var a = Playing("a").Single();
            Assert.Equal(1f, a.volume);
            setter.RequestMusic("b");
            Run(0.25f);
            var b = Playing("b").Single();
            Assert.InRange(a.volume, 0.3f, 0.7f);
            Run(0.35f);
            Assert.False(a.gameObject.activeSelf);
            setter.RequestMusic("b");
            Run(1);
            Assert.Same(b, Playing().Single());
            Assert.Equal(1f, b.volume);

            // Asked for again while it fades out, b's own player fades back in and stays.
            setter.RequestMusic("a");
            Run(0.25f);
            Assert.InRange(b.volume, 0.3f, 0.7f);
            // Asking for "b" while it fades out reuses its own player rather than spawning
            // another, as the Same check shows.
            setter.RequestMusic("b");
            Run(1);
            Assert.Same(b, Playing().Single());
            Assert.Equal(1f, b.volume);
        }

        [Fact]
        public void AudioBehaviours_PlayOnTheirKey_AfterTheirDelayAndRepeats_AndOnClicks()
        {
            Boot();
            var go = new GameObject("Sfx");
            // SfxTester plays "beep" when B is pressed. SoundEffectTrigger plays "tick" from Start
            // after 0.5 s, then repeats every 0.2 s, with maxRepeats 3.
            Set(go.AddComponent<SfxTester>(), "key", KeyCode.B, "sfxID", "beep");
            Set(go.AddComponent<SoundEffectTrigger>(), "sfxID", "tick", "fireOnStart", true, "delay", 0.5f, "repeat", true,
                "maxRepeats", 3, "repeatEvery", 0.2f);
            var button = Btn(go, "Button");
            // The click is expected to play both the "button-click" and the "negative" clip
            // between these two components.
            button.gameObject.AddComponent<ButtonClickSfx>();
            button.gameObject.AddComponent<OKButtonClickSfx>();
            Run(0.1f);
            // At 0.1 s the tick's 0.5 s delay has not passed, and no key or click has happened
            // yet.
            Assert.Empty(Playing());
            Input.PressKey(KeyCode.B);
            Run(0.1f);
            Click(button);
            Assert.Single(Playing("beep"));
            Assert.Single(Playing("button-click"));
            Assert.Single(Playing("negative"));
            Assert.Empty(Playing("tick"));
            // 0.1 + 0.1 + 0.05 + 0.4 = 0.65 s, past the delay, so one tick is playing. One second
            // later, three ticks are playing together because each 5 s clip is still sounding.
            Run(0.4f);
            Assert.Single(Playing("tick"));
            Run(1);
            Assert.Equal(3, Playing("tick").Count());
        }

        // ---- J12 events
        [Fact]
        public void EventService_RunsTheListenersOfTheFiredId()
        {
            Boot();
            int go = 0, stop = 0;
            // The first listener is registered on "go" without being passed the service; the
            // second is given it and listens to both "stop" and "reset". Firing "reset" therefore
            // counts for the second one.
            EventListener.CreateAndRegister(() => go++, "go");
            EventListener.CreateAndRegister(() => stop++, events, "stop", "reset");
            events.OnEvent("go");
            events.OnEvent("reset");
            Assert.Equal((1, 1), (go, stop));
        }

        [Fact]
        public void Event_ListenersAddedOrRemovedDuringAFire_ChangeOnlyLaterFires()
        {
            Boot();
            var log = new List<string>();
            var late = new EventListener(() => log.Add("late"), events);
            EventListener first = null;
            // On the first fire, "first" removes itself and registers "late". The log shows
            // neither change affects the fire in progress: the first fire runs first and second,
            // and the second fire runs second and late.
            first = EventListener.CreateAndRegister(() => { log.Add("first"); first.Cleanup(); late.RegisterEvents("go"); }, "go");
            EventListener.CreateAndRegister(() => log.Add("second"), "go");
            events.OnEvent("go");
            events.OnEvent("go");
            Assert.Equal(new[] { "first", "second", "second", "late" }, log);
        }

        [Fact]
        public void FireEvent_FiresOnStartOnlyWhenAutoFireIsSet()
        {
            Boot();
            int n = 0;
            EventListener.CreateAndRegister(() => n++, "go");
            // autoFire makes a FireEvent fire on Start; the manual one fires only when Fire is
            // called, and its listener runs before Fire returns.
            New<FireEvent>("Auto", "eventID", "go", "autoFire", true);
            var manual = New<FireEvent>("Manual", "eventID", "go");
            Run(0.1f);
            Assert.Equal(1, n);
            manual.Fire();
            Assert.Equal(2, n);
        }

        [Fact]
        public void ServiceManager_KeptByDontDestroyOnLoad_SurvivesSceneLoadsWithItsServices()
        {
            // Scene 1's builder boots the services only when no ServiceManager exists. On the
            // second load it adds a fresh ServiceManager, which is expected to go away so the kept
            // one stays the only instance.
            EngineHost.RegisterScene(1, () =>
            {
                if (ServiceManager.Instance == null) Boot();
                else new GameObject("ServiceManager").AddComponent<ServiceManager>();
            });
            SceneManager.LoadScene(1);
            // Captured after the first load. The second load never calls Boot, so these fields
            // still point at the first services when they are compared.
            var (m, f) = (manager, flags);
            Run(0.1f);
            SceneManager.LoadScene(1);
            Run(0.1f);
            Assert.True(m != null && f != null);
            Assert.Same(m, Object.FindObjectsOfType<ServiceManager>().Single());
            Assert.Same(f, ServiceManager.Get<FlagService>());
        }

        // ---- J13 flags
        [Fact]
        public void Flag_IsRaisedWhileAnyHolderHoldsIt_AndItsListenersAndInvertedListenersAreTold()
        {
            Boot();
            var log = new List<string>();
            // Both listeners stay silent when created, since the log starts with "up". The
            // callback listener over f and g reports up when the first of them rises, and down
            // only once neither is raised. The inverted listener on f reports the opposite.
            new CallbackFlagListener(() => log.Add("up"), () => log.Add("down"), "f", "g");
            new FlagListener(() => log.Add("inv up"), () => log.Add("inv down"), null, F);
            object a = new object(), b = new object();
            flags.SetFlagToRaisedBy("f", a);
            flags.SetFlagToRaisedBy("f", b);
            flags.SetFlagToRaisedBy("g", a);
            flags.SetFlagToLoweredBy("f", a);
            flags.SetFlagToLoweredBy("g", a);
            // A still holds f after lowering it by a, because b raised it too. A flag stays raised
            // until every object that raised it has lowered it.
            Assert.True(flags.IsRaised("f"));
            flags.SetFlagToLoweredBy("f", b);
            Assert.False(flags.IsRaised("f"));
            Assert.Equal(new[] { "up", "inv down", "down", "inv up" }, log);
        }

        [Fact]
        public void FlagListenerBehaviour_FollowsItsFlagAfterItsDelays_AndAPendingChangeIsCanceled()
        {
            Boot();
            int up = 0, down = 0;
            var raised = new UnityEvent();
            raised.AddListener(() => up++);
            var lowered = new UnityEvent();
            lowered.AddListener(() => down++);
            // Once Start has run, the lowered state is reported once (down = 1) within 0.1 s.
            // Raising f for 0.3 s, less than the 0.5 s raise delay, cancels the pending raise, and
            // the lowering after it reports Lowered again. Holding f for 0.6 s then reports Raised
            // once.
            New<GenericFlagListener>("Generic", "flagIds", F, "raiseDelay", 0.5f, "lowerDelay", 0.2f,
                "Raised", raised, "Lowered", lowered);
            Run(0.1f);
            Assert.Equal((0, 1), (up, down));
            flags.SetFlagToRaisedBy("f", this);
            Run(0.3f);
            flags.SetFlagToLoweredBy("f", this);
            Run(0.5f);
            Assert.Equal((0, 2), (up, down));
            flags.SetFlagToRaisedBy("f", this);
            Run(0.6f);
            Assert.Equal((1, 2), (up, down));
        }

        [Fact]
        public void FlagWaitHelpers_CallBackOnce()
        {
            Boot();
            int raised = 0, lowered = 0, raisedLater = 0, loweredLater = 0;
            // f starts lowered, so WaitUntilIsLowered calls back at once and WaitUntilIsRaised
            // waits. The NonInstant variant does not call back for the current state. Each wait
            // calls back only once: raised and raisedLater stay at 1 over two raises. loweredLater
            // reaches 2 because it is registered again on each pass.
            flags.WaitUntilIsRaised(F, () => raised++);
            flags.WaitUntilIsLowered(F, () => lowered++);
            flags.WaitUntilIsRaisedNonInstant(F, () => raisedLater++);
            Assert.Equal((0, 1), (raised, lowered));
            for (int i = 0; i < 2; i++)
            {
                flags.SetFlagToRaisedBy("f", this);
                Run(0.1f);
                flags.WaitUntilIsLoweredNonInstant(F, () => loweredLater++);
                flags.SetFlagToLoweredBy("f", this);
                Run(0.1f);
            }
            Assert.Equal((1, 1, 1, 2), (raised, lowered, raisedLater, loweredLater));
        }

        [Fact]
        public void UiFlagListeners_SetButtonsAndCanvasGroupsByTheirFlags()
        {
            Boot();
            var ui = new GameObject("UI");
            var button = ui.AddComponent<Button>();
            Set(ui.AddComponent<ButtonFlagListener>(), "invertedFlagIds", F);
            var group = ui.AddComponent<CanvasGroup>();
            Set(ui.AddComponent<CanvasGroupAlphaByFlags>(), "flagIds", F);
            Set(ui.AddComponent<CanvasGroupInteractionByFlags>(), "flagIds", F);
            // With f lowered, the button is expected to be non-interactable and the group
            // interactable. Raising f flips both, and within 0.2 s the group's alpha settles at 1.
            Run(1.1f);
            Assert.Equal((false, true), (button.interactable, group.interactable));
            Assert.Equal(0.95f, group.alpha, 3);
            flags.SetFlagToRaisedBy("f", this);
            Run(0.2f);
            Assert.Equal((true, false), (button.interactable, group.interactable));
            Assert.Equal(1f, group.alpha, 3);
        }

        [Fact]
        public void TransformFlagListeners_MoveToLayers_OffsetRotateAndPositionByTheirFlags()
        {
            Boot();
            var parent = new GameObject("Parent");
            parent.transform.localScale = Vector3.one * 2;
            // Each listener sits on a child of a parent scaled by 2, at local (1, 0, 0), which is
            // world (2, 0, 0). The target is at world (6, 0, 0), also scaled by 2.
            T Listener<T>(string name) where T : Component
            {
                var go = Child(parent, name);
                go.transform.localPosition = Vector3.right;
                return Set(go.AddComponent<T>(), "flagIds", F);
            }
            var target = new GameObject("Target").transform;
            target.position = new Vector3(6, 0, 0);
            target.localScale = Vector3.one * 2;

            var layer = Listener<LayerFlagListener>("Layer");
            // Field returns the named setup object of the listener so that Set can fill it.
            Set(Field(layer, "raisedSetup"), "TargetType", LayerFlagListener.Target.Layer, "LayerID", "Top");
            Set(Field(layer, "loweredSetup"), "TargetType", LayerFlagListener.Target.OriginalParent);
            var moved = Listener<LayerFlagListener>("Moved");
            Set(Field(moved, "raisedSetup"), "TargetType", LayerFlagListener.Target.Transform, "TransformTarget", target);
            Set(Field(moved, "loweredSetup"), "TargetType", LayerFlagListener.Target.OriginalParent);
            var offset = Listener<LocalOffsetFlagListener>("Offset");
            Set(Field(offset, "raisedSetup"), "target", target);
            Set(Field(offset, "loweredSetup"), "lockPositionAtStart", true);
            var rotation = Listener<LocalRotationByFlags>("Rotation");
            Set(Field(rotation, "raisedSetup"), "value", new Vector3(0, 90, 0));
            var position = Listener<PositioningFlagListener>("Position");
            Set(Field(position, "raisedSetup"), "target", target, "localOffset", Vector3.right, "worldOffset", Vector3.up);
            Set(Field(position, "loweredSetup"), "lockPositionAtStart", true);
            // Start runs and settles before f changes, so the lowered setups capture their start
            // positions.
            Run(0.6f);

            flags.SetFlagToRaisedBy("f", this);
            Run(0.6f);
            Assert.Same(layers.GetLayer("Main", "Top").transform, layer.transform.parent);
            Assert.Same(target, moved.transform.parent);
            // The target's world x of 6, expressed in the parent's local space scaled by 2, gives
            // a local x of 3.
            Assert.Equal(new Vector3(3, 0, 0), offset.transform.localPosition);
            Assert.Equal(90f, rotation.transform.localEulerAngles.y, 3);
            // The local offset is taken in the target's space, scaled by 2: 6 + 2 = 8. The world
            // offset adds y = 1 unscaled.
            Assert.Equal(new Vector3(8, 1, 0), position.transform.position);

            flags.SetFlagToLoweredBy("f", this);
            Run(0.6f);
            Assert.Same(parent.transform, layer.transform.parent);
            Assert.Same(parent.transform, moved.transform.parent);
            Assert.Equal(Vector3.right, offset.transform.localPosition);
            Assert.Equal(0f, rotation.transform.localEulerAngles.y, 3);
            // Back at the locked start: local (1, 0, 0) under the parent scaled by 2 is world (2,
            // 0, 0).
            Assert.Equal(new Vector3(2, 0, 0), position.transform.position);
        }

        [Fact]
        public void SelectByFlags_PicksTheFirstRaisedOption_OrTheDefault()
        {
            Boot();
            // Option "a" needs f and option "b" needs g; neither has inverted flags, and "none" is
            // the default. Trace: g up gives b; f up gives a, because a is listed first; f down
            // gives b; g down gives none.
            var select = new SelectByFlags<string>(new[] { "a", "b" }, new[] { F, new[] { "g" } }, new[] { new string[0], new string[0] }, "none");
            var seen = new List<string> { select.ActiveValue };
            select.ValueChanged += (previous, current) => seen.Add(current);
            flags.SetFlagToRaisedBy("g", this);
            flags.SetFlagToRaisedBy("f", this);
            flags.SetFlagToLoweredBy("f", this);
            flags.SetFlagToLoweredBy("g", this);
            Assert.Equal(new[] { "none", "b", "a", "b", "none" }, seen);
        }

        [Fact]
        public void FlagRaisers_RaiseAndLowerTheirFlags()
        {
            Boot();
            var alive = New<RaiseFlagWhileAlive>("Alive", "id", "alive");
            var enabled = New<RaiseFlagWhileEnabled>("Enabled", "id", "enabled");
            var hover = New<RaiseFlagWhileMouseOver>("Hover", "id", "hover");
            var toggle = new GameObject("Toggle");
            toggle.AddComponent<Button>();
            Set(toggle.AddComponent<ToggleFlagOnButtonPress>(), "id", "toggle");
            Run(0.1f);
            // Lists which of the four flags are raised, in a fixed order, so a state reads as one
            // string.
            string Raised() => string.Join(" ", new[] { "alive", "enabled", "hover", "toggle" }.Where(flags.IsRaised));
            Assert.Equal("alive enabled", Raised());
            enabled.enabled = false;
            // Trace: disabling drops "enabled", entering raises "hover", and a click toggles
            // "toggle" on. Then re-enabling raises "enabled", exit and the second click drop
            // "hover" and "toggle", and entering raises "hover" again. Destroying the alive and
            // hovered objects must lower their flags, leaving "enabled".
            hover.OnPointerEnter(null);
            Click(toggle.transform);
            Assert.Equal("alive hover toggle", Raised());
            enabled.enabled = true;
            hover.OnPointerExit(null);
            Click(toggle.transform);
            hover.OnPointerEnter(null);
            Object.Destroy(alive.gameObject);
            Object.Destroy(hover.gameObject);
            Run(0.05f);
            Assert.Equal("enabled", Raised());
        }

        // ---- J14 popups and layers
        [Fact]
        public void PopupService_SpawnsAPopupOnceIntoItsLayer_HoldsItsFlags_AndHidesIt()
        {
            Boot();
            // "" names the default canvas, so the popup goes into that canvas's "Top" layer. The
            // second call must return the same popup without running its setup, which would throw.
            var popup = popups.SpawnOrGetPopup<ConfirmationPopup>(p => p.Setup(null, "Sure?", "Really?"));
            Assert.Same(layers.GetLayer("", "Top").transform, popup.transform.parent);
            Assert.Same(popup, popups.SpawnOrGetPopup<ConfirmationPopup>(p => throw new Exception("spawned twice")));
            Assert.True(flags.IsRaised(PopupService.FaderPopupFlag) && flags.IsRaised(PopupService.BlockerPopupFlag));
            popups.HidePopup<ConfirmationPopup>();
            Run(0.05f);
            // After hiding and one step, the destroyed popup compares equal to null, and its fader
            // and blocker flags are lowered.
            Assert.True(popup == null);
            Assert.False(flags.IsRaised(PopupService.FaderPopupFlag) || flags.IsRaised(PopupService.BlockerPopupFlag));
        }

        /// <summary>
        /// Opens the confirmation popup through PopupButton and counts confirmations. invert is
        /// passed on to Setup, so the Ok and Cancel results swap.
        /// </summary>
        class ConfirmButton : PopupButton<ConfirmationPopup>
        {
            public int confirmed;
            public bool invert;
            protected override void OnInit() { }
            protected override void PreparePopup(ConfirmationPopup popup) => popup.Setup(() => confirmed++, "Sure?", "Really?", invert: invert);
        }

        [Fact]
        public void ConfirmationPopup_OpenedByItsButton_RunsItsCallbackOnlyOnConfirm()
        {
            Boot();
            var go = new GameObject("Open");
            go.AddComponent<Button>();
            var open = go.AddComponent<ConfirmButton>();
            Run(0.05f);
            // Opens the popup through the button, then clicks the button of that name. Single
            // finds exactly one such button only if the previous popup was destroyed, which the
            // Empty check confirms.
            void Choose(string name)
            {
                Click(open);
                Click(Object.FindObjectsOfType<Button>().Single(b => b.name == name));
                Assert.Empty(Object.FindObjectsOfType<ConfirmationPopup>());
            }
            Choose("Cancel");
            Choose("Close");
            Assert.Equal(0, open.confirmed);
            // Only Ok confirms. With invert set, Ok no longer confirms and Cancel does.
            Choose("Ok");
            Assert.Equal(1, open.confirmed);
            open.invert = true;
            Choose("Ok");
            Assert.Equal(1, open.confirmed);
            Choose("Cancel");
            Assert.Equal(2, open.confirmed);
        }

        [Fact]
        public void LayeringService_BuildsItsCanvasesWithLayersInPriorityOrder_AndAutoMoveToLayerMovesThere()
        {
            Boot();
            var main = layers.GetCanvas("Main").transform;
            // Layers are named "Layer: " plus their id. Declared Top(20), Low(0), Mid(10), they
            // are laid out by ascending priority.
            Assert.Equal(new[] { "Layer: Low", "Layer: Mid", "Layer: Top" }, Enumerable.Range(0, main.childCount).Select(i => main.GetChild(i).name));
            Assert.Same(layers.GetLayer("Main", "Mid"), layers.GetLayer(null));
            var side = layers.GetCanvas("Side").GetComponent<Canvas>();
            Assert.Equal((RenderMode.ScreenSpaceCamera, 3), (side.renderMode, side.sortingOrder));
            var move = new GameObject("Hud").AddComponent<AutoMoveToLayer>();
            // The canvas and layer ids are set before the component's first Run, so it moves into
            // Side/Only on start.
            move.canvasID = "Side";
            move.layerID = "Only";
            Run(0.05f);
            Assert.Same(layers.GetLayer("Side", "Only").transform, move.transform.parent);
        }
    }
}
