/*
 * Spawns one LayeredCanvas per entry of the configs asset when the service spawns and routes
 * canvas and layer lookups to them. Null or empty canvas ids mean the default canvas.
 */
using System.Collections.Generic;
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Tween = DG.Tweening.Tween;

namespace Obbera.TelbeDex.Services.Layering
{
    public class LayeringService : Service
    {
        
       [SerializeField] private LayeringConfigsAsset configs;
       [SerializeField] private LayeredCanvas canvasPrefab; 
       private Dictionary<string, LayeredCanvas> canvasDict;
       private LayeredCanvas defaultCanvas;

       protected override void OnSpawned()
       {
           canvasDict = configs.ToDictionary(SpawnCanvas);
           // The canvases must exist first, since GetCanvas reads canvasDict; an empty
           // DefaultCanvasID returns the still-unset default, leaving it null.
           defaultCanvas = GetCanvas(configs.DefaultCanvasID);
       }

       private LayeredCanvas SpawnCanvas(LayeredCanvasSetup setup, string id)
       {
           var canvas = canvasPrefab.InstantiateConfigured(transform, c =>
           {
               c.Setup(setup);
           });

           canvas.gameObject.name = $"Layered Canvas: {id}";
           return canvas;
       }
       
       public LayeredCanvas GetCanvas(string canvasID)
       {
           return canvasID == null || canvasID.Length == 0 ? defaultCanvas : canvasDict[canvasID];
       }

       public UILayer GetLayer(string canvasID, string layerID)
       {
           return GetCanvas(canvasID).GetLayer(layerID);
       }

       public UILayer GetLayer(string layerID)
       {
           // Passing null picks the default canvas.
           return GetCanvas(null).GetLayer(layerID);
       }
    }
}
