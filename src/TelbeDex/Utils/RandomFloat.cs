using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Obbera.TelbeDex.Utils
{
    /// <summary>
    /// An inspector range; every read of Value draws anew between min and max.
    /// </summary>
    [Serializable]
    public class RandomFloat
    {
        public float min;
        public float max;

        public float Value => Random.Range(min, max);
    }
}
