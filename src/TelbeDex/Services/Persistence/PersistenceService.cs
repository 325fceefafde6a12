/*
 * Abstract store of values under string ids; every subclass reports PersistenceService as its id
 * type instead of its own.
 */
using System;

namespace Obbera.TelbeDex.Services.Persistence
{
    public abstract class PersistenceService : Service
    {
        public override Type GetIdType()
        {
            return typeof(PersistenceService);
        }

        public virtual T GetOrBuild<T>(string id, T defaultValue)
        {
            if (Contains(id) == false)
            {
                // A missing id is first saved with the default, so the result always comes back
                // through Get.
                AlterAndSave(id, defaultValue);
            }
            return Get<T>(id);
        }

        public abstract void AlterAndSave<T>(string id, T value);
        
        public abstract T Get<T>(string id);

        public abstract bool Contains(string id);
    }
}
