/*
 * Instantiates a prefab, given either as a component or as a GameObject, and runs a configAction
 * on the copy before it becomes active. The overloads that take a parent temporarily deactivate
 * the prefab, so the clone is created inactive. They then invoke the action and give both prefab
 * and clone the prefab's former active state. The overloads without a parent pass null, so the
 * clone is placed at the scene root.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Obbera.TelbeDex.Utils.Extensions {
    public static class GameObjectExtensions {

        // Here we use unity generics to attach this same extension to every prefab object where the prefab is a prefab object specifically
        // attached to some other monobehaviour class

        // Variable overloads
        public static T InstantiateConfigured<T>(this T prefabComponent, Action<T> configAction) where T : Component 
            => InstantiateConfigured(prefabComponent, null, configAction);

        /// <summary>
        /// Because the clone starts inactive, its Awake and OnEnable run only when it is activated
        /// at the end, so they see the configured state. A prefab that was already inactive yields
        /// an inactive clone. An exception from Instantiate or configAction restores the prefab's
        /// active flag and is rethrown.
        /// </summary>
        public static T InstantiateConfigured<T>(this T prefabComponent, Transform parent, Action<T> configAction) where T : Component {
            var wasActive = prefabComponent.gameObject.activeSelf;
            prefabComponent.gameObject.SetActive(false);
            try
            {
                var inst = UnityEngine.Object.Instantiate(prefabComponent, parent);
                configAction?.Invoke(inst);
                prefabComponent.gameObject.SetActive(wasActive);
                inst.gameObject.SetActive(wasActive);
                return inst;
            } catch (Exception)
            {
                Debug.Log("Resetting prefab after an exception occurred while trying to configure the new instance");
                prefabComponent.gameObject.SetActive(wasActive);
                throw;
            }
        }

        public static GameObject InstantiateConfigured(this GameObject prefab, Action<GameObject> configAction) 
            => InstantiateConfigured(prefab, null, configAction);

        /// <summary>
        /// Same steps as the component overload, applied directly to the GameObject.
        /// </summary>
        public static GameObject InstantiateConfigured(this GameObject prefab, Transform parent, Action<GameObject> configAction)
        {
            var wasActive = prefab.activeSelf;
            prefab.SetActive(false);
            try
            {
                var inst = UnityEngine.Object.Instantiate(prefab, parent);
                configAction?.Invoke(inst);
                prefab.SetActive(wasActive);
                inst.SetActive(wasActive);
                return inst;
            }
            catch (Exception)
            {
                Debug.Log("Resetting prefab after an exception occurred while trying to configure the new instance");
                prefab.SetActive(wasActive);
                throw;
            }
        }
    }
}
