/*
 * Runs visual effects on request, looking each one up by its C# type or by a string id. The lookup
 * tables are loaded from the VfxDatabase by OnSpawned, with this object's transform as the parent
 * for pool holders. Each request tries the pooled table first and falls back to instantiating a
 * non-pooled prefab. It then places and configures the instance and calls Run on it. OnSpawned
 * must have run before any Run call, since the dictionaries stay null until then.
 */
using System;
using System.Collections.Generic;
using Obbera.TelbeDex.Pooling;
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;

namespace Obbera.TelbeDex.Services.VisualEffects
{
    public class VfxService : Service
    {
        [SerializeField] VfxDatabase database;
        Dictionary<string, NonPoolableVisualEffect> idIndexedPrefabs;
        Dictionary<Type, NonPoolableVisualEffect> typeIndexedPrefabs;

        Dictionary<string, ObjectPool<PoolableVisualEffect>> idIndexedPools;
        Dictionary<Type, ObjectPool<PoolableVisualEffect>> typeIndexedPools;

        protected override void OnSpawned()
        {
            idIndexedPrefabs = database.LoadIdIndexed();
            typeIndexedPrefabs = database.LoadTypeIndexed();

            idIndexedPools = database.LoadIdIndexedPoolable(transform);
            typeIndexedPools = database.LoadTypeIndexedPoolable(transform);
        }

        public T RunByType<T>(Transform parent = null, Vector3? position = null, VfxConfigAction<T> configAction = null)
            where T : VisualEffectBase
        {
            T vfx;

            // A type registered in both tables always comes from its pool; the prefab table is
            // reached only when no pool exists for typeof(T). Lookup is by exact type, so asking
            // for a base class does not find a registered subclass. The double cast goes through
            // VisualEffectBase, and a registered effect that is not a T throws
            // InvalidCastException.
            if (typeIndexedPools.TryGetValue(typeof(T), out var pool))
                vfx = SpawnConfigured(pool, parent, position, configAction);
            else if (typeIndexedPrefabs.TryGetValue(typeof(T), out var prefab))
                vfx = InstantiateConfigured((T)(VisualEffectBase)prefab, parent, position, configAction);
            else
                throw new Exception($"No Effect Registered for type {typeof(T).Name}");

            // Run is called only after parenting, positioning and configuration, so the effect
            // starts from its final placement.
            vfx.Run();

            return vfx;
        }

        /// <summary>
        /// Untyped wrapper where T is VisualEffectBase, so the cast on lookup cannot fail and the
        /// id alone selects the effect.
        /// </summary>
        public VisualEffectBase RunById(string id, Transform parent = null, Vector3? position = null,
            VfxConfigAction<VisualEffectBase> configAction = null)
            => RunById<VisualEffectBase>(id, parent, position, configAction);


        public T RunById<T>(string id, Transform parent = null, Vector3? position = null,
            VfxConfigAction<T> configAction = null) where T : VisualEffectBase
        {
            T vfx;

            // As with types, an id present in both tables comes from the pool. An id in neither
            // throws, naming both the id and the requested type.
            if (idIndexedPools.TryGetValue(id, out var pool))
                vfx = SpawnConfigured(pool, parent, position, configAction);
            else if (idIndexedPrefabs.TryGetValue(id, out var prefab))
                vfx = InstantiateConfigured((T)(VisualEffectBase)prefab, parent, position, configAction);
            else
                throw new Exception($"No Effect Registered for ID {id} with type {typeof(T).Name}");

            vfx.Run();

            return vfx;
        }

        /// <summary>
        /// Pooled path: the instance is reparented on every spawn, and a null parent moves it to
        /// the scene root. The world position is applied after reparenting, and the config action
        /// runs last, just before the caller's Run. Verify is not called on this path.
        /// </summary>
        static T SpawnConfigured<T>(ObjectPool<PoolableVisualEffect> pool, Transform parent, Vector3? position,
            VfxConfigAction<T> configAction) where
            T : VisualEffectBase
        {
            PoolableVisualEffect effect = pool.Spawn();
            T t = (T)(VisualEffectBase)effect;

            effect.gameObject.transform.SetParent(parent);
            if (position != null)
                effect.gameObject.transform.position = position.Value;

            configAction?.Invoke(t);

            return t;
        }

        /// <summary>
        /// Non-pooled path: parenting and configuration are handed to the InstantiateConfigured
        /// extension. The world position is then set, and Verify is called before the caller runs
        /// the effect.
        /// </summary>
        static T InstantiateConfigured<T>(T prefab, Transform parent, Vector3? position, VfxConfigAction<T> configAction)
            where T : VisualEffectBase
        {
            T ins = prefab.InstantiateConfigured(parent, ConvertToAction(configAction));

            if (position != null)
                ins.transform.position = position.Value;

            ins.Verify();

            return ins;
        }

        /// <summary>
        /// Wraps the optional delegate so the extension always receives a non-null Action; a null
        /// config becomes a no-op.
        /// </summary>
        static Action<T> ConvertToAction<T>(VfxConfigAction<T> configAction) where T : VisualEffectBase
        {
            Action<T> none = (T vfx) => { };
            Action<T> some = vfx => configAction(vfx);

            return configAction == null ? none : some;
        }
    }
}
