/*
 * Lists the tutorial assets the service wires to events when it spawns, exposed through a
 * read-only wrapper so callers cannot change the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Tutorials {
    public abstract class TutorialServiceConfigs<TContext, TSegmentAsset> : ScriptableObject
        where TSegmentAsset : TutorialSegmentAsset<TContext> {
        [SerializeField] protected List<TSegmentAsset> eventTriggeredTutorials;

        public IEnumerable<TSegmentAsset> EventTriggeredTutorials => eventTriggeredTutorials.AsReadOnly();
    }
}
