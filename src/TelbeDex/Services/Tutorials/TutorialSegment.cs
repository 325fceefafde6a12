/*
 * Base for one tutorial step run against a shared context, moving from Idle to Enqueued or Running
 * and ending Done or Canceled. The service passes completion and cancel callbacks, and Finish and
 * Cancel report back through whichever were stored last.
 */
using System;

namespace Obbera.TelbeDex.Services.Tutorials {
	public abstract class TutorialSegment<TContext> {
		public delegate void CancelCallback(TutorialSegment<TContext> tutorial);

		protected readonly TContext context;
		private Action completeCallback;
		private CancelCallback cancelCallback;

        protected TutorialState CurrentState { get; private set; }

        /// <summary>
        /// An enqueued segment still counts as runnable, which lets the service start it when it is
        /// dequeued.
        /// </summary>
        public bool CanRun => CurrentState == TutorialState.Idle || CurrentState == TutorialState.Enqueued;

        public bool CanEnqueue => CurrentState == TutorialState.Idle && Asset.AllowsQueue;
        
        public abstract TutorialSegmentAsset<TContext> Asset { get; }

        protected TutorialSegment(TContext context) {
			this.context = context;
            CurrentState = TutorialState.Idle;
        }
        
        public void OnEnqueued(CancelCallback cancelCallback) {
			this.cancelCallback = cancelCallback;
			CurrentState = TutorialState.Enqueued;
            AfterEnqueued();
		}
        protected virtual void AfterEnqueued() { }
        
        public void Run(Action completeCallback, CancelCallback cancelCallback) {
			this.completeCallback = completeCallback;
			this.cancelCallback = cancelCallback;
			CurrentState = TutorialState.Running;

			OnRun();
		}

		protected abstract void OnRun();

		protected void Finish() {
			CurrentState = TutorialState.Done;
			// Finish needs Run to have set completeCallback first.
			completeCallback();
		}

		protected void Cancel() {
			CurrentState = TutorialState.Canceled;
			OnCanceled();
			// If the segment is canceled while only enqueued, this calls the queue's callback,
			// since Run has not replaced it.
			cancelCallback(this);
		}

		protected virtual void OnCanceled() {
		}
	}
}
