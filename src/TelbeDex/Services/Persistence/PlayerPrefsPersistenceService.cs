/*
 * Stores each value as a JSON string in PlayerPrefs under its id, using JsonUtility in both
 * directions.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Services.Persistence
{
    public class PlayerPrefsPersistenceService : PersistenceService
    {
        protected override void OnSpawned()
        {
            
        }

        public override void AlterAndSave<T>(string id, T value)
        {
            var serialized = JsonUtility.ToJson(value);
            PlayerPrefs.SetString(id, serialized);
            // Writes to disk on every change rather than waiting for the application to quit.
            PlayerPrefs.Save();
        }

        public override T Get<T>(string id)
        {
            var recovered = PlayerPrefs.GetString(id);
            return JsonUtility.FromJson<T>(recovered);
        }

        public override bool Contains(string id)
        {
            return PlayerPrefs.HasKey(id);
        }
    }
}
