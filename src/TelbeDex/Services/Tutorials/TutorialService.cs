/*
 * Drives event-triggered tutorials one at a time. OnSpawned builds the context, then builds a
 * segment for each configured asset and registers a listener on that asset's default event;
 * BuildExtraTutorials adds any further segments. A trigger starts its segment when none is active
 * and otherwise parks it in a queue. Finishing or canceling the active segment starts the next
 * runnable queued one. If the queue is empty, it clears the active slot and raises BecameIdle.
 */
using System.Collections.Generic;
using Obbera.TelbeDex.Services.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Tutorials {
    public abstract class TutorialService<TContext, TTutorialAsset> : Service
        where TTutorialAsset : TutorialSegmentAsset<TContext> {
        /// <summary>
        /// Queue length shown in the inspector for debugging.
        /// </summary>
        [ShowNativeProperty] private int QueueSize => tutorialsQueue.Count;

        private readonly List<TutorialSegment<TContext>> tutorialsQueue = new List<TutorialSegment<TContext>>();

        private List<TutorialEventListener> eventListenersDebug = new List<TutorialEventListener>();

        [SerializeField] private List<TutorialSegment<TContext>> tutorialsDebug = new List<TutorialSegment<TContext>>();

        protected TContext context;
        private TutorialSegment<TContext> activeTutorial;
        private EventService eventService;

        protected abstract TutorialServiceConfigs<TContext, TTutorialAsset> Configs { get; }

        /// <summary>
        /// Busy means a segment is active; BecameBusy and BecameIdle mark the changes of this
        /// state.
        /// </summary>
        private bool Busy => activeTutorial != null;

        protected void Prepare(EventService eventService) {
            this.eventService = eventService;
        }

        protected override void OnSpawned() {
            context = BuildContext();
            
            foreach (TTutorialAsset tutorialAsset in Configs.EventTriggeredTutorials) {
                TutorialSegment<TContext> tutorial = tutorialAsset.Build(context);
                tutorialsDebug.Add(tutorial);

                TutorialEventListener listener = new TutorialEventListener(tutorial, this);
                eventListenersDebug.Add(listener);
                listener.RegisterEvents(tutorialAsset.DefaultEventID);
            }

            BuildExtraTutorials();
        }

        public override void Verify() {
        }

        protected abstract TContext BuildContext();
        protected abstract void BuildExtraTutorials();

        private void OnTutorialTriggered(TutorialSegment<TContext> tutorial) {
            // Example: while A runs, a trigger for idle B queues it; a repeated trigger for B
            // finds it Enqueued, so CanEnqueue is false and B is not added twice.
            if (activeTutorial == null && tutorial.CanRun) {
                StartTutorial(tutorial);
            } else if (tutorial.CanEnqueue) {
                // Inserting at the front makes the queue last-in first-out: with B and then C
                // queued, C runs next when A ends.
                tutorialsQueue.Insert(0, tutorial);
                tutorial.OnEnqueued(OnEnqueuedTutorialCanceled);
            }
        }

        private void StartTutorial(TutorialSegment<TContext> tutorial) {
            // Computed before activeTutorial is set; chained starts from AdvanceTutorial find the
            // finished one still set, so BecameBusy is raised once until BecameIdle.
            bool beganWorking = !Busy;
            activeTutorial = tutorial;
            if (beganWorking) {
                OnBecameBusy();
            }

            OnWillRunTutorial(tutorial);
            // If the segment finishes inside OnRun, AdvanceTutorial runs before this call returns.
            tutorial.Run(AdvanceTutorial, OnActiveTutorialCanceled);
        }

        public event TutorialCallback BecameBusy;
        public event TutorialCallback BecameIdle;

        private void OnActiveTutorialCanceled(TutorialSegment<TContext> tutorial) {
            // A canceled active segment moves the queue on just as a finished one does.
            AdvanceTutorial();
        }

        private void OnEnqueuedTutorialCanceled(TutorialSegment<TContext> tutorial) {
            // Canceling a queued segment only removes it, with no other state change.
            tutorialsQueue.Remove(tutorial);
        }

        private void AdvanceTutorial() {
            while (tutorialsQueue.Count > 0) {
                TutorialSegment<TContext> nextTutorial = tutorialsQueue[0];

                tutorialsQueue.RemoveAt(0);
                
                // Segments that can no longer run are discarded, and the loop moves on to the next
                // one.
                if (nextTutorial.CanRun) {
                    StartTutorial(nextTutorial);
                    return;
                }
            }
            
            // Reached only when the queue is empty. Cleared first so OnTriggered from an idle
            // listener sees the service as free.
            activeTutorial = null;
            OnBecameIdle();
        }

        protected virtual void OnBecameBusy() {
            BecameBusy?.Invoke();
        }

        protected virtual void OnBecameIdle() {
            BecameIdle?.Invoke();
        }

        protected virtual void OnWillRunTutorial(TutorialSegment<TContext> tutorial) {
        }

        /// <summary>
        /// Passes an event on to the owning service, naming the segment it triggered.
        /// </summary>
        private class TutorialEventListener : EventListenerBase {
            private readonly TutorialSegment<TContext> tutorial;
            private readonly TutorialService <TContext, TTutorialAsset> owner;

            public TutorialEventListener(TutorialSegment<TContext> tutorial, TutorialService <TContext, TTutorialAsset> owner) {
                this.tutorial = tutorial;
                this.owner = owner;
            }

            public override void OnTriggered() {
                owner.OnTutorialTriggered(tutorial);
            }
        }
    }
}
