/*
 * Builds one canvas with named child layers from a LayeredCanvasSetup and hands out those layers
 * by id. Setup sets the sorting and render mode and spawns a UILayer for each configured layer.
 * Each layer is registered with the SortedInsertGroup by priority, and only then is the default
 * layer resolved.
 */
using System.Collections.Generic;
using System.Linq;
using Obbera.TelbeDex.Utils.Extensions;
using Obbera.TelbeDex.Utils.SortGroups;
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.TelbeDex.Services.Layering
{
    [RequireComponent(typeof(SortedInsertGroup))]
    public class LayeredCanvas : MonoBehaviour
    {
        [SerializeField] private Canvas canvas;
        [SerializeField] private UILayer layerPrefab;
        
        private SortedInsertGroup sorter;
        private Dictionary<string, UILayer> layersDict;
        private UILayer defaultLayer;
        /// <summary>
        /// Looks the component up again on every access.
        /// </summary>
        public GraphicRaycaster GraphicRaycaster => GetComponent<GraphicRaycaster>();

        public void Setup(LayeredCanvasSetup configs)
        {
            canvas.sortingLayerName = configs.UnityLayer;
            canvas.sortingOrder = configs.orderInLayer;

            canvas.renderMode = configs.isOverlay ? RenderMode.ScreenSpaceOverlay : RenderMode.ScreenSpaceCamera;

            if (configs.isOverlay == false)
            {
                canvas.worldCamera = Camera.main;
                canvas.planeDistance = configs.planeDistance;
            }
            
            // Layers must exist before the default is resolved, since GetLayer reads layersDict;
            // an empty defaultLayer id returns the still-unset default, so it stays null.
            SpawnLayers(configs.layers);
            
            defaultLayer = GetLayer(configs.defaultLayer);
        }

        private void SpawnLayers(LayeredCanvasSetup.Layer[] layerSetups)
        {
            sorter = GetComponent<SortedInsertGroup>();
            // Layer ids become dictionary keys, so a duplicate id throws.
            layersDict = layerSetups.ToDictionary(setup => setup.id,
                setup => layerPrefab.InstantiateConfigured(transform, el => ConfigureLayer(el, setup)));
        }

        private void ConfigureLayer(UILayer layer, LayeredCanvasSetup.Layer layerSetup)
        {
            layer.name = $"Layer: {layerSetup.id}";
            layer.SortElement.Priority = layerSetup.priority;
            sorter.Insert(layer.SortElement);
        }
        
        public UILayer this[string layerID] => GetLayer(layerID);
        
        public UILayer GetLayer(string layerID)
        {
            // Null or empty ids mean the default layer; an id that is not configured throws
            // KeyNotFoundException.
            return layerID == null || layerID.Length == 0 ? defaultLayer : layersDict[layerID];
        }

        public void Insert(Transform transform, string layerID)
        {
            transform.MoveToLayer(GetLayer(layerID));
        }
    }
}
