/*
 * Holds the visual effect prefabs assigned in the editor and turns them into lookup tables for a
 * runtime service. Non-poolable prefabs become plain maps keyed by their concrete runtime type or
 * by a string key. Poolable ones become maps of object pools, one per entry. Each pool is built
 * from the prefab's StartingPoolSize, under a holder from AddEmptyChild on the transform passed
 * in. Each Load call builds fresh dictionaries, and the poolable ones also build fresh pools and
 * holders, so a caller loads once and keeps the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obbera.TelbeDex.Data.Mapping;
using Obbera.TelbeDex.Pooling;
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;

namespace Obbera.TelbeDex.Services.VisualEffects
{
    [CreateAssetMenu(menuName = "Obbera/Configs/VfxDatabase")]
    public class VfxDatabase : ScriptableObject
    {
        [Header("Non Poolable"), SerializeField] private NonPoolableVisualEffect[] typeIndexedPrefabs;
        [SerializeField] private VFXMapping[] idIndexedPrefabs;

        /// <summary>
        /// Keys come from GetType, the concrete class of each prefab component. Two prefabs of the
        /// same class make ToDictionary throw ArgumentException, and an empty array yields an empty
        /// map.
        /// </summary>
        public Dictionary<Type, NonPoolableVisualEffect> LoadTypeIndexed()
            => typeIndexedPrefabs.ToDictionary(vfx => vfx.GetType(), vfx => vfx);

        public Dictionary<string, NonPoolableVisualEffect> LoadIdIndexed() => idIndexedPrefabs.ConvertToDictionary();

        [Header("Poolable"), SerializeField]
        private PoolableVisualEffect[] typeIndexedPrefabsPoolable;

        [SerializeField] private PoolableVFXMapping[] idIndexedPrefabsPoolable;

        public Dictionary<Type, ObjectPool<PoolableVisualEffect>> LoadTypeIndexedPoolable(Transform poolsOrigin)
        {
            return typeIndexedPrefabsPoolable.ToDictionary(
                vfx => vfx.GetType(),
                vfx => BuildObjectPoolByType(poolsOrigin, vfx)
            );
        }

        public Dictionary<string, ObjectPool<PoolableVisualEffect>> LoadIdIndexedPoolable(Transform poolsOrigin)
        {
            // The mapping's key names both the dictionary entry and the pool holder. Duplicate
            // keys make ToDictionary throw.
            return idIndexedPrefabsPoolable.ToDictionary(
                vfx => vfx.key,
                vfx => BuildObjectPoolById(poolsOrigin, vfx)
            );
        }

        /// <summary>
        /// The holder is named after the prefab's class name, so a FooEffect prefab gets a holder
        /// called FooEffect.
        /// </summary>
        private static ObjectPool<PoolableVisualEffect> BuildObjectPoolByType(Transform poolsOrigin,
            PoolableVisualEffect vfx)
            => new ObjectPool<PoolableVisualEffect>(vfx, vfx.StartingPoolSize,
                poolsOrigin.AddEmptyChild(vfx.GetType().Name), 2);

        private static ObjectPool<PoolableVisualEffect> BuildObjectPoolById(Transform poolsOrigin,
            PoolableVFXMapping vfx)
            => new ObjectPool<PoolableVisualEffect>(vfx.value, vfx.value.StartingPoolSize,
                poolsOrigin.AddEmptyChild(vfx.key), 2);

        [Serializable]
        public class VFXMapping : StringMapping<NonPoolableVisualEffect>
        {
        }

        [Serializable]
        public class PoolableVFXMapping : StringMapping<PoolableVisualEffect>
        {
        }
    }
}
