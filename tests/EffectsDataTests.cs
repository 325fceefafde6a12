/*
 * Exercises the visual-effect service, event-triggered tutorials, tween extensions and components,
 * and the JSON and map data assets, all on the engine host. Each test builds its objects directly,
 * mostly through Set, SO, Asset and Svc, which fill private inspector fields named as strings. It
 * then advances time with Run in frames of 1/60 s and checks positions, texts, counters or logs.
 * Step, StepAsset, StepConfigs and StepTutorials plug a shared string log into the generic
 * tutorial classes, so the log shows the order in which segments started. Payload, Tier,
 * TierEntry, TierMap and Named play the same role for the data assets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Obbera.TelbeDex.Data;
using Obbera.TelbeDex.Data.Mapping;
using Obbera.TelbeDex.Services.Events;
using Obbera.TelbeDex.Services.Tutorials;
using Obbera.TelbeDex.Services.VisualEffects;
using Obbera.TelbeDex.Services.VisualEffects.Helpers;
using Obbera.TelbeDex.Tweens;
using Obbera.TelbeDex.Tweens.TweenImplementations;
using Obbera.TelbeDex.Tweens.TweenScripts;
using Obbera.TelbeDex.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.IngameSceneBuilder;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so the base constructor resets the engine and
    /// points the persistent and streaming paths at a new temporary folder before every test.
    /// </summary>
    public class EffectsDataTests : EngineTest
    {
        // ---- The caller's parts, handed to the framework as a library's caller would.
        public class Step : TutorialSegment<List<string>>
        {
            /// <summary>
            /// The asset that built this segment; Asset returns it, and OnRun logs its name, so the
            /// log records which step ran.
            /// </summary>
            readonly StepAsset asset;
            public Step(List<string> log, StepAsset asset) : base(log) { this.asset = asset; }
            public override TutorialSegmentAsset<List<string>> Asset => asset;
            /// <summary>
            /// Appends the asset's name, which Tutorials gives as the upper-cased id, so event "a"
            /// logs "A".
            /// </summary>
            protected override void OnRun() => context.Add(asset.name);
            /// <summary>
            /// Done and Drop expose the protected Finish and Cancel, so a test can end a segment
            /// normally or cancel it.
            /// </summary>
            public void Done() => Finish();
            public void Drop() => Cancel();
        }

        public class StepAsset : TutorialSegmentAsset<List<string>>
        {
            /// <summary>
            /// The segment most recently built from this asset; tests reach it through
            /// steps[i].Built to finish or cancel it.
            /// </summary>
            public Step Built;
            /// <summary>
            /// Assigns Built before returning, so after each trigger the asset points at its newest
            /// segment.
            /// </summary>
            public override TutorialSegment<List<string>> Build(List<string> log) => Built = new Step(log, this);
        }

        public class StepConfigs : TutorialServiceConfigs<List<string>, StepAsset> { }

        public class StepTutorials : TutorialService<List<string>, StepAsset>
        {
            /// <summary>
            /// Private, so it is filled by name through Svc("configs", ...).
            /// </summary>
            [SerializeField] StepConfigs configs;
            /// <summary>
            /// The context is the one list from BuildContext handed to every Step, so all segments
            /// append to the same log.
            /// </summary>
            public List<string> Log => context;
            protected override TutorialServiceConfigs<List<string>, StepAsset> Configs => configs;
            protected override List<string> BuildContext() => new List<string>();
            /// <summary>
            /// Left empty, so only the event-triggered assets listed in configs can run.
            /// </summary>
            protected override void BuildExtraTutorials() { }
        }

        public enum Tier { Bronze, Silver, Gold }

        [Serializable] public class Payload { public int level; public string title; public Tier tier; }

        public class PayloadAsset : EasyJsonAsset<Payload>
        {
            /// <summary>
            /// On save, the numeric "tier" value is rewritten as the enum's name; the JSON test
            /// expects "tier": "Gold" in the written file.
            /// </summary>
            protected override string TestDataToJson => base.TestDataToJson.WithPrettyEnums<Tier>("tier");
            /// <summary>
            /// On load, the name is turned back into its number before the base parser reads the
            /// JSON, so Tier.Gold survives the round trip.
            /// </summary>
            public override Payload JsonToData(string json) => base.JsonToData(json.FromPrettyEnums<Tier>("tier"));
        }

        /// <summary>
        /// The keyed constructor is what BuildEntryFor and the preset Silver entry use; the
        /// parameterless one creates an entry with no key given.
        /// </summary>
        [Serializable] public class TierEntry : MapAssetEntry<Tier, string> { public TierEntry() { } public TierEntry(Tier k) : base(k) { } }

        public class TierMap : MapAsset<Tier, string, TierEntry>
        {
            /// <summary>
            /// Every Tier value in declaration order; the map test shows missing keys are appended
            /// after the existing entry, giving Silver, Bronze, Gold.
            /// </summary>
            protected override IEnumerable<Tier> DefaultKeys => (Tier[])Enum.GetValues(typeof(Tier));
            /// <summary>
            /// Decides whether a default key already has an entry, which keeps a second
            /// PopulateDefault from adding duplicates.
            /// </summary>
            protected override bool IsEqual(Tier a, Tier b) => a == b;
            protected override TierEntry BuildEntryFor(Tier key) => new TierEntry(key);
        }

        /// <summary>
        /// A key and value pair; an array of these becomes a dictionary through
        /// ConvertToDictionary, and a repeated key throws.
        /// </summary>
        [Serializable] public class Named : StringMapping<int> { }

        // ---------------------------------------------------------------- helpers
        /// <summary>An inspector array of a private nested [Serializable] class, one item per field list.</summary>
        static Array Items(Type owner, string nested, params object[][] items)
        {
            // NonPublic is needed because the nested item types are private.
            var t = owner.GetNestedType(nested, BindingFlags.NonPublic);
            var a = Array.CreateInstance(t, items.Length);
            // CreateInstance with true accepts a non-public parameterless constructor; each item
            // is a flat list of field name and value pairs handed to Set.
            for (int i = 0; i < items.Length; i++) a.SetValue(Set(Activator.CreateInstance(t, true), items[i]), i);
            return a;
        }

        /// <summary>
        /// Enum.ToObject yields the private enum's value from its integer.
        /// </summary>
        static object Nested(Type owner, string enumName, int value) => Enum.ToObject(owner.GetNestedType(enumName, BindingFlags.NonPublic), value);

        /// <summary>A VfxService spawned by its manager: BasicPoolableVisualEffect (pool of one, a 0.5 s
        /// CompletionTimer) by type and as "spark"; BasicVisualEffect by type, "spark" too (pooled
        /// wins), and "boom" with a trigger: keyframe at 0.2 s, complete at 0.5 s.</summary>
        static VfxService Vfx()
        {
            // The pooled prefab: a pool of one, and a CompletionTimer that starts itself and
            // completes the effect after 0.5 s.
            var pooled = Asset("Spark");
            var spark = Set(pooled.AddComponent<BasicPoolableVisualEffect>(), "startingPoolSize", 1);
            Set(pooled.AddComponent<CompletionTimer>(), "time", 0.5f, "autoRun", true);
            var plain = Asset("Plain").AddComponent<BasicVisualEffect>();
            var boomGo = Asset("Boom");
            var boom = boomGo.AddComponent<BasicVisualEffect>();
            // Two triggers on "boom": the summary above gives one firing the keyframe at 0.2 s and
            // the other completing at 0.5 s.
            Set(boomGo.AddComponent<VisualEffectTrigger>(), "triggers", Items(typeof(VisualEffectTrigger), "Trigger",
                new object[] { "trigger", Nested(typeof(VisualEffectTrigger), "TriggerType", 0), "waitTime", 0.2f },
                new object[] { "trigger", Nested(typeof(VisualEffectTrigger), "TriggerType", 1), "waitTime", 0.5f }));
            // The plain effect is registered by type and as "spark"; the pooled one is registered
            // by type and also as "spark", and the first test checks that RunById("spark") returns
            // the pooled type.
            var db = SO<VfxDatabase>("Vfx",
                "typeIndexedPrefabs", new NonPoolableVisualEffect[] { plain },
                "idIndexedPrefabs", new[] { new VfxDatabase.VFXMapping { key = "spark", value = plain }, new VfxDatabase.VFXMapping { key = "boom", value = boom } },
                "typeIndexedPrefabsPoolable", new PoolableVisualEffect[] { spark },
                "idIndexedPrefabsPoolable", new[] { new VfxDatabase.PoolableVFXMapping { key = "spark", value = spark } });
            // Services calls Initialize on the manager; SafeInitializeService then hands back the
            // VfxService it holds.
            return Services(Svc<VfxService>("database", db)).SafeInitializeService<VfxService>();
        }

        // ---------------------------------------------------------------- J15 visual effects
        [Fact]
        public void VfxService_RunsByTypeAndId_PooledFirst_ReturnsToPool_AndThrowsForUnknown()
        {
            var vfx = Vfx();
            var parent = new GameObject("Parent").transform;

            // Runs the pooled effect under parent at world position (1, 2, 3).
            var a = vfx.RunByType<BasicPoolableVisualEffect>(parent, new Vector3(1, 2, 3));
            Assert.Same(parent, a.transform.parent);
            Assert.True(a.gameObject.activeSelf);
            Near(new Vector3(1, 2, 3), a.transform.position);
            // Completing a pooled effect deactivates it and moves it under a holder inside the
            // service's transform, hence the parent.parent check.
            a.Complete();
            Assert.False(a.gameObject.activeSelf);
            Assert.Same(vfx.transform, a.transform.parent.parent);
            // With a pool of one, the next run by type must return the same instance.
            Assert.Same(a, vfx.RunByType<BasicPoolableVisualEffect>());

            Assert.IsType<BasicPoolableVisualEffect>(vfx.RunById("spark"));
            var b = vfx.RunByType<BasicVisualEffect>(position: new Vector3(0, 5, 0));
            Assert.True(b.gameObject.activeInHierarchy);
            Near(new Vector3(0, 5, 0), b.transform.position);
            Assert.IsType<BasicVisualEffect>(vfx.RunById<BasicVisualEffect>("boom"));
            // A non-pooled effect is destroyed on completion; after a frame the engine's
            // overloaded == makes the destroyed object equal null, which is why the check is b ==
            // null.
            b.Complete();
            Run(1 / 60f);
            Assert.True(b == null);

            // An unknown id and a type with no registration both throw.
            Assert.ThrowsAny<Exception>(() => vfx.RunById("nope"));
            Assert.ThrowsAny<Exception>(() => vfx.RunByType<VisualEffectBase>());
        }

        [Fact]
        public void EffectListeners_HearKeyframeAndCompletionOncePerRun()
        {
            var vfx = Vfx();
            // Slots 0 and 1 are the first pooled run's keyframe and completion, 2 and 3 its second
            // run, and 4 and 5 the plain effect.
            int[] heard = new int[6];
            var a = vfx.RunByType<BasicPoolableVisualEffect>(configAction: e => { e.AddKeyframeListener(() => heard[0]++); e.AddCompleteListener(() => heard[1]++); });
            // Two keyframes and one completion must each be heard once, so a keyframe listener
            // fires at most once per run.
            a.OnKeyframe(); a.OnKeyframe(); a.OnComplete();
            // The next run of the same pooled object has fresh listeners; a keyframe it skipped is heard on completion.
            var again = vfx.RunByType<BasicPoolableVisualEffect>(configAction: e => { e.AddKeyframeListener(() => heard[2]++); e.AddCompleteListener(() => heard[3]++); });
            // The reused object must not keep the first run's listeners: heard[0] and heard[1]
            // stay at 1.
            Assert.Same(a, again);
            again.OnComplete();

            var b = vfx.RunByType<BasicVisualEffect>(configAction: e => { e.AddKeyframeListener(() => heard[4]++); e.AddCompleteListener(() => heard[5]++); });
            b.OnKeyframe(); b.OnKeyframe(); b.OnComplete();
            Run(1 / 60f);
            // Each listener was heard exactly once.
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, heard);
        }

        [Fact]
        public void CompletionTimerAndVisualEffectTrigger_CompleteEffectsOnTime()
        {
            var vfx = Vfx();
            int[] heard = new int[3];
            // The pooled effect completes through its 0.5 s timer; "boom" completes through its
            // two triggers.
            var a = vfx.RunByType<BasicPoolableVisualEffect>(configAction: e => e.AddCompleteListener(() => heard[0]++));
            var b = vfx.RunById("boom", configAction: e => { e.AddKeyframeListener(() => heard[1]++); e.AddCompleteListener(() => heard[2]++); });
            // 9 frames give 0.15 s, before the 0.2 s keyframe.
            Run(0.15f);
            Assert.Equal(new[] { 0, 0, 0 }, heard);
            // 15 frames give 0.25 s, so the keyframe at 0.2 s has fired.
            Run(0.1f);
            Assert.Equal(new[] { 0, 1, 0 }, heard);
            // 27 frames give 0.45 s, still short of both 0.5 s completions.
            Run(0.2f);
            Assert.Equal(new[] { 0, 1, 0 }, heard);
            // 33 frames give 0.55 s: the timer and the trigger have both completed, so the pooled
            // effect is inactive and "boom" is destroyed.
            Run(0.1f);
            Assert.Equal(new[] { 1, 1, 1 }, heard);
            Assert.False(a.gameObject.activeSelf);
            Assert.True(b == null);
        }

        // ---------------------------------------------------------------- J16 tutorials
        static (EventService, StepTutorials, StepAsset[]) Tutorials(params (string id, bool queue)[] steps)
        {
            // One asset per tuple, named with the upper-cased id, triggered by that id, and
            // queueable or not as given.
            var assets = steps.Select(s => SO<StepAsset>(s.id.ToUpper(), "defaultEventID", s.id, "allowsQueue", s.queue)).ToArray();
            // The event service knows one event per id; the tutorial configs list the assets in
            // tuple order, so steps[i] matches the i-th tuple.
            var m = Services(
                Svc<EventService>("configs", SO<EventConfigs>("Events", "events", steps.Select(s => new EventConfigs.EventDefinition { id = s.id }).ToList())),
                Svc<StepTutorials>("configs", SO<StepConfigs>("Tutorials", "eventTriggeredTutorials", assets.ToList())));
            return (m.SafeInitializeService<EventService>(), m.SafeInitializeService<StepTutorials>(), assets);
        }

        [Fact]
        public void Tutorials_RunOneAtATime_QueueLatestFirst_AndAnnounceBusyAndIdle()
        {
            var (events, tutorials, steps) = Tutorials(("a", true), ("b", true), ("c", true));
            var said = new List<string>();
            tutorials.BecameBusy += () => said.Add("busy");
            tutorials.BecameIdle += () => said.Add("idle");

            // "a" starts A; "b" and "c" queue; the second "a" adds nothing; busy is announced
            // once.
            events.OnEvent("a"); events.OnEvent("b"); events.OnEvent("c"); events.OnEvent("a");
            Assert.Equal(new[] { "A" }, tutorials.Log);
            Assert.Equal(new[] { "busy" }, said);
            // Finishing A starts C, the latest queued, before B.
            steps[0].Built.Done();
            Assert.Equal(new[] { "A", "C" }, tutorials.Log);
            steps[2].Built.Done();
            // B is still queued, so the service has not become idle.
            Assert.DoesNotContain("idle", said);
            steps[1].Built.Done();
            Assert.Equal(new[] { "A", "C", "B" }, tutorials.Log);
            Assert.Equal("idle", said.Last());
            // Idle is announced once, only after the queue is empty.
            Assert.Single(said, "idle");

            // A step that has already run does not run again when its event repeats.
            events.OnEvent("a");
            Assert.Equal(3, tutorials.Log.Count);
        }

        [Fact]
        public void CanceledSegment_QueuedOrRunning_LetsTheNextRun_AndUnqueueableTriggersAreDropped()
        {
            var (events, tutorials, steps) = Tutorials(("a", true), ("b", true), ("c", true), ("d", false));
            int idle = 0;
            tutorials.BecameIdle += () => idle++;

            // A runs, B and C queue, and D is dropped because it cannot queue while another
            // segment runs.
            events.OnEvent("a"); events.OnEvent("b"); events.OnEvent("c"); events.OnEvent("d");
            // Cancelling the queued B removes it from the queue.
            steps[1].Built.Drop();
            // Cancelling the running A starts the next queued segment, C.
            steps[0].Built.Drop();
            Assert.Equal(new[] { "A", "C" }, tutorials.Log);
            steps[2].Built.Done();
            Assert.Equal(1, idle);
            // Nothing is left to run: B was cancelled and D dropped, and idle was announced once.
            Assert.Equal(new[] { "A", "C" }, tutorials.Log);

            // While idle, the unqueueable D runs at once.
            events.OnEvent("d");
            Assert.Equal(new[] { "A", "C", "D" }, tutorials.Log);
        }

        // ---------------------------------------------------------------- J17 tweens
        [Fact]
        public void DoNumberText_CountsUpToItsTarget_PlainFormattedAndTextMeshPro()
        {
            var plain = new GameObject("Plain").AddComponent<Text>();
            var formatted = new GameObject("Formatted").AddComponent<Text>();
            var tmp = new GameObject("Tmp").AddComponent<TextMeshProUGUI>();
            plain.text = "10"; formatted.text = "Score: 3"; tmp.text = "4";
            // Linear from the current 10 to 30 over 1 s: 20 at half time.
            plain.DoNumberText(30, 1f).SetEase(Ease.Linear);
            // Expected values fit counting from 0 rather than from the 3 in the text: 0 to 8 is 4
            // at half time.
            formatted.DoNumberTextFormatted("Score: {0}", 8, 1f).SetEase(Ease.Linear);
            // fromZero: 0 to 24, which is 12 at half time.
            tmp.DoNumberText(24, 1f, fromZero: true).SetEase(Ease.Linear);

            Run(0.5f);
            Assert.Equal(new[] { "20", "Score: 4", "12" }, new[] { plain.text, formatted.text, tmp.text });
            // By 1.1 s every tween has ended and shows its exact target.
            Run(0.6f);
            Assert.Equal(new[] { "30", "Score: 8", "24" }, new[] { plain.text, formatted.text, tmp.text });
        }

        public class Holder : MonoBehaviour { public CurveToTargetParameters curve; }

        [Fact]
        public void BezierCurveOrbitAndEightPaths_MoveTheirTargets()
        {
            var bezier = new GameObject("Bezier").transform;
            // The halfway check fits the quadratic Bezier from the origin: 0.25·(0,0,0) +
            // 0.5·(2,2,0) + 0.25·(4,0,0) = (2,1,0).
            bezier.DoMoveBezier(1f, new Vector3(2, 2, 0), new Vector3(4, 0, 0)).SetEase(Ease.Linear);
            var straight = new GameObject("Straight").transform;
            // Uses the curve field of a newly added Holder, with nothing set on it; only the end
            // point (0, -3, 0) is checked.
            straight.DoCurveToTarget(new Vector3(0, -3, 0), 1f, straight.gameObject.AddComponent<Holder>().curve);
            var bent = new GameObject("Bent").transform;
            // One offset point at the path's middle with offset 1; at half time the bent path is
            // expected well above the straight line, near x = 2.
            var curve = Set(new CurveToTargetParameters(), "offsetPoints",
                Items(typeof(CurveToTargetParameters), "OffsetPoint", new object[] { "position", 0.5f, "offset", 1f }));
            bent.DoCurveToTarget(new Vector3(4, 0, 0), 1f, curve).SetEase(Ease.Linear);
            var orbit = new GameObject("Orbit").transform;
            // Centre (1,1,0), radius 2, 180° in 1 s: the checks (-1,1,0) at half time and (1,-1,0)
            // at the end are 90° and 180° round from (1,3,0).
            orbit.DOOrbitAround(new Vector3(1, 1, 0), 1f, 180f, new OrbitParams { radius = 2 }).SetEase(Ease.Linear);
            var eight = new GameObject("Eight").transform;
            eight.position = new Vector3(5, 0, 0);
            // The 0.1 s check fits (5 + 2·sin 36°, 1·sin 72°): x runs one cycle and y two over the
            // 1 s period, ending back at (5,0,0).
            eight.DOEightShape(new Vector2(2, 1), 1f).SetEase(Ease.Linear);

            Run(0.1f);
            Near(new Vector3(6.176f, 0.951f, 0), eight.position);
            Run(0.4f);
            Near(new Vector3(2, 1, 0), bezier.position);
            Near(new Vector3(-1, 1, 0), orbit.position);
            Assert.True(bent.position.y > 0.3f, $"bent path stays on the line: {bent.position}");
            Assert.InRange(bent.position.x, 1.8f, 2.1f);
            Run(0.6f);
            Near(new Vector3(4, 0, 0), bezier.position);
            Near(new Vector3(0, -3, 0), straight.position);
            Near(new Vector3(4, 0, 0), bent.position);
            Near(new Vector3(1, -1, 0), orbit.position);
            Near(new Vector3(5, 0, 0), eight.position);
        }

        [Fact]
        public void FadeSetScaleAndSpin_Animate_AndSpinStopsWhenDestroyed()
        {
            var go = new GameObject("Panel");
            var fade = go.AddComponent<Fade>();
            fade.cg = go.AddComponent<CanvasGroup>(); fade.target = 0.2f;
            var scale = go.AddComponent<SetScale>();
            scale.scale = new Vector3(2, 3, 1);
            fade.Run(); scale.Run();
            // 180° per 2 s period is 90° per second, so about 45° after half a second.
            var spin = Set(new GameObject("Spinner").AddComponent<Spin>(), "spin", 180f, "axis", new Vector3(0, 0, 1), "period", 2f);
            var pauser = Set(new GameObject("Pauser").AddComponent<Spin>(), "spin", 90f, "axis", new Vector3(0, 0, 1), "period", 1f,
                "loopsBeforeDelay", 1, "delay", 1f);
            pauser.Rotate();

            Run(0.5f + 1 / 60f);
            Assert.Equal(45f, spin.transform.eulerAngles.z, 1);
            Run(0.1f);
            // By about 0.6 s the fade has reached its 0.2 target and the scale its (2, 3, 1)
            // target.
            Assert.Equal(0.2f, fade.cg.alpha, 3);
            Near(new Vector3(2, 3, 1), go.transform.localScale);

            // Destroying the Spin component stops its rotation: the angle read after one frame
            // holds over the next half second.
            Object.Destroy(spin);
            Run(1 / 60f);
            var rotation = spin.transform.eulerAngles.z;
            Run(0.5f);
            Assert.Equal(rotation, spin.transform.eulerAngles.z, 3);
            // One spin of 90 in a second, then the delay, then the next pass; the second Rotate
            // replaced the first.
            Run(0.4f);
            Assert.Equal(90f, pauser.transform.eulerAngles.z, 1);
            Run(1f);
            // The 40 to 50° window is below the first pass's 90°, so the next pass starts again
            // from the starting angle.
            Assert.InRange(pauser.transform.eulerAngles.z, 40f, 50f);
        }

        [Fact]
        public void Wobbles_SwingOutAndBack_AndStopResetTweenAndDestroyEndThem()
        {
            // No random start delay, so the swing follows the clock exactly.
            var w = Set(new GameObject("Wobble").AddComponent<Wobble>(), "randomDelayMax", 0f);
            w.transform.localPosition = new Vector3(1, 0, 0);
            // Out by the offset in one half period and back in the next: y goes 0, 2, 0 over 2 s.
            w.offset = new Vector3(0, 2, 0); w.halfPeriod = 1;
            var rgo = new GameObject("RandomWobble");
            var rt = rgo.AddComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(3, 0);
            var r = Set(rgo.AddComponent<RandomWobble>(), "mode", Nested(typeof(RandomWobble), "Mode", 1));
            // min equal to max makes the random half period exactly 1 s, matching w's timing.
            r.offset = new Vector3(0, 2, 0); r.halfPeriod.min = r.halfPeriod.max = 1;
            // Wobble moves localPosition and RandomWobble moves anchoredPosition; both are checked
            // at one y with a 0.05 tolerance.
            void At(float y)
            {
                Near(new Vector3(1, y, 0), w.transform.localPosition, 0.05f);
                Near(new Vector3(3, y, 0), rt.anchoredPosition, 0.05f);
            }

            Run(1.05f);
            At(2);
            Run(1f);
            At(0);
            Run(0.5f);
            // Stopped mid-swing at about 2.55 s; the check right after shows both return to rest
            // at once and stay there.
            w.Stop(); r.Stop();
            At(0);
            Run(0.5f);
            At(0);
            // ResetTween starts the swing again: at the peak after about one half period.
            w.ResetTween(); r.ResetTween();
            Run(1.02f);
            At(2);

            // Destroyed components stop moving their objects: positions read one frame later hold
            // for half a second.
            Object.Destroy(w); Object.Destroy(r);
            Run(1 / 60f);
            var (wp, rp) = (w.transform.localPosition, rt.anchoredPosition);
            Run(0.5f);
            Assert.Equal(wp, w.transform.localPosition);
            Assert.Equal(rp, rt.anchoredPosition);
        }

        [Fact]
        public void Wobbles_StoppedOrResetBeforeTheirTween_KeepTheirPlace_BuildOneSequence_AndUseTheirEase()
        {
            var idle = Set(new GameObject("Idle").AddComponent<RandomWobble>(), "autoStart", false);
            idle.transform.localPosition = new Vector3(5, 0, 0);
            // Stopping before any tween exists leaves the position unchanged.
            idle.Stop();
            Near(new Vector3(5, 0, 0), idle.transform.localPosition);

            var w = new GameObject("Wobble").AddComponent<Wobble>();
            // A fixed 0.2 s delay before the random wobble starts.
            var r = Set(new GameObject("RandomWobble").AddComponent<RandomWobble>(), "delay", new RandomFloat { min = 0.2f, max = 0.2f });
            r.halfPeriod.min = r.halfPeriod.max = 1;
            var linear = Set(new GameObject("Linear").AddComponent<Wobble>(), "randomDelayMax", 0f);
            linear.offset = new Vector3(0, 4, 0); linear.halfPeriod = 1; linear.ease = Ease.Linear;
            foreach (var t in new[] { w.transform, r.transform }) t.localPosition = new Vector3(1, 0, 0);
            // Positions are set before ResetTween, so (1, 0, 0) is the rest place the later Stop
            // must return to.
            w.ResetTween(); r.ResetTween();
            Run(0.25f + 2 / 60f);
            // Linear to 4 over 1 s gives y = 1 at 0.25 s; the range allows the two extra frames.
            Assert.InRange(linear.transform.localPosition.y, 0.9f, 1.2f);
            Run(0.25f);
            // Stopped at about 0.53 s, after r's 0.2 s delay has passed.
            w.Stop(); r.Stop();
            Run(0.3f);
            Near(new Vector3(1, 0, 0), w.transform.localPosition);
            Near(new Vector3(1, 0, 0), r.transform.localPosition);
        }

        // ---------------------------------------------------------------- J18 data assets
        [Fact]
        public void EasyJsonAsset_SavesUnderStreamingAssetsWithEnumNames_AndLoadsBack()
        {
            // The streaming folder lies inside the test's new temporary folder and must exist
            // before saving.
            Directory.CreateDirectory(Application.streamingAssetsPath);
            // cache holds the data to save; "/save.json" is resolved against the streaming path,
            // where the test then reads the file.
            var saved = SO<PayloadAsset>("Saved", "cache", new Payload { level = 7, title = "hi", tier = Tier.Gold }, "Path", "/save.json");
            // SaveToAsset is non-public, so it is invoked by reflection.
            typeof(EasyJsonAsset<Payload>).GetMethod("SaveToAsset", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(saved, null);

            var json = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "save.json"));
            Assert.Contains("\"tier\": \"Gold\"", json);
            var loaded = SO<PayloadAsset>("Loaded", "Path", "/save.json").Load();
            Assert.Equal((7, "hi", Tier.Gold), (loaded.level, loaded.title, loaded.tier));
            // ConsoleColor.Red is 12, so the helpers swap the number and the name in both
            // directions.
            Assert.Equal("{\"c\": \"Red\"}", "{\"c\": 12}".WithPrettyEnums<ConsoleColor>("c"));
            Assert.Equal("{\"c\": 12}", "{\"c\": \"Red\"}".FromPrettyEnums<ConsoleColor>("c"));
        }

        [Fact]
        public void MapAsset_AddsMissingDefaultKeysOnce_AndMapsBecomeDictionaries()
        {
            var map = SO<TierMap>("Tiers", "entries", new List<TierEntry> { new TierEntry(Tier.Silver) { result = "s" } });
            // Called twice: Bronze and Gold are added once, after the existing Silver.
            map.PopulateDefault();
            map.PopulateDefault();
            Assert.Equal(new[] { Tier.Silver, Tier.Bronze, Tier.Gold }, map.AllEntries.Select(e => e.key));
            // Fills the empty results with the key names.
            foreach (var e in map.AllEntries.Where(e => e.result == null)) e.result = e.key.ToString();

            Assert.Equal("s", map.ToDictionary()[Tier.Silver]);
            // A selector on the result: "Gold".Length is 4.
            Assert.Equal(4, map.ToDictionary(r => r.Length)[Tier.Gold]);
            // A selector on result and key: "Bronze" + ":" + "Bronze".
            Assert.Equal("Bronze:Bronze", map.ToDictionary((r, k) => k + ":" + r)[Tier.Bronze]);

            var named = new[] { new Named { key = "a", value = 1 }, new Named { key = "b", value = 2 } }.ConvertToDictionary();
            Assert.Equal(new Dictionary<string, int> { ["a"] = 1, ["b"] = 2 }, named);
            // A repeated key throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new[] { new Named { key = "a" }, new Named { key = "a" } }.ConvertToDictionary());
        }
    }
}
