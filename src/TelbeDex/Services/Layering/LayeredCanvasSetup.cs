/*
 * Serialized settings for one layered canvas: sorting, render mode and its list of layers, each
 * with an id and a priority.
 */
using System;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Layering
{
    [Serializable]
    public class LayeredCanvasSetup
    {
        public string UnityLayer;
        public int orderInLayer;
        public string defaultLayer;
        public Layer[] layers;
        public bool isOverlay = true;
        /// <summary>
        /// Read only when isOverlay is false.
        /// </summary>
        public int planeDistance = 100;
        

        [Serializable]
        public class Layer
        {
            public string id;
            public int priority;

        }
    }

    
}
