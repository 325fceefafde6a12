/*
 * Asset listing the event ids that EventService builds its runtime events from. The id field is an
 * inspector helper that AddEvent turns into a new definition.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Events
{
    [CreateAssetMenu(menuName = "Obbera/Configs/Events")]
    public class EventConfigs : ScriptableObject
    {
        [Header("Helpers")]
        [SerializeField] string id;

        [Serializable]
        public class EventDefinition
        {
            public string id;
        }

        [SerializeField] List<EventDefinition> events = new List<EventDefinition>();

        /// <summary>
        /// Shown as an inspector button. It appends the typed id and then clears the field.
        /// Duplicate ids are not checked here, and EventService's ToDictionary throws on them.
        /// </summary>
        [Button]
        public void AddEvent()
        {
            events.Add(new EventDefinition()
            {
                id = id,
            });

            id = string.Empty;
        }

        public IEnumerable<EventDefinition> AllEventsDefinitions => events.AsReadOnly();
    }
}
