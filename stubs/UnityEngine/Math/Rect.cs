// Stand-in for UnityEngine's Rect (Unity engine is not available here).
using System;

namespace UnityEngine
{
    /// <summary>Axis-aligned rectangle from (x, y) with width and height.</summary>
    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;
    }
}
