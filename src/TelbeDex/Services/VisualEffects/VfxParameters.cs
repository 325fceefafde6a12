/*
 * Serializable bag of an optional grid position and two optional callbacks, one for a keyframe and
 * one for cleanup.
 */
using System;
using UnityEngine;

namespace Obbera.TelbeDex.Services.VisualEffects
{
    [Serializable]
    public class VfxParameters
    {
        public Vector3Int? position;
        public Action keyFrameCallback;
        public Action cleanupCallback;
    }
}
