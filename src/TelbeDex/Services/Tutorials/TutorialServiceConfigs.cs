using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Tutorials {
    /// <summary>
    /// Inspector list of tutorials started by events.
    /// </summary>
    public abstract class TutorialServiceConfigs<TContext, TSequenceAsset> : ScriptableObject
        where TSequenceAsset : TutorialSegmentAsset<TContext> {
        [SerializeField] protected List<TSequenceAsset> eventTriggeredTutorials;

        /// <summary>
        /// Read-only view; callers cannot change the list.
        /// </summary>
        public IEnumerable<TSequenceAsset> EventTriggeredTutorials => eventTriggeredTutorials.AsReadOnly();
    }
}
