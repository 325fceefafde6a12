/*
 * Configures a tutorial segment: the event that triggers it, whether it may wait in a queue, and
 * Build to create its runtime segment.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Services.Tutorials {
    public abstract class TutorialSegmentAsset<TContext> : ScriptableObject {
        [SerializeField] private string defaultEventID;
        [SerializeField] private bool allowsQueue = true;

        public string DefaultEventID => defaultEventID;

        public bool AllowsQueue => allowsQueue;

        public abstract TutorialSegment<TContext> Build(TContext context);
    }
}
